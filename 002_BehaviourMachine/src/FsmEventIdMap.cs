// 列挙値をFsm用短縮idへ変換するときに使用する
using System.Collections.Generic;

/// <summary>
/// Translates each FsmEventId to a one-byte code equal to its position in ids, and translates back
/// by indexing ids with that code.
/// </summary>
public static class FsmEventIdMap
{
    /// <summary>
    /// Reverse lookup of ids, built once from it.
    /// </summary>
    static Dictionary<FsmEventId, byte> idMap;

    /// <summary>
    /// The order of this array defines every code, so inserting an entry shifts all later codes.
    /// Anything that stores or exchanges these bytes must use the same order.
    /// </summary>
    static FsmEventId[] ids;
    
    // 初期化メソッド
    static FsmEventIdMap() {
        // The static constructor runs once, before the first call to either method.
        idMap = new Dictionary<FsmEventId, byte>();

        // The 74 entries give codes 0 to 73; for example, TO_ATTACK15 is 59 and TO_ATTACK0 is 60.
        // More than 256 entries would not fit, since (byte)256 wraps to 0 in the default unchecked
        // context.
        ids = new FsmEventId[] {
            FsmEventId.NONE,                 
            FsmEventId.TO_IDLE_AFTER_AI,
            FsmEventId.TO_MOVE_AFTER_AI,

            FsmEventId.TO_IDLE_AIR,          
            
            FsmEventId.TO_BACK,              
            FsmEventId.TO_IDLE,              
            FsmEventId.TO_STAY,              
            FsmEventId.TO_MOVE,              
            FsmEventId.TO_WALK,              
            FsmEventId.TO_RUN,               
            
            FsmEventId.TO_ATTACK,            
            FsmEventId.TO_ATTACK1,           
            FsmEventId.TO_ATTACK2,           
            FsmEventId.TO_ATTACK3,           
            FsmEventId.TO_ATTACK4,           
            FsmEventId.TO_ATTACK5,           
            FsmEventId.TO_ATTACK6,           
            FsmEventId.TO_ATTACK7,           
            FsmEventId.TO_ATTACK8,           
            FsmEventId.TO_ATTACK9,           
            FsmEventId.TO_ATTACK10,          
            FsmEventId.TO_ATTACK11,          
            FsmEventId.TO_ATTACK12,          
            FsmEventId.TO_ATTACK13,          
            FsmEventId.TO_ATTACK14,          
            FsmEventId.TO_EX,                
            FsmEventId.TO_CHANGE_WEAPON,     
            FsmEventId.TO_SKILL,             
            FsmEventId.TO_DIE,               
            
            FsmEventId.TO_WAKE,              
            FsmEventId.TO_DMG_S,             
            FsmEventId.TO_WAIT,              
            FsmEventId.TO_DMG_BLOWN,         
            FsmEventId.START_BLOWN,          
            FsmEventId.ANIMATION_END,        
            
            FsmEventId.NEXT_STATE,           
            FsmEventId.NEXT_STATE1,          
            FsmEventId.NEXT_STATE2,          
            FsmEventId.NEXT_STATE3,          
            FsmEventId.NEXT_STATE4,          
            FsmEventId.NEXT_STATE5,          
            FsmEventId.NEXT_STATE6,
            
            
            FsmEventId.TO_FREEZING,          
            FsmEventId.TO_PARALYSIS,         
            FsmEventId.TO_JUMP,              
            FsmEventId.TO_LANDING,           
            FsmEventId.TO_DOWN,              
            FsmEventId.TO_TURN,              
            FsmEventId.TO_TIRED,             
            FsmEventId.TO_BREAKUP,

            FsmEventId.TO_RETURN,            
            FsmEventId.TO_CATCH,             
            FsmEventId.FINISHED,             
            FsmEventId.TO_SNEAK,             
            FsmEventId.TO_ROAR,              
            FsmEventId.TO_GRABBED,           
            FsmEventId.TO_UP,                
            FsmEventId.TO_GUARD_BREAK,       
            FsmEventId.TO_WIN,               
            FsmEventId.TO_ATTACK15,          
            FsmEventId.TO_ATTACK0,           
            FsmEventId.TO_STUN,              
            FsmEventId.TO_SUB_ATTACK,        
            FsmEventId.TO_GUARD,             
            FsmEventId.TO_DODGE,             
            FsmEventId.TO_CHANGE_MODE,

            FsmEventId.TO_ELECTRIFICATION, 
            
            FsmEventId.TO_INTRUSION,         
            
            FsmEventId.TO_EXWALK,           
            FsmEventId.TO_EXIDLE,       
            FsmEventId.TO_DOWN_PRE,            
            FsmEventId.TO_FLY,               
            FsmEventId.TO_FALL,          
            FsmEventId.TO_CLEAR_RUN                                    
        };

        // 配列をDictionary化する
        // 初期化時のみ行うのでForループでもOK
        for (int i = 0, size = ids.Length; i < size; i++) {
            // The indexer overwrites, so an enum value listed twice keeps its later index, while
            // ToLongId still returns it for the earlier index too.
            idMap[ids[i]] = (byte)i;
        }
    }
    
    /// <summary>
    /// Throws KeyNotFoundException for an FsmEventId that is not listed in ids.
    /// </summary>
    public static byte ToShortId(FsmEventId id) {
        return idMap[id];
    }

    /// <summary>
    /// Throws IndexOutOfRangeException for a code of 74 or more.
    /// </summary>
    public static FsmEventId ToLongId(byte id) {
        return ids[id];
    }
}
