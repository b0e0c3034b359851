/*
 * Turns reward records and per-enemy spawn flags into the shapes the battle code uses. StData
 * holds one commodity reward: its type, id, count and an extra param. On request it fetches the
 * matching database record and stamps these values onto it. EnemyStatus tracks whether one spawn
 * slot has been made, activated or killed. Its property setters fire the shared static callbacks,
 * and on the master client they broadcast Photon events. Serialize and Deserialize move the same
 * flags through a Photon Hashtable for players who join late.
 */
using System;
using System.Collections;
using UnityEngine;
using ExitGames.Client.Photon;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public class StData
{
    public bool isGet;
    public bool isRare;
    public int key;
    public int stage;
    public int commodity_type;
    public int commodity_id;
    public int commodity_num;
    public int param;



    /// <summary>
    /// changedStData is the item this reward is exchanged for; changedStDataRare reads it without a
    /// null check, so it must be set before that property is read.
    /// </summary>
    public bool changedFlag = false;
    public StData changedStData = null;

    public StData() 
    {
               
    }

    /// <summary>
    /// Only the five reward fields are set; isGet, isRare and key keep their defaults of false and
    /// 0.
    /// </summary>
    public StData(int stage, int commodity_type, int commodity_id, int commodity_num, int param)
    {
        this.stage = stage;
        this.commodity_type = commodity_type;
        this.commodity_id = commodity_id;
        this.commodity_num = commodity_num;
        this.param = param;
    }

    /// <summary>
    /// Each read runs GetStDataObject again, which clears the database cache before the lookup.
    /// </summary>
    public object stDataObject
    {
        get {
            return GetStDataObject(this);
        }
    }


    /// <summary>
    /// 交換アイテムのレア判定
    /// </summary>
    public int changedStDataRare
    {
        get {
            return GetStDataRare(changedStData);
        }
    }


    /// <summary>
    /// 交換するアイテムのオブジェクト
    /// </summary>
    public object changedStDataObject
    {
        get {
            // Returns null when no exchange target has been assigned.
            if (changedStData != null)
            {
                return GetStDataObject(changedStData);  
            } else {
                return null;
            }
        }
    }

    private int GetStDataRare(StData stdata) 
    {
        return GetIconAndName.GetCommodityRare(stdata.commodity_type, stdata.commodity_id);
    }

    /// <summary>
    /// Maps the commodity type to a database record and copies count, param and a back-reference to
    /// stData onto it; the caller then reaches the reward through that record.
    /// </summary>
    private object GetStDataObject(StData stData)
    {
        // The cache is cleared before every lookup, so each call reads from the database again.
        DatabaseManager.ClearCacheData();

        // Currency-like types (exp, gold, dia and the point types), m_item and m_title hit break
        // and fall through to return null, as does any value not listed.
        switch ((CommodityType)stData.commodity_type)
        {
            case CommodityType.exp:
                break;
            case CommodityType.gold:
                break;
            case CommodityType.dia:
                break;
            case CommodityType.gachap:
                break;
            case CommodityType.eventp:
                break;
            case CommodityType.multibattlep:
                break;
            case CommodityType.m_item:
                break;
            case CommodityType.m_material:
                // Materials take the count; param is not applied.
                MMaterial materialRet = DatabaseHelper.GetMaterialById(stData.commodity_id);
                materialRet.num = stData.commodity_num;
                materialRet.stData = stData;
                return materialRet;
            case CommodityType.m_skill:
                // Skill and equip records are looked up by the id as a string, unlike materials
                // and items.
                MSkill mskillRet = DatabaseHelper.GetMSkillById(stData.commodity_id.ToString());
                mskillRet.num = stData.commodity_num;
                // For skills, param is stored as the level.
                mskillRet.lv = stData.param;
                mskillRet.stData = stData;
                return mskillRet;
            case CommodityType.m_equip:
                MEquip equipRet = DatabaseHelper.GetMEquipById(stData.commodity_id.ToString());
                // For equipment, param becomes exp and commodity_num is not applied.
                equipRet.exp = stData.param;
                equipRet.stData = stData;
                return equipRet;
            case CommodityType.m_title:
                break;
            case CommodityType.m_gacha_ticket:
                // Gacha tickets wrap the whole StData instead of fetching a record.
                return new MEtcIcon(stData);
            case CommodityType.m_staminafull:
            // Stamina refills and medals share the item-table lookup; an unknown id logs and
            // yields null.
            case CommodityType.m_medal:
                MItem mitemret = DatabaseHelper.GetMItem(stData.commodity_id);
                if (mitemret == null)
                {
                    Debug.LogError("mItemはNULL stData.commodity_id = " + stData.commodity_id + "が見つからなかった");
                    return null;
                }
                mitemret.num = stData.commodity_num;
                mitemret.stData = stData;
                return mitemret;
        }
        return null;
    }
}



/// <summary>
/// One enemy spawn slot, indexed by enemyNo in StageManager.EnemyStatuses, whose flags drive
/// pooling and network sync.
/// </summary>
public class EnemyStatus 
{


    bool _dead;
    bool _active;
    bool _make;

    /// <summary>
    /// Static, so one handler per event is shared by every EnemyStatus; it fires on whichever
    /// instance changes, with no argument saying which.
    /// </summary>
    public static Action ChangeDeadCallBack = null;
    public static Action ChangeActiveCallBack;
    public static Action ChangeMakeCallBack;
    public static Action ChangeWave;

    bool _poolEnable;


    public Vector3 startPos;
    public EnemyCharacter EnemyCharacter;

    public int enemyNo; //第何湧きか
    public long reserve;
    public int stage;
    public int wave; //第何waveか
    public int nextpop;

    public int viewId;
    public int enemyId;

    /// <summary>
    /// Raises event 116 reliably with no payload, to ask other clients for enemy status data.
    /// </summary>
    public static void NeedEnemyStatus()
    {
        PhotonNetwork.RaiseEvent(116, null, true, null);
    }



    /// <summary>
    /// Writes the bool flags as 1/0 ints, except poolEnable, which goes in as a bool. Deserialize
    /// unboxes each key with the matching type, so the key names and types must stay in step.
    /// </summary>
    public void Serialize(Hashtable ht)
    {
        ht.Add("enemyNo", enemyNo);
        ht.Add("isActived", isActivated ? 1 : 0);
        ht.Add("isDead", isDead ? 1 : 0);
        ht.Add("isMaked",isMade ? 1 : 0);
        ht.Add("nextpop", nextpop);
        ht.Add("stage", stage);
        ht.Add("wave", wave);
        ht.Add("viewId", viewId);
        ht.Add("enemyId", enemyId);
        ht.Add("poolEnable", poolEnable);
    }

    /// <summary>
    /// A key that is absent comes back null and makes its unboxing cast throw.
    /// </summary>
    public void Deserialize(Hashtable ht)
    {
        enemyNo = (int)ht["enemyNo"];
        // The isActivated setter ignores false, so received data can set the local flag but never
        // clear it.
        isActivated = (int)ht["isActived"] > 0;
        isMade = (int)ht["isMaked"] > 0;
        isDead = (int)ht["isDead"] > 0;
        if (isDead)
        {
            isActivated = true;
            isMade = true;
        }
        nextpop = (int)ht["nextpop"];
        stage = (int)ht["stage"];
        wave = (int)ht["wave"];
        poolEnable = (bool)ht["poolEnable"];
    }

    public bool isMade
    {
        get {
            return _make;
        }

        // Acts only on a real change. On the master it broadcasts event 114 carrying enemyNo under
        // "n", and ChangeMakeCallBack runs on every client.
        set {
            if (_make != value)
            {
                _make = value;

                //作成されたことを全員に配る
                if (PhotonNetwork.isMasterClient)
                {
                    Hashtable ht = new Hashtable();
                    ht.Add("n", enemyNo); //必ずSyncできる、アクティブにするから意味ある値

                    PhotonNetwork.RaiseEvent(114, ht, true, null);
                }


                if (ChangeMakeCallBack != null)
                    ChangeMakeCallBack();

            }


        }
    }

    public bool isDead
    {
        get {
            return _dead;
        }

        set {
            if (_dead != value)
            {
                // Any change, to true or to false, forces isActivated and isMade to true. For
                // example, when AddEnemyPool resets isDead to false, the slot is still marked as
                // made, and the master raises event 114 if it was not made yet.
                _dead = value;
                //死んだのならアクティブだし作成済みだろう
                isActivated = true;
                isMade = true;

                //死んだことを全員に配る
                if (PhotonNetwork.isMasterClient)
                {
                    Hashtable ht = new Hashtable();
                    ht.Add("n", enemyNo); //必ずSyncできる、アクティブにするから意味ある値

                    PhotonNetwork.RaiseEvent(115, ht, true, null);
                    SingletonPhotonMonoBehaviour<BattleStage>.instance.CallOnNoticeDeadEnemy(enemyNo);
                }

                if (ChangeDeadCallBack != null)
                    ChangeDeadCallBack();

            }


        }
    }

    public bool isActivated
    {
        get {
            return _active;
        }

        set {
            //アクティブになったことだけ配る
            if (_active != value && value)
            {
                _active = value;

                reserve = 1;

                if (ChangeActiveCallBack != null)
                    ChangeActiveCallBack();
            }

        }
    }

    public bool poolEnable
    {
        get {
            return _poolEnable;
        }

        set {
            // A plain stored flag with no events or callbacks.
            if (_poolEnable != value)
            {
                _poolEnable = value;
            }
        }
    }

    /// <summary>
    /// Checks whether any character in activeEnemies carries this enemyNo, separately from the
    /// stored poolEnable flag.
    /// </summary>
    public bool poolEnableReal
    {
        get {
            foreach (EnemyCharacter ec in BattleCharacterList.activeEnemies)
            {
                if (ec.enemy_no == enemyNo)
                    return true;
            }
            return false;
        }
    }

}
