/*
 * Skill record with icon loading, weapon-type decoding and parsing of packed character-state
 * conditions. Main and sub effects are fetched by effect id and level, and the condition lookups
 * choose main or sub columns by comparing a skill_detail id with effect_main_id. The
 * state-condition columns are integers that pack two-digit codes; each getter splits its column
 * into pairs once and caches the array per slot, so later calls keep returning the first result.
 */
using System;
using System.Linq;

[Serializable]
public class MSkill : BaseMSkill
{
	/// <summary>
	/// Extra fields on this record; GetDummyTUserSkill copies them, but the effect getters do not
	/// read lv.
	/// </summary>
	public int lv;
	public int num;
	
	public StData stData;
	public UnityEngine.Texture2D LoadIconImage128()
    {
		UnityEngine.Texture2D img = null; 
		// An active_flag of 1 reads from skill_icon_active; any other value reads from
		// skill_icon_passive.
		if( this.active_flag == 1 ){
			// The direct cast throws InvalidCastException if the resource is some other type,
			// unlike the as casts used by items and materials.
			img = (UnityEngine.Texture2D)SingletonMonoBehaviour<ResourceManager>.instance.getResource("skill_icon_active", this.id.ToString()+"_128");
		}else{
			img = (UnityEngine.Texture2D)SingletonMonoBehaviour<ResourceManager>.instance.getResource("skill_icon_passive", this.id.ToString()+"_128");
		}
		
		
		return img;
	}
	
	/// <summary>
	/// The lv parameter hides the lv field, so without an argument the effect is fetched at level 1
	/// whatever the field holds.
	/// </summary>
	public MSkillEffect GetMainSkillEffect(int lv = 1)
	{
		return DatabaseHelper.GetSkillEffect(effect_main_id, lv);
    }
	
	public MSkillEffect GetSubSkillEffect(int lv = 1)
	{
		return DatabaseHelper.GetSkillEffect(effect_sub_id, lv);
    }
	
	/// <summary>
	/// skill_id を元に 武器タイプを返す
	/// </summary>
	public static EquipWeaponType GetEquipWeaponType(string skill_id)
	{
		// Reads the third character as the weapon digit, so "12345" gives 3; ids under three
		// characters or with a non-digit there throw.
		return (EquipWeaponType)int.Parse(skill_id.Substring(2,1));
	}
	
	/// <summary>
	/// 武器タイプを返す
	/// </summary>
	public EquipWeaponType GetEquipWeaponType()
	{
		// Same rule applied to this record's id converted to text.
		return (EquipWeaponType)int.Parse(id.ToString().Substring(2, 1));
	}
	
	/// <summary>
	/// skill_detail のIDから、発動条件タイプを取得する
	/// </summary>
	public SkillRunConditionType GetConditionTypeByDetailId(int skillDetailId)
	{
		// The main slot is checked first, so when both effect ids equal skillDetailId the main
		// condition wins; no match gives none.
		if(this.effect_main_id == skillDetailId) return (SkillRunConditionType)this.main_condition_type;
		if(this.effect_sub_id == skillDetailId) return (SkillRunConditionType)this.sub_condition_type;
		return SkillRunConditionType.none;
	}
	
	/// <summary>
	/// skill_detail のIDから、発動条件パラメータを取得する
	/// </summary>
	public int GetConditionParamByDetailId(int skillDetailId)
	{
		// Follows the same main-first order as the type lookup, giving 0 when neither effect id
		// matches.
		if(this.effect_main_id == skillDetailId) return this.main_condition_param;
		if(this.effect_sub_id == skillDetailId) return this.sub_condition_param;
		return 0;
	}
	
	/// <summary>
	/// skill_detail のIDから、発動状態条件タイプ
	/// </summary>
	public SkillCharaStateConditionType[] GetCharaStateConditionTypes(int skillDetailId)
	{
		// Any id other than effect_main_id, whether or not it equals effect_sub_id, falls to the
		// sub branch and fills the sub cache.
		if(this.effect_main_id == skillDetailId) {
			//あればキャッシュを返す
			if(this._cacheMainStateCondTypes != null) return _cacheMainStateCondTypes;
			//なければ作る
			string typeStr = this.main_state_condition.ToString();
			// An odd digit count gets one leading zero so the text splits into whole pairs: 10305
			// becomes "010305" and yields codes 1, 3 and 5.
			if(typeStr.Length % 2 == 1) typeStr = typeStr.PadLeft(typeStr.Length + 1, '0');
			// Each pair is parsed and cast to the enum with no check that the value names a
			// member.
			_cacheMainStateCondTypes 
				= Enumerable.Range(0, typeStr.Length / 2)
					.Select(i => (SkillCharaStateConditionType)int.Parse(typeStr.Substring(i * 2, 2)))
						.ToArray();
			return _cacheMainStateCondTypes;
		}
		else {
			//あればキャッシュを返す
			if(this._cacheSubStateCondTypes != null) return _cacheSubStateCondTypes;
			//なければ作る
			string typeStr = this.sub_state_condition.ToString();
			if(typeStr.Length % 2 == 1) typeStr = typeStr.PadLeft(typeStr.Length + 1, '0');
			_cacheSubStateCondTypes 
				= Enumerable.Range(0, typeStr.Length / 2)
					.Select(i => (SkillCharaStateConditionType)int.Parse(typeStr.Substring(i * 2, 2)))
						.ToArray();
			return _cacheSubStateCondTypes;
		}
		
	}

	/// <summary>
	/// skill_detail のIDから、発動状態条件ターゲットタイプ
	/// </summary>
	public int[] GetCharaStateConditionTargets(int skillDetailId)
	{
		// Uses the same main-versus-everything-else split as GetCharaStateConditionTypes, so
		// targets line up with the type array index for index.
		if(this.effect_main_id == skillDetailId) {
			//あればキャッシュを返す
			if(this._cacheMainStateCondTargets != null) return _cacheMainStateCondTargets;
			
			string typeStr = this.main_state_condition.ToString();
			if(typeStr.Length % 2 == 1) typeStr = typeStr.PadLeft(typeStr.Length + 1, '0');
			string targetStr = this.main_state_condition_target.ToString();
			if(targetStr.Length % 2 == 1) targetStr = targetStr.PadLeft(targetStr.Length + 1, '0');
			// A target text shorter than the type text is logged and left-padded so each type code
			// gets a target: types "0102" with target 3 become "0003", giving 0 and 3. PadLeft
			// leaves a longer target text as it is.
			if(typeStr.Length != targetStr.Length)
			{
				Debug.LogError("main_state_condition_target : setting length of condition Type and  Target is different.");
				targetStr = targetStr.PadLeft(typeStr.Length, '0');
			}
			
			_cacheMainStateCondTargets 
				= Enumerable.Range(0, targetStr.Length / 2)
					.Select(i => int.Parse(targetStr.Substring(i * 2, 2)))
						.ToArray();
			return _cacheMainStateCondTargets;
		}
		else {
			//あればキャッシュを返す
			if(this._cacheSubStateCondTargets != null) return _cacheSubStateCondTargets;
			
			string typeStr = this.sub_state_condition.ToString();
			if(typeStr.Length % 2 == 1) typeStr = typeStr.PadLeft(typeStr.Length + 1, '0');
			string targetStr = this.sub_state_condition_target.ToString();
			if(targetStr.Length % 2 == 1) targetStr = targetStr.PadLeft(targetStr.Length + 1, '0');
			if(typeStr.Length != targetStr.Length)
			{
				Debug.LogError("sub_state_condition_target : setting length of condition Type and  Target is different.");
				targetStr = targetStr.PadLeft(typeStr.Length, '0');
			}
			
			_cacheSubStateCondTargets 
				= Enumerable.Range(0, targetStr.Length / 2)
					.Select(i => int.Parse(targetStr.Substring(i * 2, 2)))
						.ToArray();
		}
		return _cacheSubStateCondTargets;
    }

	/// <summary>
	/// skill_detail のIDから、発動状態条件パラメータ
	/// </summary>
	public int[] GetCharaStateConditionParams(int skillDetailId)
	{
		if(this.effect_main_id == skillDetailId) {
			//あればキャッシュを返す
			if(this._cacheMainStateCondParams != null) return _cacheMainStateCondParams;
			
			// Params are padded to the even length of the type text, not their own: type 10305
			// gives length 6, so param 2050 becomes "002050" and parses as 0, 20 and 50.
			int typeLen = this.main_state_condition.ToString().Length;
			if(typeLen % 2 == 1) typeLen ++;
			string paramStr = this.main_state_condition_param.ToString().PadLeft(typeLen, '0');
			
			_cacheMainStateCondParams
				= Enumerable.Range(0, paramStr.Length / 2)
					.Select(i => int.Parse(paramStr.Substring(i * 2, 2)))
						.ToArray();
			return _cacheMainStateCondParams;
		}
		else {
			//あればキャッシュを返す
			if(this._cacheSubStateCondParams != null) return _cacheSubStateCondParams;
			
			int typeLen = this.sub_state_condition.ToString().Length;
			if(typeLen % 2 == 1) typeLen ++;
			string paramStr = this.sub_state_condition_param.ToString().PadLeft(typeLen, '0');
			
			_cacheSubStateCondParams
				= Enumerable.Range(0, paramStr.Length / 2)
					.Select(i => int.Parse(paramStr.Substring(i * 2, 2)))
						.ToArray();
		}
		return _cacheSubStateCondParams;
    }
	
	/// <summary>
	/// Per-slot caches that start null, are filled on first request and are never cleared, so edits
	/// to the condition columns after that are not seen.
	/// </summary>
	private SkillCharaStateConditionType[] _cacheMainStateCondTypes = null;
	private SkillCharaStateConditionType[] _cacheSubStateCondTypes = null;
	private int[] _cacheMainStateCondTargets = null;
	private int[] _cacheSubStateCondTargets = null;
	private int[] _cacheMainStateCondParams = null;
	private int[] _cacheSubStateCondParams = null;
	
	
	public TUserSkill GetDummyTUserSkill()
	{
		// Builds a new TUserSkill from this record's id, lv and num without reading the user's
		// saved skills.
		return new TUserSkill
		{
			skill_id			= this.id,
		    lv                	= this.lv,
		    num                 = this.num
		};
	}
	
	public bool isActive
	{
		// Same rule as the icon choice: only an active_flag of 1 counts as active.
		get { return(active_flag == 1); }
	}
	public EquipType equipType
	{
		get { return (EquipType)equip_type_id; }
	}
}
