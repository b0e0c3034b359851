/*
 * Scene-wide manager for the signed-in user's data, built on UserDataManagerBase, whose static
 * tables (t_user, t_user_equip and others) and instance _UserDataCur it reads. Most static members
 * reach the single scene object through instance, which finds and caches it on first use. AwakeRun
 * starts user-data loading and then either reactivates the tutorial or queries the xuid; both
 * routes raise gReady. UpdateStat copies the level and equipped items into _EquipList and derives
 * _BattleParamBase from them, and each equip setter writes one slot and recomputes the same
 * parameters. Many static fields carry session state between scenes, such as room names, quest and
 * map ids and the last gacha result.
 */
using System;
using System.Collections.Generic;
using QuaviNex;

using UnityEngine;
using LitJson;

/// <summary>
/// ユーザーデータ
/// ローカルに保存するテストやハードリセットはUserDataManagerBaseをイジる
/// </summary>
public class UserDataManager : UserDataManagerBase
{
	public static MEventInfo gMEventInfo ;
	public static int gEventId ;
	public static int gEventRanking ;

	/// <summary>
	/// Looks the object up with FindObjectOfType only while the cached _instance is null, logging
	/// an error and returning null if the scene has none. The cast uses as, so a cached object of
	/// another UserDataManagerBase type also gives null.
	/// </summary>
	public static UserDataManager instance
	{
		get
		{
			//個々のDMからのアクセスを許可する。
			if ( _instance == null ) {
				_instance = GameObject.FindObjectOfType( typeof( UserDataManager ) ) as UserDataManagerBase;
				
				if ( _instance == null )
				{
					Debug.LogError( typeof( UserDataManager ) + " is nothing" );
				}
			}
			return _instance as UserDataManager ;
		}
	}
	/// <summary>
	/// Both are copied from t_user by UpdateStat. _MUserLvParams supplies the level stats that
	/// every battle-parameter sum starts from, so it must be set before UpdateBattleParam or any
	/// equip setter runs.
	/// </summary>
	public int _Level;
	public MUserLvParams _MUserLvParams;

	/// <summary>
	/// Recreated on every UpdateBattleParam call. The jewel set holds only equipment jewel values,
	/// without level stats.
	/// </summary>
	public BattleParam _BattleParamBase;
	public BattleParam _BattleParamBaseJewel;
    public static string _LastJoinMapName;
    public static string _LastJoinBattleName;
    public static string _LastJoinTownName;

    /// <summary>
    /// Prefers UuIdManager.instance.uuid. When that is empty, it reads the PlayerPrefs entry stored
    /// under UuIdManager.baseKey plus "_0", or returns an empty string when that key is absent.
    /// Nothing is written back.
    /// </summary>
    public static string uuid
    {
        get
        {
            if (UuIdManager.instance.uuid == System.String.Empty)
            {
                var AES_key = UuIdManager.baseKey + "_0";
                var uuid = System.String.Empty;
                if (PlayerPrefs.HasKey(AES_key))
                {
                    uuid = PlayerPrefs.GetString(AES_key);
                    return uuid;
                }
                else
                {
                    return uuid;
                }
            }
            else
            {
                return UuIdManager.instance.uuid;
            }
        }
    }

    public static ShopTicketResult[] userShopTicketStatus;

    public ApiBattleStartResult _BattleStartResult;
    public ApiQuestInfoResult _QuestOpened;
    public ApiQuestAllInfoResult _QuestAllOpened;
    public QuestActive _QuestActive;
    public SymbolIntervalOverride _SymbolIntervalOverride;
    public BattleEndActivatedTicketEffect _BattleEndActivatedTicketEffect;
    public TUserStatus _TUserStatus;
    public int[] _AchievementResult;

    public int _TutorialPopupId;

    /// <summary>
    /// Overall status of the stored _TUserStatus, or 0 while it is null.
    /// </summary>
    public int _TotalStatus
    {
        get
        {
            var status = 0;
            if (_TUserStatus != null)
            {
                status = _TUserStatus.overall;
            }

            return status;
        }
    }
    public MQuestSpeedClear[] _MQuestSpeedClear;
    public Relot _Relot;
    public PublicUserData _TUserFriendList;
    public PublicUserData[] _TUserFriendListList;
    public ApiUserMigrationResult _OriginUserData;

    public static string _ExclusivePassword = string.Empty;
    public static bool _IsExclusiveOwner = false;
    public static bool _Allowed = false;

    /// <summary>
    /// Uses _ExclusivePassword when it is neither null nor empty, and otherwise a fixed default
    /// written in the getter.
    /// </summary>
    public static string RoomPassword
    {
        get
        {
            if (!string.IsNullOrEmpty(_ExclusivePassword))
            {
                return _ExclusivePassword;
            }
            return "5090";
        }
    }

    #region ModifySkill
    public int _EquipPowerUpType;
    #endregion


    #region EquipPlus
    public TUserPresent[] _TUserPresentReceived;
    #endregion

    public QuestEndActivatedTicketEffect _QuestEndActivatedTicketEffect;
    public EventQuestEndActivatedTicketEffect _EventQuestEndActivatedTicketEffect;
    public InformationList[] _InformationList;

    #region Novel
    public TUserNovel[] _TUserNovel;
    #endregion

    #region Panel
    public TUserPanel[] _TUserPanel;
    public TUserPanelSet[] _TUserPanelSet;
    public PanelReward _PanelReward;
    #endregion

    #region Damacon
    public Damacon _Damacon;
    #endregion

    private RankingData _RankingDataPersonal;
    private RankingData[] _RankingDataArr;
    #region New Ranking API
    public RankingData rankingDataPersonal
    {
        get
        {
            return _RankingDataPersonal;
        }
        // After storing, a non-null value that lacks user_data gets a new PublicUserData carrying
        // the current user's id and name from _UserDataCur.t_user, so readers can count on
        // user_data there. A null value is stored as is.
        set
        {
            _RankingDataPersonal = value;
            if (_RankingDataPersonal != null && _RankingDataPersonal.user_data == null)
            {
                _RankingDataPersonal.user_data = new PublicUserData();
                _RankingDataPersonal.user_data.id = instance._UserDataCur.t_user.id;
                _RankingDataPersonal.user_data.name = instance._UserDataCur.t_user.name;
            }
        }
    }
    public RankingData[] rankingDataArr
    {
        get
        {
            return _RankingDataArr;
        }
        set
        {
            _RankingDataArr = value;
        }
    }
    #endregion

    public static int _SelectLocationId;

    public static int _QuestId;
    public static int _clearTargetMapId;
    public static int _MapId;
    public int _LastEnteredSymbolId;
    public static int _AreaId;
    public static int _MapPattern;

    private static MQuest _cachedQuest;
    private static int _cachedQeustId;
    private static int _cachedQuestAreaId;

    /// <summary>
    /// Returns "_" while _LastEnteredSymbolLocal holds, which it does from construction. Otherwise
    /// it joins the symbol id and _LastJoinMapName with an underscore; for example, id 12 on map
    /// "Field01" gives "12_Field01".
    /// </summary>
    public static string LastEnteredSymbolPrefix
    {
        get
        {
            if (instance._LastEnteredSymbolLocal)
            {
                return "_";
            }
            else
            {
                return instance._LastEnteredSymbolId.ToString() + "_" + _LastJoinMapName;
            }
        }
    }

    /// <summary>
    /// Goes through the cached Quest, so a quest lookup that found nothing makes this throw
    /// NullReferenceException.
    /// </summary>
    public bool EnteredTargetSymbol
    {
        get
        {
            return Quest.target_symbol_id == _LastEnteredSymbolId;
        }
    }

    /// <summary>
    /// Calls DatabaseHelper.GetQuest only when _QuestId or _AreaId differs from the ids cached last
    /// time. The ids are stored even when the lookup returns null, so repeated reads with the same
    /// ids keep returning null without another lookup or log.
    /// </summary>
    public static MQuest Quest
    {
        get
        {
            if (_cachedQeustId != _QuestId || _cachedQuestAreaId != _AreaId)
            {
                _cachedQuest = DatabaseHelper.GetQuest(_AreaId, _QuestId);

                if (_cachedQuest == null)
                {
                    Debug.LogError("there is no quest data. : quest id : " + _QuestId + " : area id : " + _AreaId);
                }

                _cachedQeustId = _QuestId;
                _cachedQuestAreaId = _AreaId;
            }
            return _cachedQuest;
        }
    }

    public bool _LastEnteredSymbolLocal = true;

    /// <summary>
    /// True only when t_user_character.gender is 1; requires _UserDataCur to be loaded.
    /// </summary>
    public static bool isMan { get { return instance._UserDataCur.t_user_character.gender == 1; } }

    public static bool gReady = false;
    public bool _UpdateUserData = false;
    public object _MemoCacheResult = null;

    /// <summary>
    /// Wraps the static gReady. CheckUID's success path and ReActiveTutorial set it, OnDestroyRun
    /// and OnApplicationQuitRun clear it, and GetFriends requires it.
    /// </summary>
    public static bool ready
    {
        get
        {
            return gReady;
        }
        set
        {
            gReady = value;
        }
    }

    #region LookedSymbolList
    public static List<int> _LookedSymbolIdList = new List<int>();
    #endregion

    #region FastApi
    public static readonly int ARENA_TICKER_ID = 700001;

    /// <summary>
    /// Number held of the ARENA_TICKER_ID item, looked up via GetTUserItem, or 0 when the user has
    /// none.
    /// </summary>
    public int _UseArenaTicket
    {
        get
        {
            var arenaTicket = instance.GetTUserItem(ARENA_TICKER_ID);
            if (arenaTicket != null)
            {
                return arenaTicket.num;
            }
            return 0;
        }
    }
    #endregion
    #region ServerIndex
    public static string _CityRoomName = string.Empty;
    public static int _CityRoomInstanceCount = 0;
    public static int _MapRoomInstanceCount = 0;
    public static int _BattleRoomInstanceCount = 0;
    public static string _CityRoomNameMove = string.Empty;
    #endregion
    public static string _MapRoomIpAddress = string.Empty;
    public static string _MapRoomName = string.Empty;
    public static string _BattleRoomName = string.Empty;
    public static bool _IsBattle = false;
    /// <summary>
    /// Set to UnixTime.Now() at the start of every AwakeRun.
    /// </summary>
    public static long _LoginTime = 0;
    public static int _BattleJoinRetryCount = 0;

    public static bool LastGachaIsOne = false;
    public static int LastGachaCommodityNum = 0;
    public static int LastGachaId = 0;
    public static MGachaTerm LastGachaTerm;
    /// <summary>
    /// Selects which path AwakeRun takes. ReActiveTutorial sets it, so any later AwakeRun skips
    /// CheckUID.
    /// </summary>
    public static bool gTrueDeviceEntry;
    public static bool gUserReady = false;
    public static TGachaResult[] LastGachaResult = null;
    public static TGachaBonus LastGachaBonus = null;
    public static List<int> _LastStageId = new List<int>();

    public TextAsset _TextAssetDummyJson;
    public static string encryptedExternalID;
    public static string IV;

    //タウンNPC
    public List<TownNPCType> _ActiveTownNpcList=new List<TownNPCType>();

    /// <summary>
    /// Linear scan of the base table for the first row matching both event id and reward id.
    /// Returns that row's times, or 0 when none matches.
    /// </summary>
    public static int GetRewardExchangedCount(int aEventId, int aRewardId)
    {
        for (int index = 0; index < UserDataManagerBase.t_user_reward_exchanged.Length; index++)
        {
            if (aEventId == UserDataManagerBase.t_user_reward_exchanged[index].event_id && UserDataManagerBase.t_user_reward_exchanged[index].reward_id == aRewardId)
            {
                return UserDataManagerBase.t_user_reward_exchanged[index].times;
            }
        }
        return 0;
    }

    /// <summary>
    /// Joins the decimal ids with no separator in the order head, body, hair, face, with hair and
    /// face fixed at 101. For example, head 2001 and body 3001 give "20013001101101", with ".png"
    /// appended when setFileType is true. The head and body getters put placeholders in empty
    /// slots, so no null check is needed here.
    /// </summary>
    public static string UserIconFileName(bool setFileType = false)
    {
        int bodyId = equipBody.equip_id;
        int headId = equipHead.equip_id;
        int hairId = 101;
        int faceId = 101;
        string fileName = headId.ToString() + bodyId.ToString() + hairId.ToString() + faceId.ToString();
        if (setFileType)
        {
            fileName += ".png";
        }
        return fileName;
    }

    #region UserData

    /// <summary>
    /// Builds a new list on each read, ordered main, sub, head, body. Dress slots are left out, and
    /// main can be null because its getter only logs.
    /// </summary>
    public static List<TUserEquip> equipList
    {
        get
        {
            return new List<TUserEquip>()
            {
                equipMain,
                equipSub,
                equipHead,
                equipBody,
            };
        }
    }

    /// <summary>
    /// Returns the first t_user_equip row whose position_id equals the enum value, or null.
    /// UpdateStat uses this to fill each _EquipList slot.
    /// </summary>
    static TUserEquip GetEquip(EquipPosition aEquipPosition)
    {
        for (int index = 0; index < t_user_equip.Length; index++)
        {
            if (t_user_equip[index].position_id == (int)aEquipPosition)
            {
                return t_user_equip[index];
            }
        }
        return null;
    }

    /// <summary>
    /// Matches the row id, not the equip_id used elsewhere; returns null when nothing matches.
    /// </summary>
    public static TUserEquip GetTUserEquipByTransactionId(long aId)
    {
        for (int index = 0; index < t_user_equip.Length; index++)
        {
            if (t_user_equip[index].id == aId)
            {
                return t_user_equip[index];
            }
        }
        return null;
    }


    /// <summary>
    /// Matches material_id; returns null when the user has no such material.
    /// </summary>
    public static TUserMaterial GetTUserMaterialById(int aId)
    {
        for (int index = 0; index < t_user_material.Length; index++)
        {
            if (t_user_material[index].material_id == aId)
            {
                return t_user_material[index];
            }
        }
        return null;
    }

    /// <summary>
    /// Keys are slot numbers: 1 main, 2 sub, 3 head, 4 body, 13 dress head, 14 dress body. Only
    /// UpdateStat adds keys, so the equip properties throw KeyNotFoundException before it has run.
    /// The battle sums skip keys above 4.
    /// </summary>
    Dictionary<int, TUserEquip> _EquipList = new Dictionary<int, TUserEquip>();
    /// <summary>
    /// Unlike the other slots, an empty main slot is only logged, and null is returned. The setter
    /// stores the item, overwrites its position_id with 1 and recomputes battle parameters, so
    /// assigning null throws at the position_id write.
    /// </summary>
    public static TUserEquip equipMain
    {
        get
        {
            if (instance._EquipList [1] == null)
                DebFunc.LogError( "Main Weapon Empty" );
            return instance._EquipList[1];
        }
        set
        {
            instance._EquipList[1] = value;
            instance._EquipList[1].position_id = 1;
            instance.UpdateBattleParam(true);
        }    // メイン装備.
    }
    /// <summary>
    /// Sub, head and body follow one pattern. Reading an empty slot stores a shared placeholder,
    /// after which the slot is no longer null and its params join the battle sums. Writing sets
    /// position_id to the key and recomputes battle parameters.
    /// </summary>
    public static TUserEquip equipSub
    {
        get
        {
            if (instance._EquipList[2] == null)
                instance._EquipList[2] = TUserEquip.emptySub ;
            return instance._EquipList[2];
        }
        set
        {
            instance._EquipList[2] = value;
            instance._EquipList[2].position_id = 2;
            instance.UpdateBattleParam(true);
        }    // サブ武器.
    }
    public static TUserEquip equipHead
    {
        get
        {
            if (instance._EquipList[3] == null)
                instance._EquipList[3] = TUserEquip.emptyHead ;
            return instance._EquipList[3];
        }
        set
        {
            instance._EquipList[3] = value;
            instance._EquipList[3].position_id = 3;
            instance.UpdateBattleParam(true);
        }    // 頭装備.
    }
    public static TUserEquip equipBody
    {
        get
        {
            if (instance._EquipList[4] == null)
                instance._EquipList[4] = TUserEquip.emptyBody ;
            return instance._EquipList[4];
        }
        set
        {
            instance._EquipList[4] = value;
            instance._EquipList[4].position_id = 4;
            instance.UpdateBattleParam(true);
        }    // 胴体装備.
    }

    /// <summary>
    /// Dress slots reuse the head and body placeholders. Their setters skip the write when the same
    /// object is assigned, and never recompute battle parameters, since those sums ignore keys
    /// above 4.
    /// </summary>
    public static TUserEquip equipDressHead
    {
        get
        {
            if (instance._EquipList[13] == null)
                instance._EquipList[13] = TUserEquip.emptyHead ;
            return instance._EquipList[13];
        }
        set
        {
            if (instance._EquipList[13] == value)
                return ;

            instance._EquipList[13] = value;
            instance._EquipList[13].position_id = 13;
        }    // ドレス頭装備.
    }
 
    public static TUserEquip equipDressBody
    {
        get
        {
            if (instance._EquipList[14] == null)
                instance._EquipList[14] = TUserEquip.emptyBody ;
            return instance._EquipList[14];
        }
        set
        {

            if (instance._EquipList[14] == value)
                return ;

            instance._EquipList[14] = value;
            instance._EquipList[14].position_id = 14;
        }    // ドレス胴体装備.
    }

    /// <summary>
    /// Pads to two digits with zeros: 5 becomes "05", while 123 stays "123". Face and voice use the
    /// same format.
    /// </summary>
    public static string hair
    {
        get {
            var userCharacter = instance._UserDataCur.t_user_character;
            return userCharacter.hair.ToString( "D2" );
        }
    }

    public static string face
    {
        get {
            var userCharacter = instance._UserDataCur.t_user_character;
            return userCharacter.face.ToString( "D2" );
        }
    }

    public static string voice
    {
        get {
            var userCharacter = instance._UserDataCur.t_user_character;
            return userCharacter.voice.ToString( "D2" );
        }
    }

    #endregion
    /// <summary>
    /// Starts from the level stats, then adds each equipped item in slots 1 to 4. Weapons (position
    /// 1 and 2) and armour (3 and 4) are totalled separately before both go into aBattleParam.
    /// Jewel values are summed on their own, without level stats. Items are grouped by their own
    /// position_id, so one whose position_id is not 1 to 4 adds nothing. The manager's fields are
    /// left unchanged.
    /// </summary>
    public void GetBattleParamAverage(out BattleParam aBattleParam, out BattleParam aBattleParamJewel)
    {
        aBattleParam = new BattleParam();
        aBattleParamJewel = new BattleParam();

        BattleParam weaponP = new BattleParam();
        BattleParam weaponS = new BattleParam();
        BattleParam weaponPJewel = new BattleParam();
        BattleParam weaponSJewel = new BattleParam();

        

        MUserLvParams aMonster = instance._MUserLvParams;

        aBattleParam.hp_max += aMonster.hp;
        aBattleParam.atk += aMonster.atk;
        aBattleParam.def += aMonster.def;
        aBattleParam.spell_atk += aMonster.spell_atk;
        aBattleParam.spell_def += aMonster.spell_def;
        aBattleParam.critical += aMonster.critical;
        aBattleParam.avoid += aMonster.avoid;
        aBattleParam.down_atk += aMonster.down_atk;
        aBattleParam.down_def += aMonster.down_def;
        aBattleParam.stagger_atk += aMonster.stagger_atk;
        aBattleParam.stagger_def += aMonster.stagger_def;

        foreach (int key in instance._EquipList.Keys)
        {
            if(key>4)
                continue;
            var value = _EquipList[key];
            if (value != null)
            {
                BattleParam ep = value.GetEquipParams(0);
                BattleParam epJ = value.GetEquipParamsJewel();

                switch(value.position_id)
                {
                    case 1:
                    case 2:
                    weaponP += ep;
                    weaponPJewel += epJ;
                    break;
                    case 3:
                    case 4:
                    weaponS += ep;
                    weaponSJewel += epJ;
                    break;
                
                }
            }
        }
        aBattleParam = aBattleParam + weaponP;
        aBattleParam = aBattleParam + weaponS;

        aBattleParamJewel = aBattleParamJewel + weaponPJewel;
        aBattleParamJewel = aBattleParamJewel + weaponSJewel;

    }

    public void UpdateBattleParam( bool aIsMainEquipped = true )
    {
        // Fresh objects are created on each call, so nothing from a previous equip state carries
        // over. Element starts at zero because the level stats add none.
        _BattleParamBase = new BattleParam();
        _BattleParamBaseJewel = new BattleParam();

        MUserLvParams aMonster = instance._MUserLvParams;

        _BattleParamBase.hp_max += aMonster.hp;
        _BattleParamBase.atk += aMonster.atk;
        _BattleParamBase.def += aMonster.def;
        _BattleParamBase.spell_atk += aMonster.spell_atk;
        _BattleParamBase.spell_def += aMonster.spell_def;
        _BattleParamBase.critical += aMonster.critical;
        _BattleParamBase.avoid += aMonster.avoid;
        _BattleParamBase.down_atk += aMonster.down_atk;
        _BattleParamBase.down_def += aMonster.down_def;
        _BattleParamBase.stagger_atk += aMonster.stagger_atk;
        _BattleParamBase.stagger_def += aMonster.stagger_def;

        // The slot named by position (sub by default, main when aIsMainEquipped is false) still
        // adds hp_max, avoid, critical, down_def, stagger_def and all its jewel values. Its atk,
        // spell_atk, def, spell_def, down_atk, stagger_atk and element are left out. For example,
        // with the default, a sub item with atk 40 and hp_max 100 raises only hp_max, by 100.
        EquipPosition position = EquipPosition.sub;
        if (!aIsMainEquipped)
            position = EquipPosition.main;

        foreach (int key in instance._EquipList.Keys)
        {
            if (key > 4)
                continue;

            var value = _EquipList[key];
            if (value != null)
            {
                BattleParam ep = value.GetEquipParams(0);
                BattleParam epJ = value.GetEquipParamsJewel();
                _BattleParamBaseJewel += epJ;

                _BattleParamBase.hp_max += ep.hp_max;

                if (value.position_id != (int)position)
                {
                    _BattleParamBase.atk += ep.atk;
                    _BattleParamBase.spell_atk += ep.spell_atk;
                    _BattleParamBase.def += ep.def;
                    _BattleParamBase.spell_def += ep.spell_def;
                    _BattleParamBase.down_atk += ep.down_atk;
                    _BattleParamBase.stagger_atk += ep.stagger_atk;
                    _BattleParamBase.element += ep.element;
                }

                _BattleParamBase.avoid += ep.avoid;
                _BattleParamBase.critical += ep.critical;
                _BattleParamBase.down_def += ep.down_def;
                _BattleParamBase.stagger_def += ep.stagger_def;
            }
        }
    }
    /// <summary>
    /// BattleParamの内容をプレイヤーのステータスに反映させます
    /// </summary>
    public void ApplyBattleStatusToBattleParam(PlayerCharacter aPlayer)
    {
        // Only HP, attack and defence are copied, and both current and maximum HP take the hp
        // field.
        aPlayer.Hp = _BattleParamBase.hp;
        aPlayer.HpMax = _BattleParamBase.hp;
        aPlayer.Attack = _BattleParamBase.atk;
        aPlayer.Defence = _BattleParamBase.def;
    }

    /// <summary>
    /// Clears only the city, map and battle room names; quest, map and area ids keep their values.
    /// </summary>
    public void ExitQuest()
    {
        _CityRoomName = string.Empty;
        _MapRoomName = string.Empty;
        _BattleRoomName = string.Empty;
    }

    /// <summary>
    /// Scans _UserDataCur.t_user_item for the first row with this item id, and returns null when
    /// there is none.
    /// </summary>
    public TUserItem GetTUserItem(int aItemId)
    {
        UserData lUserData = _UserDataCur;
        foreach (TUserItem lTUserItem in lUserData.t_user_item)
        {
            if (lTUserItem.item_id == aItemId)
            {
                return lTUserItem;
            }
        }
        return null;
    }

    /// <summary>
    /// Gives the scene object a fixed name and places it at the origin.
    /// </summary>
    protected override void AwakeEdit ()
    {
        name = "UserDataManager";
        transform.position = Vector3.zero;
    }

    public T GetReceiver<T>()
    {
        // Parses the text of _TextAssetDummyJson into T with LitJson, so that asset must be
        // assigned first.
        T Dummydata = JsonMapper.ToObject<T>( _TextAssetDummyJson.text );

        return Dummydata ;
    }

    public void LoadDummyJson()
    {
        // Feeds the dummy result through the base Update methods one table at a time. UpdateStat
        // is not called, so _EquipList and the battle parameters keep their old values until it
        // runs.
        ApiUserDataResult aApiUserDataResult = GetReceiver<ApiUserDataReceiver>().result;
        UpdateTUser( aApiUserDataResult.t_user );
        UpdateTUserCharacter( aApiUserDataResult.t_user_character );
        UpdateTUserSkill( aApiUserDataResult.t_user_skill );

        UpdateTUserEquip( aApiUserDataResult.t_user_equip );
        UpdateTUserEquipSlot( aApiUserDataResult.t_user_equip_slot );
        UpdateTUserFriend( aApiUserDataResult.t_user_friend );
        UpdateTUserGacha( aApiUserDataResult.t_user_gacha );
        UpdateTUserGachaLogic( aApiUserDataResult.t_user_gacha_logic );
        UpdateTUserGachaTicket( aApiUserDataResult.t_user_gacha_ticket );
        UpdateTUserItem( aApiUserDataResult.t_user_item );
        UpdateTUserLogin( aApiUserDataResult.t_user_login );
        UpdateTUserMaterial( aApiUserDataResult.t_user_material );
        UpdateTUserPresent( aApiUserDataResult.t_user_present );
        UpdateTUserQuest( aApiUserDataResult.t_user_quest );
        UpdateTUserQuestBattle( aApiUserDataResult.t_user_quest_battle );
        UpdateTUserQuestBattleMember( aApiUserDataResult.t_user_quest_battle_member );
        UpdateTUserTitle( aApiUserDataResult.t_user_title );
        UpdateTUserTownScenario( aApiUserDataResult.t_user_town_scenario );
        UpdateTUserWeaponSkill( aApiUserDataResult.t_user_weapon_skill );
    }

    /// <summary>
    /// Returns the first t_user_gacha row with this gacha id, or null.
    /// </summary>
    public static TUserGacha GetTUserGacha(int gachaId)
    {
        foreach (TUserGacha aUserGacha in t_user_gacha)
        {
            if (aUserGacha.gacha_id == gachaId)
            {
                return aUserGacha;
            }
        }

        return null;
    }

    public int GetTodayMultibattlePoint()
    {
        // Returns the points of the first row whose week equals the server day of week as an int,
        // or 0 when no row matches.
        foreach (TUserMultiBattlePoints uMultiBattle in UserDataManagerBase.t_user_multi_battle_points)
        {
            if (uMultiBattle.week == (int)ApiServerTime.DayOfWeek())
            {
                return uMultiBattle.points;
            }
        }
        return 0;
    }

    public int GetThisWeekMultibattlePoint()
    {
        int points = 0;
        // Adds every row regardless of its week value; an empty table gives 0.
        foreach( TUserMultiBattlePoints uMultiBattle in UserDataManagerBase.t_user_multi_battle_points )
        {
            points += uMultiBattle.points;
        }
        return points;
    }

    protected override void AwakeRun()
    {
        // Base setup runs first, and the login time is stamped on every awake. With
        // gTrueDeviceEntry set, user-data start is requested with no-op callbacks.
        // ReActiveTutorial then runs right after SendRequest returns, not from its callback, and
        // gets no status, so no tutorial step is loaded; CheckUID is skipped.
        base.AwakeRun();
        _LoginTime = UnixTime.Now();
        if ( gTrueDeviceEntry == true )
        {
            var failAction = new Action(() =>
            {
                return;
            });
                        
            var api = new ApiUserDataStart();
            api.SendRequest( () =>
                             {
                                  return;
                             }, failAction );

            ReActiveTutorial();
            return;
        }

        //　ユーザーのuid を設定する.
        CheckUID();
    }
    
    /// <summary>
    /// UIDの取得を実行します
    /// </summary>
    private void CheckUID()
    {
        //ユーザー情報を作成
        var api = new ApiUserDataStart();
        // The user-data request and the xuid query are started one after the other, each with its
        // own callbacks. On success the xuid string is parsed into t_user.id, so a non-numeric or
        // out-of-range value throws in int.Parse before gReady is set. On failure
        // UuIdManager.StartGame runs and gReady stays as it was.
        api.SendRequest( () =>
        {
            return;
        }
        , () =>
          {
              return;
          }  );

        //UIDを取得
        Payment.queryXuid((resultXuid) =>
             {
                 UserDataManagerBase.t_user.id = int.Parse(resultXuid.getXuid());

                gReady = true;
             }, (int errorCode, string errorMessage) =>
             {
                 UuIdManager.StartGame();

                 return;
             }
            );
        
    }

    /// <summary>
    /// A status above 0 also loads the matching tutorial step; the default -1 skips that. The
    /// method sets gTrueDeviceEntry so the next AwakeRun takes the short path, and ends with
    /// UpdateStat to fill equipment and battle parameters.
    /// </summary>
    protected void ReActiveTutorial(int status=-1)
    {
        TutorialManager.LoadTutorialCharacterData();

        if (status > 0)
            TutorialManager.LoadTutorialStepFromStatus(status);

        gReady = true;
        gUserReady = false;
        gTrueDeviceEntry = true;
        UpdateStat();
    }
    public void UpdateStat()
    {
        // A database version of -1 stops here, leaving level, equipment and battle parameters as
        // they were. The equip properties then throw if UpdateStat has never completed.
        if(DatabaseHelper.GetDatabaseVersion()==-1)
            return ;

        _Level = UserDataManagerBase.t_user.level;
        _MUserLvParams = UserDataManagerBase.t_user.mUserLvParams;

        // All six slots are re-added from t_user_equip, each null when no item has that position.
        // The level params assigned above feed UpdateBattleParam.
        _EquipList.Clear();
        _EquipList.Add(1, GetEquip(EquipPosition.main));
        _EquipList.Add(2, GetEquip(EquipPosition.sub));
        _EquipList.Add(3, GetEquip(EquipPosition.head));
        _EquipList.Add(4, GetEquip(EquipPosition.body));
        _EquipList.Add(13,GetEquip(EquipPosition.dressHead));
        _EquipList.Add(14, GetEquip(EquipPosition.dressBody));

        UpdateBattleParam();

        // Runs on every completed UpdateStat, not only the first.
        TapJoyManager.Init();
    }
    protected override void OnDestroyRun()
    {
        // Only the registered singleton clears gReady, so destroying a duplicate object leaves the
        // flag alone. Reading instance here may search the scene if nothing is cached.
        if (instance == this)
        {
            gReady = false;
        }
    }
    protected override void OnApplicationQuitRun()
    {
        // Cleared unconditionally when the application quits.
        gReady = false;
    }

    #region Relations
    /// <summary>
    /// Gets the friends.
    /// </summary>
    public void GetFriends(Action GetCallBack=null)
    {
        // Does nothing, and never calls GetCallBack, while gReady is false. Asks for friends and
        // favourites together; the callback runs only on success, since no failure handler is
        // given.
        if (gReady)
        {
            ApiFriendIndex api = new ApiFriendIndex();
            int[] list = {
                (int)FriendStatus.Friend,
                (int)FriendStatus.Favorite,
            };

            api.SendRequest(list, () => 
            {
                if (GetCallBack != null)
                {
                    GetCallBack();
                }
            }, null);
        }
    }

    #endregion

    //開発時のユーザーデータ取得
    public void SetEquipBodySetFake(int id)
    {
        // The first t_user_equip row with a matching equip_id goes through the equipBody setter,
        // which sets its position_id to 4 and recomputes battle parameters. No match changes
        // nothing.
        foreach (TUserEquip uEquip in t_user_equip)
        {
            if (uEquip.equip_id == id)
            {
                equipBody = uEquip;
                return;
            }
        }
        return;
    }
    /// <summary>
    /// position_idの装備がすでに装備されている確認
    /// </summary>
    /// <param name="position_id"></param>
    /// <returns></returns>
    public bool SearchExistPositionId(int position_id)
    {
        // Checks the t_user_equip rows directly rather than _EquipList.
        for (int i = 0; i < UserDataManagerBase.t_user_equip.Length; i++)
        {
            if (UserDataManagerBase.t_user_equip[i].position_id == position_id)
            {
                return true;
            }
        }
        return false;
    }

    public bool InEquipDress()
    {
        // A dress item counts only when it is a different object from the worn item and is not the
        // empty placeholder, compared by id. Reading the dress getters stores placeholders in
        // empty slots as a side effect.
        if (equipDressHead != equipHead && equipDressHead.id != TUserEquip.emptyHead.id)
        {
            return true;
        }
        if (equipDressBody != equipBody && equipDressBody.id != TUserEquip.emptyBody.id)
        {
            return true;
        }
        return false;
    }

    public static int GetEquipDressHeadId()
    {
        // Falls back to the worn head's equip_id when the dress slot holds the empty head id, so
        // callers get a real item id either way. The body version below works the same way.
        if (equipDressHead.equip_id == (int)TUserEquip.eEmptyId.HEAD)
        {
            return equipHead.equip_id;
        }
        return equipDressHead.equip_id;
    }

    public static int GetEquipDressBodyId()
    {
        if (equipDressBody.equip_id == (int)TUserEquip.eEmptyId.BODY)
        {
            return equipBody.equip_id;
        }
        return equipDressBody.equip_id;
    }

}
