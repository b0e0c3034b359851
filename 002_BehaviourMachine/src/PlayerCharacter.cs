/*
 * Drives one player avatar, local or remote, in battle, town and map scenes, and keeps it in step
 * with other clients through Photon RPCs. OnInit reads a string-keyed data dictionary for
 * identity, gear, looks, skills and stats, then sets up the FSM, skill switcher and effect
 * manager. Readiness rests on two flags, doneOnInit and doneSetSkeleton: the skeleton may finish
 * loading before or after OnInit, and whichever step ends second calls SetFinalInitilizedFlags.
 * Each frame the character is re-parented to its seed, stray attack chains are cancelled and the
 * position is clamped to the movable rect. CleanUpRefs tears the object down and hands it to the
 * player pool, and OnReturnInPool resets its fields.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using BehaviourMachine;

/// <summary>
/// The required PlayerSkeletonAtlasChanger keeps one on this object, but the
/// playerSkeletonAtlasChanger field is later taken from the pooled skeleton and set to null by
/// HideSkeleton, so the field need not point at this component.
/// </summary>
[RequireComponent(typeof(PlayerSkeletonAtlasChanger))]
public class PlayerCharacter : BattleCharacter
{
    /// <summary>
    /// Voice id read from the init key "voice"; PlayVoice converts it with ToInt and plays nothing
    /// while it is null or empty.
    /// </summary>
    [SerializeField]
    private string _Voice;

    /// <summary>
    /// OnInit fills in gender, equipment ids, face and hair here, UpdateAvatar passes it to the
    /// atlas changer to dress the skeleton, and OnReturnInPool clears it.
    /// </summary>
    public AvatarInfo _AvatarInfo;
	public PlayerSkeletonAtlasChanger playerSkeletonAtlasChanger;

	public Vector3 _V3LastPos;

	public PlayerSkillSwitcher   _SkillSwitcher;

    /// <summary>
    /// The state switcher in use; OnInit points it at _DefaultStateSwitcher, and CleanUpRefs hands
    /// it back to the "PlayerStateSwitcher" pool only when it is a different object from the
    /// default.
    /// </summary>
    public PlayerStateSwitcher _StateSwitcher;
    public PlayerStateSwitcher _DefaultStateSwitcher;

    /// <summary>
    /// Object the character rides on; while it is set, actualTransform and actualPosition refer to
    /// it and UpdateRun keeps the character parented under it at local zero. playerNumber and the
    /// battle branch of OnInit read it without a null check.
    /// </summary>
    public PlayerSeed seed;

    /// <summary>
    /// Seed transform when a seed is attached, else this object's own; OnInit re-parents this
    /// transform under the battle stage and SetHitBoxPos centres hit boxes on it.
    /// </summary>
    public override Transform actualTransform
    {
        get
        {
            if (seed)
                return seed.transform;
            else
                return base.transform;
        }
    }

    /// <summary>
    /// Reads and writes the seed's position when a seed exists, so moving a seeded player moves the
    /// seed and the character follows it through the parenting in UpdateRun.
    /// </summary>
    public override Vector3 actualPosition
    {
        get
        {
            if (seed)
                return seed.transform.position;
            else
                return base.transform.position;
        }
        set
        {
            if (seed)
            {
                seed.transform.position = value;
            }
            else
            {
                base.transform.position = value;
            }
        }
    }

    [SerializeField]
    private bool _DontMove;
    /// <summary>
    /// The setter has side effects only for the local player: the touch pointer is hidden while
    /// movement is blocked, and the virtual pad is switched using the two static one-shot flags
    /// below.
    /// </summary>
    public bool dontMove
    {
        get { return _DontMove; }
        set
        {
            _DontMove = value;
            
            if(isMe)
            {
                if(SingletonMonoBehaviour<TouchPointer>.hasInstance)
                {
                    // Hiding the pointer goes with a value of true; the FSM event after it is sent
                    // only outside battle, when movement is not overwritten and the PlayerEvents
                    // FSM is in a state whose name lacks "intrusion".
                    SingletonMonoBehaviour<TouchPointer>.instance.gameObject.SetActive(!value);
                    // ToWaitの時点がイベントが移動ボタン押しっぱにやっていたら強制移動終了する
                    if (_fsm != null && !SceneManager._isBattleScene && !isMoveOverwritted && _PlayerEvents._fsm.enabledState != null && !_PlayerEvents._fsm.enabledState.stateName.Contains("intrusion"))
                    {
                        _fsm.SendEvent(-3704526);
                    }
                }
                if (SingletonMonoBehaviour<VirtualPad>.hasInstance)
                {
                    // Worked case: value true gives active false, value false gives active true,
                    // and willDisableVirtualPadOnDontMove set to true forces false whatever the
                    // value.
                    var active = willDisableVirtualPadOnDontMove ? false : !value;
                    SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive(active, willShowVirtualPadOnDontMove);

                    // Both flags are consumed here, so they affect only the one assignment that
                    // runs while a VirtualPad instance exists.
                    willShowVirtualPadOnDontMove = false;
                    willDisableVirtualPadOnDontMove = false;
                }
            }
        }
    }

    // 会話等で移動を禁止したくなる場合があるので、
    // 禁止した後に移動ボタンをキャンセルしたくないものにはこっちでrevertする
    public static bool willDisableVirtualPadOnDontMove;
    /// <summary>
    /// Static, so shared by every player instance; they are read only inside the isMe branch of
    /// dontMove and stay set until such an assignment runs.
    /// </summary>
    public static bool willShowVirtualPadOnDontMove = false;

	/// <summary>
	/// Returns the enabled state object of the current child machine, not a string; both properties
	/// go through _PlayerEvents, which AwakeEdit assigns.
	/// </summary>
	public InternalStateBehaviour currentChildStateName { get { return _PlayerEvents.currentChildMachine.enabledState; } }
	public StateMachine currentChildStateMachine { get { return _PlayerEvents.currentChildMachine; } }

	[HideInInspector]
	public PlayerEvents _PlayerEvents;

    [ReadOnlyAttribute]
    [SerializeField]
    private bool _isMe;
    /// <summary>
    /// Marks the instance that belongs to this client's user; input, HP loss, RPC sending and UI
    /// setup all branch on it, and CleanUpRefs resets it to false.
    /// </summary>
    public bool isMe
    {
        get { return _isMe; }
        set { _isMe = value; }
    }
    
    /// <summary>
    /// User id read from the "_UserId" key in OnInit and reset to 0 when the object goes back to
    /// the pool.
    /// </summary>
    public int _UserId;

    public static int 		gPlayerCnt;

    /// <summary>
    /// AttackSequenceCount and _FullAttackSequenceCount are zeroed by CancelAttackSequence;
    /// LimitAttackSequenceCount is zeroed only in CleanUpRefs.
    /// </summary>
    public int AttackSequenceCount;
    public int _FullAttackSequenceCount;
    public int LimitAttackSequenceCount;

    /// <summary>
    /// A limit below 1 turns the check off. Example: limit 3 and full count 3 gives true; limit 0
    /// gives false for any count.
    /// </summary>
    public bool isLinitAttackSequence
    {
        get
        {
            if (LimitAttackSequenceCount < 1)
                return false;
            return _FullAttackSequenceCount >= LimitAttackSequenceCount;
        }
    }

    /// <summary>
    /// OnInit does not touch these groups; AwakeEdit fills the main group and the list from the
    /// children, inactive ones included.
    /// </summary>
    public PlayerWeaponGroup 	_MainWeaponGroup;
    public PlayerWeaponGroup 	_RHandWeaponGroup;
    public PlayerWeaponGroup 	_LHandWeaponGroup;
    public PlayerWeaponGroup 	_YariWeaponGroup;
    public PlayerWeaponGroup[] 	_WeaponGroupList;

    public PlayerBodyGroup 	    _MainBodyGroup;

    public override BodyCollGroup MainBodyGroup
    {
        get { return _MainBodyGroup; }
    }

    /// <summary>
    /// _PlayerAtkList is collected in AwakeEdit, and AllDisableAttackCollision walks it to switch
    /// every attack collider object off.
    /// </summary>
    public PlayerAtk 			_MainPlayerAtk;
    public PlayerAtk 			_RHandPlayerAtk;
    public PlayerAtk 			_LHandPlayerAtk;
    public PlayerAtk 			_YariPlayerAtk;
    public PlayerAtk[] 			_PlayerAtkList;

	/// <summary>
	/// Death is per instance, gOnDeath is static and fires for any player; OnDeath raises both, and
	/// CleanUpRefs sets both to null, which also drops gOnDeath handlers that were added for other
	/// players.
	/// </summary>
	public event System.Action<PlayerCharacter> 	Death;
	public static event System.Action<PlayerCharacter> gOnDeath;
	public event System.Action<string> EventMessage;

    /// <summary>
    /// Skill effects keyed by name; AwakeRun creates the dictionary, a remote player's OnInit asks
    /// each of LocalPlayer's entries to resync, and CleanUpRefs clears it.
    /// </summary>
    public Dictionary<string, BaseSkillFx> _SkillFxDic;

    public Pointer _Pointer;
    public GameObject _Arrow;
    public Transform _r_hand_tip;
    public Transform _r_hand_elbow;
    public Transform _l_hand_tip;
    public Transform _l_hand_elbow;
    public Transform _weaponHand;
    public Transform _weaponTop;
    public Shaker _shaker;
    public GameObject _shakerObj;
    public GameObject _skillRoot;
    public Vector3 _jumpVec;
    public bool _canJump;
    public int _eCount;

    public PlayerHPBar _PlayerHPBar;
    public Transform _skeleton;
    public AttachToTriangle _AttachToTriangle;

    int _winceSValue;
    int _winceLValue;

    public bool IsRun;
    public bool _MoveBlock;

    // Props
    public static PlayerCharacter LocalPlayer;
    
    /// <summary>
    /// -1 is the value held while pooled; ManagePlayer assigns the id during OnInit.
    /// </summary>
    public int _PlayerId = -1;

    /// <summary>
    /// Equipment ids as strings from the init data; the int types below are read only in battle
    /// scenes.
    /// </summary>
    public string _CurrentMainWeaponEquipId;
    public string _CurrentSubWeaponEquipId;
    public int _MainEquipIntType;
    public int _SubEquipIntType;
    public int _HeadEquipIntType;
    public int _BodyEquipIntType;
    [ReadOnlyAttribute]
    [SerializeField]
    private MEquip _currentMainWeaponMEquip;
    [ReadOnlyAttribute]
    [SerializeField]
    private MEquip _currentSubWeaponMEquip;

    /// <summary>
    /// Lazy lookup: while the cache is null it queries the database with the main id even when that
    /// id is empty, unlike the sub-weapon getter.
    /// </summary>
    public MEquip _CurrentMainWeaponMEquip
    {
        get
        {
            if (_currentMainWeaponMEquip == null)
                _currentMainWeaponMEquip = DatabaseHelper.GetMEquipById(_CurrentMainWeaponEquipId);
            return _currentMainWeaponMEquip;
        }
        set { _currentMainWeaponMEquip = value; }
    }

    /// <summary>
    /// The lookup is made only for a non-empty sub id, so without a sub weapon this stays null.
    /// </summary>
    public MEquip _CurrentSubWeaponMEquip
    {
        get
        {
            if (_currentSubWeaponMEquip == null && !string.IsNullOrEmpty(_CurrentSubWeaponEquipId))
                _currentSubWeaponMEquip = DatabaseHelper.GetMEquipById(_CurrentSubWeaponEquipId);
            return _currentSubWeaponMEquip;
        }
        set { _currentSubWeaponMEquip = value; }
    }

    /// <summary>
    /// False for a null or empty id or for either literal id in the comparison; for example "0"
    /// gives false, and any other non-empty id gives true.
    /// </summary>
    public bool hasSubWeapon
    {
        get
        {
            return !string.IsNullOrEmpty(_CurrentSubWeaponEquipId) && _CurrentSubWeaponEquipId != "0" && _CurrentSubWeaponEquipId != "10000000";
        }
    }
    
    /// <summary>
    /// Filled from "id:lv" strings in OnInit with slot "main1" or "sub1"; as a struct it holds
    /// skillId 0 and a null slot when its key is missing from the data.
    /// </summary>
    public ActiveSkillInfo _activeSkillInfoMain;
    
    public ActiveSkillInfo _activeSkillInfoSub;

    public SlotColorController slotAlphaController;
	public List<EnemyCharacter> _TargeterEnemies = new List<EnemyCharacter>();
    public BoneFollower[] _BoneFollower2List;

    private ulong __TotalAttackDamage;

    /// <summary>
    /// ChangeDamage on the battle stage runs only when the value actually changes and a stage
    /// exists; OnReturnInPool resets through this property, so resetting a non-zero total also
    /// notifies the stage.
    /// </summary>
    public ulong _TotalAttackDamage
    {
        get { return __TotalAttackDamage; }
        set
        {
            if (__TotalAttackDamage != value)
            {
                __TotalAttackDamage = value;
                if (SingletonPhotonMonoBehaviour<BattleStage>.hasInstance)
                    SingletonPhotonMonoBehaviour<BattleStage>.instance.ChangeDamage();
            }
        }
    }

    public ulong _MaxAttackDamage;

    public int _MaxComboCnt;
    public int _CurrentComboCnt;

	public PlayerEffectManager playerEffectManager;
    public LinkTransform _LinkTransformSword;
    public LinkTransform _LinkTransformLance;

    public GameObject lv_up_effect;

    public float _MoveSpeed = 1f;
    public int _MoveFrameLimit = 4;

    public Vector3 _DodgeDirection;

	public int DodgeCount;
    /// <summary>
    /// Counted against the weapon's maximum in NextAttackSequence and read by PlaySEOnAtkHit to
    /// choose the sword hit sound.
    /// </summary>
    public int _CurrentWeaponChainCount;
	public bool _isFinishAttack;
	public bool _isSkillAttack;

    /// <summary>
    /// A non-empty chain outside attack, change and dodge states makes UpdateRun cancel the
    /// sequence and fade the chain UI.
    /// </summary>
    public List<EquipWeaponType> _CurrentWeaponChain = new List<EquipWeaponType>();
    [HideInInspector]
    public List<ChainInfo> _CurrentChainInfo = new List<ChainInfo>();

    /// <summary>
    /// LateUpdateRun resizes both boxes each battle frame; the waiter box also carries the
    /// BattleGridSystem that AwakeRun picks up.
    /// </summary>
    public HitBox _WaveHitBox;
    public HitBox _WaiterHitBox;

    /// <summary>
    /// バトルアナラクス用。グリッド情報を持つ
    /// </summary>
    public BattleGridSystem _GridSystem;

    public bool _FlipByYAxis = true;
    
    public static bool gUpdateFsmAnim;

    /// <summary>
    /// Created with the own and enemy targets here, created again in the battle branch of OnInit,
    /// which drops any handlers added before that point, and set to null by CleanUpRefs.
    /// </summary>
    public PlayerCharacter.OnDamageEvents OnOwnDamageEvents = new PlayerCharacter.OnDamageEvents(PlayerCharacter.OnDamageEvents.DamageTarget.own);
    public PlayerCharacter.OnDamageEvents OnEnemyDamageEvents = new PlayerCharacter.OnDamageEvents(PlayerCharacter.OnDamageEvents.DamageTarget.enemy);

    /// <summary>
    /// SetSkeleton may finish later through the UpdateAvatar callback, so the two flags can be set
    /// in either order, and IsReady needs both.
    /// </summary>
    private bool doneOnInit;
    private bool doneSetSkeleton;

    /// <summary>
    /// A request to restart the current child state machine; LateUpdateRun consumes it and toggles
    /// the machine object one frame later.
    /// </summary>
    public bool needsResetCurrentChildMachineAfter1Frame;

    /// <summary>
    /// Tag recorded in AwakeRun and restored by CleanUpRefs, so tag changes made during use do not
    /// carry over to the next user of the pooled object.
    /// </summary>
    private string _defaultTagName;

    /// <summary>
    /// Counts positive hits on a living player that got past the counter check in OnDamage; OnInit
    /// resets it to zero.
    /// </summary>
    public int _DamageReceivedCnt;

    [HideInInspector]
    public string _playerName;

    public ChatLabel _ChatLabel;

    [HideInInspector]
    public LinkUIToWorld _CurrentChatLink;

    /// <summary>
    /// Set one second into StartIntrusion. Until then OnDamage rejects all damage, SetSkeleton
    /// hides a remote battle player's skeleton and shadow, and ShowComboGuide holds the guide back.
    /// </summary>
    public bool _Intruded;

    /// <summary>
    /// When true, a non-empty dress head or body id in the init data takes the place of the plain
    /// equipment id for the avatar.
    /// </summary>
    public bool showDress = true;

    /// <summary>
    /// Only LocalPlayer reads the SkillMeter; every other instance reports 0, and the cast drops
    /// the fraction, so 57.9 becomes 57.
    /// </summary>
    public int _mainSkillGauge
    {
        get
        {
            if (this == LocalPlayer)
                return (int)SingletonMonoBehaviour<SkillMeter>.instance._ComboGaugeMainValue;
            return 0;
        }
    }

    public int _subSkillGauge
    {
        get
        {
            if (this == LocalPlayer)
                return (int)SingletonMonoBehaviour<SkillMeter>.instance._ComboGaugeSubValue;
            return 0;
        }
    }

    public int playerNumber
    {
        get { return seed._PlayerNumber; }
    }

    /// <summary>
    /// True once OnInit has finished and a skeleton is attached, or the pool has reported that it
    /// has none.
    /// </summary>
    public bool IsReady
    {
        get { return doneOnInit && doneSetSkeleton; }
    }

    /// <summary>
    /// LateUpdateRun sets this to false at the end of every frame, and OnReturnInPool does the
    /// same.
    /// </summary>
    public bool doneFirstUpdate { get; protected set; }

    /// <summary>
    /// OnInit waits on this, or on a scene that is not a battle, before resetting the network
    /// character's transitions.
    /// </summary>
    public bool ActiveSkillLoaded
    {
        get { return _SkillSwitcher.IsPrefabLoaded(); }
    }

    protected override void BeforeAwakeRun()
    {

    }
    
    /// <summary>
    /// Fills references from the child hierarchy; the [0] index throws when no PlayerWeaponGroup or
    /// PlayerBodyGroup child exists and the field is unset, so the prefab must contain one of each.
    /// </summary>
    protected override void AwakeEdit()
    {
        base.AwakeEdit();
        
        if (_MainWeaponGroup == null)
            _MainWeaponGroup = GetComponentsInChildren<PlayerWeaponGroup>(true)[0];
            
        if (_MainBodyGroup == null)
            _MainBodyGroup = GetComponentsInChildren<PlayerBodyGroup>(true)[0];
            
        _WeaponGroupList = GetComponentsInChildren<PlayerWeaponGroup>(true);

        _PlayerAtkList = GetComponentsInChildren<PlayerAtk>(true);

        // FindChild looks only at direct children named "skill_root"; when none exists, _skillRoot
        // keeps its serialized value.
        var trsSkillRoot = transform.FindChild("skill_root");
        if (trsSkillRoot != null)
        {
            _skillRoot = trsSkillRoot.gameObject;
        }

        // The "as" cast yields null when the base FSM events are of another type, and most of this
        // class then fails on _PlayerEvents.
        if (_PlayerEvents == null)
            _PlayerEvents = _BaseFsmEvents as PlayerEvents;
    }

    public event System.Action OnPlayerAtkEnable;
    /// <summary>
    /// Raises OnPlayerAtkEnable when it has subscribers and does nothing otherwise;
    /// RunOnPlayerAtkDisable below works the same way.
    /// </summary>
    public void RunOnPlayerAtkEnable()
    {
        if (OnPlayerAtkEnable != null)
        {
            OnPlayerAtkEnable();
        }
    }

    public event System.Action OnPlayerAtkDisable;
    public void RunOnPlayerAtkDisable()
    {
        if (OnPlayerAtkDisable != null)
        {
            OnPlayerAtkDisable();
        }
    }

    /// <summary>
    /// The FSM is disabled here and stays off until SetSkeleton attaches a skeleton; HideSkeleton
    /// disables it again.
    /// </summary>
    protected override void AwakeRun()
    {
        base.AwakeRun();
        _defaultTagName = tag;
        _fsm.enabled = false;

        if (_WaiterHitBox != null)
        {
            _GridSystem = _WaiterHitBox.GetComponent<BattleGridSystem>();
        }

        if (_SkillFxDic == null)
            _SkillFxDic = new Dictionary<string, BaseSkillFx>();

        // The field is set to 1 on every awake of this character.
        _recoverValue = 1;
    }

    /// <summary>
    /// In the tutorial stage the battle buttons are activated again each time the character is
    /// enabled.
    /// </summary>
    protected override void OnEnableRun()
    {
        base.OnEnableRun();
        if (TutorialBattleStage.instance && SingletonMonoBehaviour<BattleInput>.hasInstance)
        {
            SingletonMonoBehaviour<BattleInput>.instance.ActiveButtons(true);
        }
    }

	protected override void StartRun()
    {
		base.StartRun();
    }

	/// <summary>
	/// Order matters: the player is added to the global list, base stats are set and an id assigned
	/// before the data is read, and the skeleton is requested before skills, the FSM switch and
	/// stat overrides. doneOnInit is set near the end, and the components come on only after it.
	/// </summary>
	public void OnInit(Dictionary<string, object>  data)
	{
		BattleCharacterList.players.Add(this);

		InitBattleParam();

	    ManagePlayer();

	    // The "scenarioCreate" key stops a scenario-created copy from becoming LocalPlayer or
	    // taking the pointer and arrow, even when isMe is set.
	    if (isMe && !data.ContainsKey("scenarioCreate"))
	    {
			LocalPlayer = gameObject.GetComponent<PlayerCharacter>();
			_Pointer    = SingletonMonoBehaviour<Pointer>.instance;

            if (_Arrow == null)
            {
                _Arrow = SingletonExecInEdit<PointerArrowManager>.instance.GetPointerArrow(transform);
            }
	    }

	    _DamageReceivedCnt = 0;

		// A gender of "1" gives true; any other string, an absent key included, gives false.
		// Either way isMan now holds a value, which SetSkeleton reads with .Value.
		isMan         = CollectionUtils.GetString(data, "gender") == "1";
        _AvatarInfo._IsMan = isMan.Value;

		_UserId	= CollectionUtils.GetInt(data, "_UserId");

		_playerName = CollectionUtils.GetString(data, "name");
		var equip_main = CollectionUtils.GetString(data, "equip_main");
        // With no "equip_sub" key the sub id stays null, so no sub MEquip is loaded and
        // hasSubWeapon is false.
        var equip_sub = data.ContainsKey("equip_sub")
                      ? CollectionUtils.GetString(data, "equip_sub")
                      : null;
        _AvatarInfo._EquipMain = equip_main;
        _CurrentMainWeaponEquipId = equip_main;
		if (!string.IsNullOrEmpty(equip_main))
		{
			_CurrentMainWeaponMEquip = DatabaseHelper.GetMEquipById(equip_main);
		}
		_AvatarInfo._EquipSub = equip_sub;
        _CurrentSubWeaponEquipId = equip_sub;
		if (!string.IsNullOrEmpty(equip_sub))
		{
			_CurrentSubWeaponMEquip = DatabaseHelper.GetMEquipById(equip_sub);
		}

		// Example: a "equip_dress_head" of "H1" with showDress true is used for the head; an empty
		// dress id, or showDress false, falls back to "equip_head".
		if (!string.IsNullOrEmpty(CollectionUtils.GetString(data, "equip_dress_head")) && showDress)
		{
			_AvatarInfo._EquipHead = CollectionUtils.GetString(data, "equip_dress_head");
		}
		else
		{
			_AvatarInfo._EquipHead = CollectionUtils.GetString(data, "equip_head");
		}

		if (!string.IsNullOrEmpty(CollectionUtils.GetString(data, "equip_dress_body")) && showDress)
		{
			_AvatarInfo._EquipBody = CollectionUtils.GetString(data, "equip_dress_body");
		}
		else
		{
			_AvatarInfo._EquipBody = CollectionUtils.GetString(data, "equip_body");
		}

		_AvatarInfo._Face = CollectionUtils.GetString(data, "face");
		_AvatarInfo._Hair = CollectionUtils.GetString(data, "hair");

		_Voice = CollectionUtils.GetString(data, "voice");

		// An existing child named "skeleton" is reused; only when there is none is one taken from
		// the pool, the one held from an earlier init given back first.
		HideSkeleton();
		// HideSkeleton has already cleared _skeleton and the atlas changer, so this lookup alone
		// decides whether SetSkeleton is called.
		_skeleton = transform.FindChild("skeleton");
		if (_skeleton == null)
		{
			SetSkeleton();
		}

	    // Battle-only setup: equipment types are read, an effect manager is taken from its pool,
	    // the player is registered with the battle panel, and the default state switcher is wired
	    // to the PlayerEvents FSM.
	    if (SceneManager._isBattleScene)
	    {
    		_MainEquipIntType  = CollectionUtils.GetInt(data, "main_equip_int_type");
			_SubEquipIntType   = CollectionUtils.GetInt(data, "sub_equip_int_type");
    		_HeadEquipIntType  = CollectionUtils.GetInt(data, "head_equip_int_type");
    		_BodyEquipIntType  = CollectionUtils.GetInt(data, "body_equip_int_type");

			// スキルエフェクトローダー
			if (!this.playerEffectManager) {
			    var pool = GameObjectPool.GetPool("EffectManager");
			    // The pooled effect manager is placed 1000 units up, and 0.2 seconds later the
			    // callback resets its transform relative to the player.
			    var obj = pool.GetInstance(Vector3.up * 1000);
                playerEffectManager = obj.GetComponent<PlayerEffectManager>();
				this.WaitThenCallbackRoutine(0.2f, () => {
					playerEffectManager.transform.ResetTransform(transform);
				});
			}

            SingletonMonoBehaviour<PanelBattleContoroller>.instance.RegisterPlayer(this);

            OnOwnDamageEvents = new PlayerCharacter.OnDamageEvents(PlayerCharacter.OnDamageEvents.DamageTarget.own);
            OnEnemyDamageEvents = new PlayerCharacter.OnDamageEvents(PlayerCharacter.OnDamageEvents.DamageTarget.enemy);

            // In battle the switcher gets _PlayerEvents and the FSM transform; outside battle it
            // is only activated, and the main weapon is marked as equipped.
            _StateSwitcher = _DefaultStateSwitcher;
            _StateSwitcher._PlayerEvents = _PlayerEvents;
            _StateSwitcher._MainFsm = _PlayerEvents.transform;
            _DefaultStateSwitcher.gameObject.SetActive(true);

            // Randum出すだけ
            if (isMe && BattleStage._IsBattleStarted)
                PlayRandomVoiceDelay(RandomVoiceInfo.RANDOM_KEYS.PC_START, 0.5f);
        }
        else
        {
	        if (_PlayerHPBar != null)
	        	_PlayerHPBar.gameObject.SetActive(false);

	        _PlayerEvents._isMainEquiped = true;

            _StateSwitcher = _DefaultStateSwitcher;
            _DefaultStateSwitcher.gameObject.SetActive(true);
        }

        _PlayerEvents._stateSwitcher = _StateSwitcher;

        // The value has the form "skillId:lv"; for example "1203:5" gives skill 1203 at level 5 in
        // slot "main1". A value without a colon or with non-numbers throws in Split indexing or
        // int.Parse.
        if (data.ContainsKey("equip_main_active_skill_id"))
        {
            var activeSkillData = CollectionUtils.GetString(data, "equip_main_active_skill_id").Split(':');
            _activeSkillInfoMain = new ActiveSkillInfo(activeSkillData[0], activeSkillData[1], "main1");
            IList<MEquipSlotDefault> list = null;
            // A positive id is prepared as is. Otherwise the weapon's default slots are loaded,
            // the first entry with active_flag 1 supplies the skill id and level, and that loaded
            // list also changes where passives come from.
            if (_activeSkillInfoMain.skillId > 0)
            {

                var skill = DatabaseHelper.GetMSkillById(_activeSkillInfoMain.skillId.ToString());
                _SkillSwitcher.PrepareActiveSkill(_activeSkillInfoMain.skillId, _activeSkillInfoMain.slotNo, _activeSkillInfoMain.lv, skill.effect_prefab);
            }
            else
            {
                // Only entries whose active_flag is 1 fill the active skill; when no entry has it,
                // skillId stays at its parsed value and nothing is prepared.
                list = DatabaseHelper.GetEquipSlotDefault(_CurrentMainWeaponEquipId.ToInt());
                var activeDefault = list.FirstOrDefault(s => s.active_flag == 1);
                if (activeDefault != null)
                {
                    _activeSkillInfoMain.skillId = activeDefault.skill_id;
                    var skill = DatabaseHelper.GetMSkillById(_activeSkillInfoMain.skillId.ToString());
                    _SkillSwitcher.PrepareActiveSkill(activeDefault.skill_id, _activeSkillInfoMain.slotNo, activeDefault.lv, skill.effect_prefab);
                }
            }

            // Passive
            var equip_main_passive_skill_ids = CollectionUtils.GetString(data, "equip_main_passive_skill_ids");
            // The explicit passive string is used only while list is null, which holds only when
            // the active id was positive. Each comma-separated "id:lv:slot" entry, such as
            // "301:2:1", prepares skill 301 at level 2 in "main1"; entries with id 0 are skipped.
            if (!string.IsNullOrEmpty(equip_main_passive_skill_ids) && list == null)
            {
                var passiveData = equip_main_passive_skill_ids.Split(',');
                foreach (var d in passiveData)
                {
                    var prefabName = "passive_common";
                    var passiveInfo = d.Split(':');
                    int skillId = int.Parse(passiveInfo[0]);
                    int skillLv = int.Parse(passiveInfo[1]);
                    string slotNo = "main" + passiveInfo[2];
                    if (skillId > 0)
                    {
                        _SkillSwitcher.PreparePassiveSkill(skillId, slotNo, skillLv, prefabName);
                    }
                }
            }
            else if (list != null)
            {
                foreach (var passiveSlot in list)
                {
                    // From the default slots, entries with active_flag 0, 2 or 3 become passives
                    // and every other flag is skipped; the slot name is "main" followed by the
                    // slot number.
                    if (passiveSlot.active_flag != 2 && passiveSlot.active_flag != 3 && passiveSlot.active_flag != 0) {
                        continue;
                    }

                    var prefabName = "passive_common";
                    var slotNo = "main"+passiveSlot.no;
                    if (passiveSlot.skill_id > 0)
                    {
                        _SkillSwitcher.PreparePassiveSkill(passiveSlot.skill_id, slotNo, passiveSlot.lv, prefabName);
                    }
                }
            }

			// With an active-skill key the FSM is switched together with the active skill's id and
			// slot, which may be a default id filled in above; without the key only weapon types
			// are passed.
			var _MyWeaponType         = MEquip.GetEquipWeaponType(equip_main);
            var _MyWeaponTypeSub      = MEquip.GetEquipWeaponType(equip_sub);

            _PlayerEvents.SwitchFsmAndSkill(
			    _MyWeaponType, _MyWeaponTypeSub, 
                _activeSkillInfoMain.skillId, _activeSkillInfoMain.slotNo);
        }
        else
        {
            var _MyWeaponType         = MEquip.GetEquipWeaponType(equip_main);
            var _MyWeaponTypeSub      = MEquip.GetEquipWeaponType(equip_sub);

            _PlayerEvents.SwitchFsm(_MyWeaponType, _MyWeaponTypeSub);
        }

        // sub
        if (data.ContainsKey("equip_sub_active_skill_id")) {
            // The sub weapon mirrors the main one with the "sub" prefix and slot "sub1", but it
            // only prepares skills and does not switch the FSM.
            var activeSkillData = CollectionUtils.GetString(data, "equip_sub_active_skill_id").Split(':');
            _activeSkillInfoSub = new ActiveSkillInfo(activeSkillData[0], activeSkillData[1], "sub1");
            IList<MEquipSlotDefault> list = null;
            if (_activeSkillInfoSub.skillId > 0)
            {
                var skill = DatabaseHelper.GetMSkillById(_activeSkillInfoSub.skillId.ToString());
                _SkillSwitcher.PrepareActiveSkill(_activeSkillInfoSub.skillId, _activeSkillInfoSub.slotNo, _activeSkillInfoSub.lv, skill.effect_prefab);
            }
            else
            {
                // The default-slot fallback for the sub weapon is looked up with the sub equipment
                // id parsed by ToInt.
                list = DatabaseHelper.GetEquipSlotDefault(_CurrentSubWeaponEquipId.ToInt());
                var activeDefault = list.FirstOrDefault(s => s.active_flag == 1);
                if (activeDefault != null)
                {
                    _activeSkillInfoSub.skillId = activeDefault.skill_id;
                    var skill = DatabaseHelper.GetMSkillById(_activeSkillInfoSub.skillId.ToString());
                    _SkillSwitcher.PrepareActiveSkill(activeDefault.skill_id, _activeSkillInfoSub.slotNo, activeDefault.lv, skill.effect_prefab);
                }
            }

            // Passive
            var equip_sub_passive_skill_ids = CollectionUtils.GetString(data, "equip_sub_passive_skill_ids");
            if (!string.IsNullOrEmpty(equip_sub_passive_skill_ids) && list == null)
            {
                var passiveData = equip_sub_passive_skill_ids.Split(',');
                foreach (var d in passiveData)
                {
                    var prefabName = "passive_common";
                    var passiveInfo = d.Split(':');
                    int skillId = int.Parse(passiveInfo[0]);
                    int skillLv = int.Parse(passiveInfo[1]);
                    var slotNo = "sub" + passiveInfo[2];
                    if (skillId > 0)
                    {
                        _SkillSwitcher.PreparePassiveSkill(skillId, slotNo, skillLv, prefabName);
                    }
                }
            }
            else if (list != null)
            {
                foreach (var passiveSlot in list)
                {
                    if (passiveSlot.active_flag != 2 && passiveSlot.active_flag != 3 && passiveSlot.active_flag != 0) {
                        continue;
                    }

                    var prefabName = "passive_common";
                    var slotNo = "sub" + passiveSlot.no;
                    if (passiveSlot.skill_id > 0)
                    {
                        _SkillSwitcher.PreparePassiveSkill(passiveSlot.skill_id, slotNo, passiveSlot.lv, prefabName);
                    }
                }
            }
        }

        // Head
        if (data.ContainsKey("equip_head_passive_skill_ids"))
        {
            // Head and body passives come only from their explicit strings, with no default-slot
            // fallback; slot names take the "head" or "body" prefix.
            var equip_head_passive_skill_ids = CollectionUtils.GetString(data, "equip_head_passive_skill_ids");
            if (!string.IsNullOrEmpty(equip_head_passive_skill_ids))
            {
                var passiveData = equip_head_passive_skill_ids.Split(',');
                foreach (var d in passiveData)
                {
                    var prefabName = "passive_common";
                    var passiveInfo = d.Split(':');
                    int skillId = int.Parse(passiveInfo[0]);
                    int skillLv = int.Parse(passiveInfo[1]);
                    string slotNo = "head" + passiveInfo[2];
                    if (skillId > 0)
                    {
                        _SkillSwitcher.PreparePassiveSkill(skillId, slotNo, skillLv, prefabName);
                    }
                }
            }
        }

        // Body
        if (data.ContainsKey("equip_body_passive_skill_ids"))
        {
            var equip_body_passive_skill_ids = CollectionUtils.GetString(data, "equip_body_passive_skill_ids");
            if (!string.IsNullOrEmpty(equip_body_passive_skill_ids))
            {
                var passiveData = equip_body_passive_skill_ids.Split(',');
                foreach (var d in passiveData)
                {
                    var prefabName = "passive_common";
                    var passiveInfo = d.Split(':');
                    int skillId = int.Parse(passiveInfo[0]);
                    int skillLv = int.Parse(passiveInfo[1]);
                    string slotNo = "body" + passiveInfo[2];
                    if (skillId > 0)
                    {
                        _SkillSwitcher.PreparePassiveSkill(skillId, slotNo, skillLv, prefabName);
                    }
                }
            }
        }

		var battle_param_base = CollectionUtils.GetString(data, "battle_param_base");
		// When the key is present the parsed base replaces the one set by InitBattleParam, and
		// UpdateBattleParam recomputes the stats while keeping current HP.
		if (data.ContainsKey("battle_param_base"))
		{
			_BattleParamBase = BattleParam.ToObject(battle_param_base);
			UpdateBattleParam();
		}

		if (SceneManager._isBattleScene)
		{
            if (transform.parent != seed.transform.parent) Debug.LogError(RichText.Red("そもそもシードの子じゃない…"), gameObject);
            // actualTransform, which is the seed when one exists, is re-parented under the
            // BattleStage, or under the tutorial stage when no BattleStage exists.
            if (SingletonPhotonMonoBehaviour<BattleStage>.hasInstance)
			    actualTransform.parent = SingletonPhotonMonoBehaviour<BattleStage>.instance.transform;
		    else if(TutorialBattleStage.instance != null) actualTransform.parent = TutorialBattleStage.instance.transform;
            if (transform.parent != seed.transform.parent) Debug.LogError(RichText.Red("シードの子じゃなくなったよ！"), gameObject);
            // The SkillMeter check is deferred until both the meter and the skill manager exist,
            // because either may not be created yet when the player joins.
            if (isMe || SceneManager._isTutorialScene)
            {
                SingletonMonoBehaviour<SkillManager>.instance.StartBattle();
                this.WaitThenCallbackRoutine(()=> 
                        SingletonMonoBehaviour<SkillMeter>.hasInstance 
                        && SingletonMonoBehaviour<SkillManager>.instance,
                        ()=>{ SingletonMonoBehaviour<SkillMeter>.instance.CheckCoolTimeValue(this); });
            }
            if (isMe && !SceneManager._isTutorialScene)
            {
                ShowComboGuide();
            }
			SingletonMonoBehaviour<SkillManager>.instance.OnPlayerJoin(this);
        }

        // A remote player joining a non-tutorial battle makes the local player's skill effects
        // resend their state; the local player instead gets the same FSM event that dontMove
        // sends.
        if (!_isMe && !SceneManager._isTutorialScene && SceneManager._isBattleScene)
        {
            if (LocalPlayer != null)
            {
                LocalPlayer._SkillFxDic.Each(p => p.Value.SyncCurrentFxState());
            }
        }
        else if(_isMe)
        {
            _fsm.SendEvent(-3704526);
        }
        
        if (data.ContainsKey("lv"))
        {
        	// Level is optional; without the "lv" key the level stays at its previous value, which
        	// is 0 on a fresh object.
        	SetLv(CollectionUtils.GetString(data, "lv").ToInt());
        }

        // Network transitions are reset only once the active skill prefab has loaded, or at once
        // outside battle.
        this.WaitThenCallbackRoutine(() => ActiveSkillLoaded || !SceneManager._isBattleScene,
        () => {
            networkCharacter.ResetTransition();
        });

        // If the skeleton finished first, initialization is finalized here; otherwise SetSkeleton
        // does it when its avatar callback runs.
        doneOnInit = true;
        if (doneSetSkeleton) SetFinalInitilizedFlags();

        enabled = true;

        GetComponent<Animation>().enabled = true;
        GetComponent<Shaker>().enabled = true;
        // OnReturnInPool deactivates the FSM object, so it is reactivated here for each new use.
        _fsm.gameObject.SetActive(true);

        // MasterClientだったらInstantiate後のPlayerにStateに同期する
        if (PhotonNetwork.isMasterClient && SceneManager._isBattleScene && !isMe)
        {
            // Only the master client does this, and only for remote players in battle, addressing
            // the owner of this photon view.
            SingletonPhotonMonoBehaviour<PhotonManager>.instance.CallOnMasterStateSyncToSub(photonView.owner);
        }

        // Press counters are reset in the Blackboard of the "attack" and "sub_attack" states,
        // chosen by the main or sub weapon type: sword uses the 1_3..3_3 names, hammer the 1..3
        // names. Matches are counted and the loop stops after the second.
        Blackboard stateBB;
        IntVar dmgCnt = (IntVar)0;

        foreach (StateList s in _PlayerEvents._StateList)
        {
            if (s._stateName == "attack" || s._stateName == "sub_attack")
            {
                IntVar iv;
                string EquipId = s._stateName == "attack" ? _CurrentMainWeaponEquipId : _CurrentSubWeaponEquipId;
                stateBB = s._childObj.GetComponent<Blackboard>();
                if (MEquip.GetEquipWeaponType(EquipId) == EquipWeaponType.sword)
                {
                    iv = stateBB.GetIntVar("is_pressed_atk_1_3_cnt");
                    iv.Value = 0;
                    iv = stateBB.GetIntVar("is_pressed_atk_2_3_cnt");
                    iv.Value = 0;
                    iv = stateBB.GetIntVar("is_pressed_atk_3_3_cnt");
                    iv.Value = 0;
                }
                else if (MEquip.GetEquipWeaponType(EquipId) == EquipWeaponType.hammer)
                {
                    iv = stateBB.GetIntVar("is_pressed_atk_1_cnt");
                    iv.Value = 0;
                    iv = stateBB.GetIntVar("is_pressed_atk_2_cnt");
                    iv.Value = 0;
                    iv = stateBB.GetIntVar("is_pressed_atk_3_cnt");
                    iv.Value = 0;
                }

                dmgCnt = (IntVar)((int)dmgCnt + 1);
            }

            if ((int)dmgCnt >= 2)
            {
                break;

            }
        }
    }

    /// <summary>
    /// Marks the network character initialized; for the local player it also starts view
    /// serialization, which online OnDamage requires before it accepts any hit.
    /// </summary>
    void SetFinalInitilizedFlags()
    {
        networkCharacter.charaInitialized = true;
        if (isMe)
        {
            this.networkCharacter.serializeViewStarted = true;
        }
    }


    public void OnSpawn()
    {
        // Activation is all that spawning does; initialization waits for OnInit.
        gameObject.SetActive(true);

    }

	/// <summary>
	/// Resets per-user state so the pooled object can serve another player: transform, FSM object,
	/// readiness and intrusion flags, ids, equipment, damage stats and movement overrides. Attack
	/// colliders are switched off, and LocalPlayer is cleared if it pointed here.
	/// </summary>
	public void OnReturnInPool()
	{
		transform.position    = Vector3.zero;
		transform.eulerAngles = Vector3.zero;

		_fsm.gameObject.SetActive(false);

        needsResetCurrentChildMachineAfter1Frame = false;

		_previousAnimClip = string.Empty;

		seed = null;

		_direction = 0;
		_height    = 0;
		_isJump    = false;
		_AvatarInfo.Clear();
		doneOnInit = false;
        doneSetSkeleton = false;
        _Intruded = false;
        doneFirstUpdate = false;
        _UserId    = 0;
		_PlayerId  = -1;

		_V3LastPos = Vector3.zero;

		_CurrentMainWeaponEquipId = string.Empty;
		_CurrentSubWeaponEquipId  = string.Empty;

		_MaxAttackDamage = _TotalAttackDamage = 0L;
		_MaxComboCnt = _CurrentComboCnt = 0;

		isMoveOverwritted = ignoreMovable = false;

		AllDisableAttackCollision();

        ClearOnMotionEndEvent();

        if (LocalPlayer == this)
			LocalPlayer = null;
	}
    
    /// <summary>
    /// Waits until the atlas changer has stopped loading, then sends the intrusion FSM event, shows
    /// the shadow, label and HP bar, unblocks movement and grants 2 seconds of invincibility. One
    /// second later _Intruded is set, the callback runs, and a buffered RPC passes the flag to
    /// current and later-joining clients.
    /// </summary>
    public void StartIntrusion(System.Action EndCallBack = null)
    {
        this.WaitThenCallbackRoutine(()=>!playerSkeletonAtlasChanger.isLoading, () =>
        {
            _fsm.SendEvent(-1500916275);
            // 影を表示するようにする
            seed._shadow.GetComponent<Renderer>().enabled = true;
            if(seed._PartsNameLabel) seed._PartsNameLabel.gameObject.SetActive(true);
            // HPBarを表示させるようにする
            SingletonMonoBehaviour<PanelBattleContoroller>.instance._PlayerHPBar.gameObject.SetActive(true);

            // Going through the dontMove property rather than its field also restores the touch
            // pointer and virtual pad.
            this.dontMove = false;

            if (!SingletonPhotonMonoBehaviour<BattleStage>.instance.isBattleStart)
            {
                SingletonPhotonMonoBehaviour<BattleStage>.instance.isBattleStart = true;
            }

            invincibleTime = 2.0f;
            this.WaitThenCallbackRoutine(1.0f, () =>
            {
                _Intruded = true;

                if(EndCallBack != null) EndCallBack();

                CallOnIntrusionFlagSync(true);
            });

            SingletonMonoBehaviour<BattleInput>.instance.ActiveButtons(true);
        });
    }

    /// <summary>
    /// The combo guide appears only when a sub weapon is equipped, the area id equals 10 and the
    /// quest linked to counter "npc004" has no record or zero clears. The battle timer's widget is
    /// faded out at once, and the guide panel waits for _Intruded.
    /// </summary>
    private void ShowComboGuide() {
        var enableGuide = UserDataManager._AreaId == 10;

        var townLockNpc = DatabaseHelper.GetQuestCounter("npc004");
        var townLockQuest = UserDataManager.t_user_quest.Where(uq => uq.quest_id == townLockNpc.quest_id).FirstOrDefault();
        var allowGuire = townLockQuest != null && townLockQuest.clears > 0;
        if (hasSubWeapon && enableGuide && !allowGuire) {
            var widget = SingletonPhotonMonoBehaviour<BattleStage>.instance._Timer.transform.parent.GetComponent<UIWidget>();
            widget.alpha = 0;

            this.WaitThenCallbackRoutine(() => _Intruded, () => {
                SingletonMonoBehaviour<PanelComboGuide>.instance.gameObject.SetActive(true);
            });
        }
    }

    #region 仮想関数のオーバーライド
    /// <summary>
    /// 仮想関数Updateの上書き(override必須)
    /// </summary>
	protected override void UpdateRun()
	{
		// Re-parents to the seed, hides certain remote players, then cancels a local attack chain
		// left hanging outside attack, change or dodge states.
		base.UpdateRun();
		
        // 1次対応：これなんのため..?
        if (seed && seed.transform != transform.parent)
		{
		    // Local position zero puts the character exactly on its seed.
		    transform.parent = seed.transform;
		    transform.localPosition = Vector3.zero;
		}

	    if (!_isMe) {
            // A remote object tagged "RemotePlayer" is deactivated in a battle map whose symbols
            // are disabled or in a town scenario, and the early return skips the rest of the
            // frame.
            if (SceneManager._isBattleMapScene && !BattleMapScene.IsEnableSymbol
                || SceneManager._isTownScene && SingletonPhotonMonoBehaviour<TownScene>.instance.ScenarioFlag)
            {

                if (gameObject.tag.Contains("RemotePlayer"))
                {
                    gameObject.SetActive(false);
                    return;
                }
            }
        }
        
		if (_fsm == null)
			return;
			
		// Example: in state "idle" with two chain entries the sequence is cancelled and the chain
		// UI faded; in "attack_2" the name contains "attack", so the chain is kept.
		if (_fsm.enabledState != null && SingletonMonoBehaviour<BattleInput>.hasInstance && isMe && !_fsm.enabledState.stateName.Contains("attack") && !_fsm.enabledState.stateName.Contains("change") && !_fsm.enabledState.stateName.Contains("dodge")) {
		    if (_CurrentWeaponChain != null && _CurrentWeaponChain.Count > 0) {
                CancelAttackSequence();
    	        SingletonMonoBehaviour<BattleInput>.instance.ChainFadeOut();
            }
		    else if (AttackSequenceCount > 0) {
    	        CancelAttackSequence();
    	    }
		}
	}

	/// <summary>
	/// Only the local player, or a call marked as coming from an RPC, may cancel; a call marked
	/// with isRpc does not broadcast, so cancellations received from others are not sent on again.
	/// </summary>
	public void CancelAttackSequence(bool isRpc = false)
	{
		if (!isMe && !isRpc)
			return;

		_CurrentWeaponChain.Clear();
		_CurrentChainInfo.Clear();

		_CurrentWeaponChainCount = 0;

		_FullAttackSequenceCount = 0;
		AttackSequenceCount = 0;

		// A pending finish attack is ended through PlayerEvents so its state does not outlive the
		// cleared chain.
		if (_isFinishAttack) {
			_isFinishAttack = false;
            _PlayerEvents.OnEndFinishAttack();
		}

		if (!isRpc && !PhotonNetwork.offlineMode) {
    		photonView.RPC("OnCancelAttackSequenceSync", PhotonTargets.Others);
        }
	}

	public int GetCurrentMaxAttack()
	{
	    // The weapon type follows whichever of main or sub is currently equipped.
	    EquipWeaponType equipWeaponType = _PlayerEvents._isMainEquiped ? _StateSwitcher._CurrentWeaponType : _StateSwitcher._CurrentSubWeaponType;
		return MEquip.GetEquipWeaponMaxAttack(equipWeaponType);
	}

	/// <summary>
	/// No step is allowed during a finish attack. A request for the weapon not equipped is allowed
	/// while AttackSequenceCount is below 2, so 1 gives true and 2 false; otherwise the chain count
	/// must stay below the weapon maximum, so with a maximum of 3, count 2 passes and 3 fails.
	/// </summary>
	public bool NextAttackSequence(bool isMain)
	{
	    if (_isFinishAttack) {
            return false;
        }

        if (_PlayerEvents._isMainEquiped != isMain)
        {
            return AttackSequenceCount < 2;
        }

	    EquipWeaponType equipWeaponType = _PlayerEvents._isMainEquiped ? _StateSwitcher._CurrentWeaponType : _StateSwitcher._CurrentSubWeaponType;
	    var maxAttack = MEquip.GetEquipWeaponMaxAttack(equipWeaponType);

        return _CurrentWeaponChainCount < maxAttack;
	}
	
    /// <summary>
    /// The motion-end event is forwarded only when this client drives the character: no view or
    /// network character, offline, own view, or a disabled network character. With more than one
    /// child machine in the current state list all of them receive it, otherwise only the current
    /// child machine.
    /// </summary>
    protected override void OnMotionEnd(string aAnimationName)
    {
        base.OnMotionEnd(aAnimationName);

        if (photonView == null || networkCharacter == null || PhotonNetwork.offlineMode || photonView.isMine || !networkCharacter.enabled)
        {
            if (_PlayerEvents._currentStateList != null && _PlayerEvents._currentStateList._childMachines.Count > 1)
            {
                foreach (BehaviourMachine.StateMachine aSM in _PlayerEvents._currentStateList._childMachines)
                    aSM.SendEvent(-144545761);
            }
            else
            {
                if (currentChildStateMachine != null)
                    currentChildStateMachine.SendEvent(-144545761);
            }
        }
    }
    
    /// <summary>
    /// Switches a remotely driven avatar between run and idle from the distance to the corrected
    /// position. Battle thresholds are 0.65 to start running and 0.35 to stop, and elsewhere 0.05
    /// and 0.04; for example a battle distance of 0.5 changes neither animation.
    /// </summary>
    public override void AdjustMotion(Vector3 correctPlayerPos)
    {
        float posDistance = Vector3.Distance(correctPlayerPos, transform.position);

        if (skeletonAnimation != null && !string.IsNullOrEmpty(skeletonAnimation.AnimationName))
        {
            if (skeletonAnimation.AnimationName.EndsWith("idle"))
            {
                if (posDistance > (SceneManager._isBattleScene ? 0.65f : 0.05f))
                {
                    string animName = "run";
                    AnimationState state = GetComponent<Animation>()[animName];
                    state.wrapMode = WrapMode.Loop;

                    skeletonAnimation.loop = true;
                    GetComponent<Animation>().Play(animName);
                    return;
                }
            }

            if (skeletonAnimation.AnimationName.EndsWith("run"))
            {
                if (posDistance < (SceneManager._isBattleScene ? 0.35f : 0.04f))
                {
                    string currentEquipId = _PlayerEvents._isMainEquiped ? _CurrentMainWeaponEquipId : _CurrentSubWeaponEquipId;
                    // Run is played under the plain name "run", while idle takes the current
                    // weapon's prefix from MEquip.
                    string animName = MEquip.GetEquipWeaponPrefix(currentEquipId) + "idle";
                    AnimationState state = GetComponent<Animation>()[animName];
                    state.wrapMode = WrapMode.Loop;

                    skeletonAnimation.loop = true;
                    GetComponent<Animation>().Play(animName);
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the HP bar in the low-frequency late update as well as on damage.
    /// </summary>
    protected override void LowLateUpdate()
	{
        UpdateHpBar();
    }

	/// <summary>
	/// In non-tutorial battles both hit boxes are resized and the wave box is placed; without a
	/// seed the position is clamped to the movable rect; a pending child-machine restart is
	/// scheduled last.
	/// </summary>
	protected override void LateUpdateRun()
	{
		base.LateUpdateRun();

	    if (SceneManager._isBattleScene && !SceneManager._isTutorialScene)
	    {
	        // hitBoxの付け直し
	        float hitBoxOffset = 1.0f;
	        // The waiter box takes the movable height; the wave box extends hitBoxOffset beyond it
	        // on each side, so a height of 10 gives 12.
	        _WaiterHitBox._Rect.height = movableRect.height;

	        _WaveHitBox._Rect.height = movableRect.height + hitBoxOffset * 2.0f;
	        SetHitBoxPos(_WaveHitBox, hitBoxOffset);

	        if (!SingletonPhotonMonoBehaviour<BattleStage>.hasInstance) {
                return;
            }

	        // The wave callback fires only when the next wave point lies inside the wave box, the
	        // stage's close, open and load flags are all set and _BattleStatus equals 1.
	        if (_WaveHitBox.AreaCheck(SingletonPhotonMonoBehaviour<BattleStage>.instance._wavePoint.transform.position))
	        {
	            if (!SingletonPhotonMonoBehaviour<BattleStage>.instance.moveCloseEndFlag)
	                return;

	            if (!SingletonPhotonMonoBehaviour<BattleStage>.instance.moveOpenEndFlag)
	                return;

	            if (!SingletonPhotonMonoBehaviour<BattleStage>.instance.isLoadedNextWavePoint)
	                return;

	            if (SingletonPhotonMonoBehaviour<BattleStage>.instance._BattleStatus == 1)
	            {
	                if (OnNextWave != null)
	                {
	                    OnNextWave();

	                    // OnNextWave is static and cleared after one call, so each assignment
	                    // fires once for whichever player reaches the point first.
	                    OnNextWave = null;
	                }
	            }
	        }
	    }

		if (seed == null)
		{
	        // Local z is set to the current local y before clamping; the clamping is skipped when
	        // movable limits are ignored or movement is overwritten.
	        transform.SetLocalPositionZ(transform.localPosition.y);
			if (!ignoreMovable && !isMoveOverwritted)
			{
                if (transform.position.x < movableRect.xMin)
                    transform.SetPositionX(movableRect.xMin);
                else if (transform.position.x > movableRect.xMax)
                    transform.SetPositionX(movableRect.xMax);

                if (transform.position.y < movableRect.yMin)
                    transform.SetPositionY(movableRect.yMin);
                else if (transform.position.y > movableRect.yMax)
                    transform.SetPositionY(movableRect.yMax);
			}
		}

        doneFirstUpdate = false;

	    // Toggling the child machine's object off and on one frame later makes Unity run its
	    // disable and enable handlers again.
	    if (needsResetCurrentChildMachineAfter1Frame)
	    {
	        needsResetCurrentChildMachineAfter1Frame = false;

	        this.WaitThenCallbackRoutine(1, () =>
	                {
	                    var machineGameObject = _PlayerEvents.currentChildMachine.gameObject;
	                    machineGameObject.SetActive(false);
	                    machineGameObject.SetActive(true);
	                });
	    }
	}

    /// <summary>
    /// A copy of the background's movable rect, narrowed by 2 on each side in battle; for example
    /// xMin 0 and xMax 20 become 2 and 18.
    /// </summary>
    public Rect movableRect { get 
        { 
            var movableRect = new Rect(BackgroundInfo._CurMovableRect);
            if (SceneManager._isBattleScene)
            {
                movableRect.xMax -= 2;
                movableRect.xMin += 2;
            }

            return movableRect;
        }
    }
    #endregion

    /// <summary>
    /// Computes the box's edges around actualTransform; when an edge crosses the movable rect, the
    /// box's x or y is set to the overshoot, with the offset added vertically. Example: x 17, width
    /// 4 and xMax 18 give right 19, so _Rect.x becomes -1. Axes that do not cross keep their
    /// previous value.
    /// </summary>
    void SetHitBoxPos(HitBox hitbox, float offset = 0)
    {
        float right = actualTransform.position.x + hitbox._Rect.width / 2f;
        float left = actualTransform.position.x - hitbox._Rect.width / 2f;
        float top = actualTransform.position.y + hitbox._Rect.height / 2f;
        float bottom = actualTransform.position.y - hitbox._Rect.height / 2f;

        if (right > movableRect.xMax)
            hitbox._Rect.x = movableRect.xMax - right;
        if (left < movableRect.xMin)
            hitbox._Rect.x = movableRect.xMin - left;
        if (top > movableRect.yMax)
            hitbox._Rect.y = movableRect.yMax + offset - top;
        if (bottom < movableRect.yMin)
            hitbox._Rect.y = movableRect.yMin - offset - bottom;
    }

	/// <summary>
	/// Without a BattleStatusRoot the id is set to 0 and nothing else happens; otherwise the enemy
	/// manager recomputes its max attacker, the id is assigned and the static player count goes up.
	/// </summary>
	private void ManagePlayer()
	{
	    var _Cnt = 0;

		//プレイヤーのidを振る
	    if (!SingletonMonoBehaviour<BattleStatusRoot>.hasInstance)
	    {
	        _PlayerId = 0;
	        return;
	    }

		if (SingletonMonoBehaviour<EnemyManager>.hasInstance)
			SingletonMonoBehaviour<EnemyManager>.instance.ChangeMaxAttacker();

        _PlayerId = _Cnt;

        gPlayerCnt++;
	}
	    
    /// <summary>
    /// Stored by SetLv from the "lv" init key and returned unchanged by GetLevel.
    /// </summary>
    private int lv;
    public void SetLv(int lv)
    {
    	this.lv = lv;
    }
    
    public int GetLevel()
    {
        return this.lv;
    }

    public void ShowChatText(string text, Color color,bool isplayer = false)
    {
        // Only Environment.NewLine sequences are removed before the label shows the text.
        text = text.Replace(System.Environment.NewLine, string.Empty);
        _ChatLabel.ShowText(text, color,isplayer);
    }

    /// <summary>
    /// SetSkeleton writes this flag directly for remote battle players before it applies the flag
    /// to the skeleton renderer.
    /// </summary>
    [ReadOnlyAttribute]
    [SerializeField]
    private bool _SkeletonRenderEnable = false;

    /// <summary>
    /// 表示。
    /// set -> trueで表示、falseで非表示
    /// </summary>
    protected override void SetHurtBoxActive(bool active)
    {
        // Activating or deactivating the body group object turns the hurt boxes on or off.
        _MainBodyGroup.gameObject.SetActive(active);
    }

    /// <summary>
    /// 描画ON・OFFの切り替えをキャラ毎に行う (動作は有効のまま)。
    /// </summary>
	public bool SkeletonRenderEnable
	{
		get
		{
			return _SkeletonRenderEnable;
		}
		// Without a skeleton only the flag is stored, and SetSkeleton applies it when a skeleton
		// arrives.
		set
		{
			if (_skeleton != null)
			{
				_skeleton.GetComponent<Renderer>().enabled = value;
			}

			_SkeletonRenderEnable = value;
		}
	}

    /// <summary>
    /// Damage is rejected until serialization has started when online and until the player is
    /// initialized and has intruded. Positive damage returns true once past the counter check,
    /// including on a player already dead, for whom nothing else happens. Zero or negative damage
    /// only shows a miss or a label and returns false.
    /// </summary>
    public override bool OnDamage(int damage, Vector3 pos, BattleDamageType type, BattleHitType hittype)
    {
        if (!PhotonNetwork.offlineMode && !networkCharacter.serializeViewStarted)
        {
            return false;
        }

        if (!_Intruded || !doneOnInit) {
            return false;
        }
        
        if (damage > 0)
        {
            if (!_isDead)
            {
                _shaker.DoShake (0.12f, 0.08f, 0.01f);

                // パリィ中は、攻撃を受け付けない。(MISSの演出を出すため、ここの判定を入れる)
                if (_PlayerEvents._isCounter == true)
                    return false;

                _DamageReceivedCnt++;

                if (_isMe) {
                    // Only the local instance loses HP; remote instances keep the NaN from
                    // InitBattleParam, and a NaN compared with 0 is false, so the death branch
                    // below does not run for them.
                    _BattleParam.hp -= damage;

                    UpdateHpBar();
                    // With hp_max 1000, hp 150 starts the pinch effect; 250, or any value of 0 or
                    // less, stops it.
                    if (0.0f < _BattleParam.hp && _BattleParam.hp < _BattleParam.hp_max * 0.2f)
                    {
                        CameraFx.instance.StartFx_HpPinch();
                    }
                    else
                    {
                        CameraFx.instance.StopFx_HpPinch();
                    }
                }

                if (_BattleParam.hp <= 0.0f)
                {
                    // HP is clamped at zero before death is recorded, and the skill manager and
                    // other clients are told of it.
                    _BattleParam.hp = 0.0f;

                    _isDead = true;
                    
					SingletonMonoBehaviour<SkillManager>.instance.OnDead(this);

                    CallOnDeadFlagSync(_isDead);
                }

                // damage_labelの表示
                Vector3 showPos = transform.position + new Vector3(0, 3.0f, 0);
                // The label sits 3 units above the player, and the critical or miss effect is
                // placed one unit above the label's local position.
                var obj = ShowDamageLabel(damage, showPos, type, hittype);

                // hit_effectの表示
                ShowHitEffect(pos, type);
    
                ShowCriticalMissFx(obj.transform.localPosition + Vector3.up, hittype);
            
                // A dead player is blown away and loses the skill manager's floating effects; a
                // living local player counts the hit for quests unless it is bad-status damage.
                if (_isDead)
                {
                    ToDmgBlown(DmgBlownType.normal);

                    // フローティングテキストを消す
                    SingletonMonoBehaviour<SkillManager>.instance.CancelEffectWithPlayer(this);
                }
                else if (isMe){
                    //状態異常だけの効果だとクエストは消化しない
                    if(type != BattleDamageType.bad_status){
                        FreeQuestManager.instance.CountUpOnDamage();
                    }
                }
            }

            return true;
        }
        else
        {
            // A miss shows only its effect; other non-positive hits show a label and a stronger
            // shake than a real hit.
            Vector3 showPos = transform.position + new Vector3(0, 3.0f, 0);
            if (hittype == BattleHitType.miss) {
                ShowCriticalMissFx(showPos, hittype);
            }
            else {
                ShowDamageLabel(damage, showPos, type, hittype);
                _shaker.DoShake(0.16f, 0.2f, 0.03f);
            }

            return false;
        }
    }
    
    /// <summary>
    /// Knockback, stagger and down are applied only on the owning client.
    /// </summary>
    public override void AddReaction(short knockBackAmount, short knockBackTime, int stagger, int down, bool isReaction, bool rapidStun, DmgBlownType type, int randomNumber)
    {
        // 他のプレイヤーの影響を受けないように
        if (_isMe)
            base.AddReaction(knockBackAmount, knockBackTime, stagger, down, isReaction, rapidStun, type, randomNumber);
    }

    /// <summary>
    /// Nothing is shown when a battle stage exists with hit effects turned off, or for bad-status
    /// damage. The listed damage types queue a hit sound, and the pooled effect gets a random spin,
    /// a jitter within 0.05 units and a z 0.01 below the player's.
    /// </summary>
    void ShowHitEffect(Vector3 showPos, BattleDamageType type)
    {
        if (SingletonPhotonMonoBehaviour<BattleStage>.hasInstance && !BattleStage._hitFxActive) {
            return;
        }

        if (type == BattleDamageType.bad_status) {
            return;
        }

        switch (type) {
        case BattleDamageType.slashed :
        case BattleDamageType.beated :
        case BattleDamageType.magic :
        case BattleDamageType.fire :
        case BattleDamageType.ice :
        case BattleDamageType.volt :
        case BattleDamageType.light :
        case BattleDamageType.dark :
            SingletonMonoBehaviour<SoundManager>.instance.StackSE(3, 25);
            break;
        }

        var effect = GetHitEffectObjFromPool(type);

        effect.transform.Rotate(0, 0, UnityEngine.Random.Range(0.0f, 360.0f));
        effect.transform.position = showPos + UnityEngine.Random.insideUnitSphere * 0.05f;
        effect.transform.SetPositionZ(transform.position.z - 0.01f);
    }

    /// <summary>
    /// A critical hit puts the label 5 units lower in z and passes 1.6 rather than 1.1; the pooled
    /// object is returned so the caller can place further effects around it.
    /// </summary>
    GameObject ShowDamageLabel(int damage, Vector3 showPos, BattleDamageType type, BattleHitType hittype)
    {
        var obj = GameObjectPool.GetPool("damage_label").GetInstance();

        DamageLabel damageLabel = obj.GetComponent<DamageLabel>();

        if (hittype == BattleHitType.critical)
		{
			obj.transform.position = showPos + new Vector3(0.0f, 0.0f, -5.0f);
	        damageLabel.PlayerDamage(damage, 1.6f);
        }
		else
		{
			obj.transform.position = showPos;
	        damageLabel.PlayerDamage(damage, 1.1f);
        }

        return obj;
    }

	/// <summary>
	/// The instance event is raised first, then the static one that fires for any player.
	/// </summary>
	public void OnDeath() {
	    if (Death != null) {
            Death(this);
        }

        if (gOnDeath != null) {
            gOnDeath(this);
        }
    }

    /// <summary>
    /// The current active skill effect is put back to its stay state only when the base reports the
    /// blow actually happened.
    /// </summary>
    public override bool ToDmgBlown(DmgBlownType type)
    {
        bool isBlown = base.ToDmgBlown(type);

        if (isBlown)
        {
            _SkillSwitcher._CurrentActiveSkillFx.ToStay();
        }

        return isBlown;
    }

    public void ToFreezed()
    {
        _SkillSwitcher._CurrentActiveSkillFx.ToStay();
    }

    public static Action OnNextWave;
    // FSM event that hands the player to a tutorial script.
    public const string S_TUTORIAL = "S_TUTORIAL";

	/// <summary>
	/// Recovering above 20 percent of max HP ends the pinch effect for the local player; for
	/// example with hp_max 1000 a result of 201 stops it. The skill manager is notified on every
	/// recovery.
	/// </summary>
	public override void HpRecoveryInternal(int recovery,Vector3 pos = default(Vector3))
	{
		base.HpRecoveryInternal(recovery,pos);
		
		if (_isMe && _BattleParam.hp > _BattleParam.hp_max * 0.2f)
		{
			CameraFx.instance.StopFx_HpPinch();
		}
		
		SingletonMonoBehaviour<SkillManager>.instance.OnRecover(this);
	}

    /// <summary>
    /// Uses the pooled damage label in green, 3 units above the given point.
    /// </summary>
    protected override void ShowRecoveryLabel(int recovery, Vector3 showPos)
    {
        var obj = GameObjectPool.GetPool("damage_label").GetInstance();
        showPos.y += 3.0f;
        obj.transform.position = showPos;
        var damageLabel = obj.GetComponent<DamageLabel>();
        damageLabel.PlayerDamage(recovery, Color.green);
    }


    public bool HasCurrentActiveSkillFx
    {
        get { return _SkillSwitcher._CurrentActiveSkillFx != null; }
    }

    /// <summary>
    /// The master client sends the ratio to the other clients, and the local player's meter is
    /// charged directly; on the master these happen together for its own player.
    /// </summary>
    public void RecoverSkillGauge(float ratio) {
        if (PhotonNetwork.isMasterClient)
        {
            CallOnSkillGaugeSync(ratio);
        }

        if (LocalPlayer == this) {
            SingletonMonoBehaviour<SkillMeter>.instance.Charge(ratio);
        }
    }

    public void CallOnSkillGaugeSync(float ratio)
    {
        photonView.RPC("OnSkillGaugeSync", PhotonTargets.Others, new object[]{ratio});
    }

    /// <summary>
    /// Turning sync on enables network movement and clamping to the movable rect; turning it off
    /// disables both. Either way a visible arrow is hidden.
    /// </summary>
    public void ChangeAreaSync(bool isSync)
    {
        if (isSync)
        {
            if (networkCharacter != null)
            {
                networkCharacter.enabled = true;
                networkCharacter.noSynchro = false;
            }
            ignoreMovable = false;
            if (_Arrow != null && _Arrow.activeSelf) {
                _Arrow.SetActive(false);
            }
        }
        else
        {
            if (networkCharacter != null)
            {
                networkCharacter.enabled = false;
                networkCharacter.noSynchro = true;
            }
            ignoreMovable = true;
            if (_Arrow != null) {
                _Arrow.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Each Call* wrapper sends its arguments to the other clients; the chain, sequence and
    /// intrusion ones send only from the local player.
    /// </summary>
    public void CallOnSkillApplySync(int skill_id, string slot_no, int target_view_id)
    {
        photonView.RPC("OnSkillApplySync", PhotonTargets.Others, new object[]{skill_id, slot_no, target_view_id});
    }

    public void CallOnSkillDetailApplySync(int skill_id, bool is_main, string slot_no, int target_view_id)
    {
        photonView.RPC("OnSkillDetailApplySync", PhotonTargets.Others, new object[]{skill_id, is_main, slot_no, target_view_id});
    }

    public void CallOnWeaponChainSync(ChainInfo info)
    {
        if (isMe)
        {
            photonView.RPC("OnWeaponChainSync", PhotonTargets.Others, new object[]{info.ToStringData()});
        }
    }

    public void CallOnAttackSequenceUpSync()
    {
        if (isMe)
        {
            photonView.RPC("OnAttackSequenceUpSync", PhotonTargets.Others);
        }
    }

    void CallOnIntrusionFlagSync(bool flag)
    {
        if (isMe)
        {
            photonView.RPC("OnIntrusionFlagSync", PhotonTargets.OthersBuffered, flag);
        }
    }

    /// <summary>
    /// Null until OnInit or RequestChangeGender sets it; SetSkeleton and PlayVoice read its value
    /// directly.
    /// </summary>
    public bool? isMan { get; protected set; }

	/// <summary>
	/// A first request, or one that changes gender, swaps in a skeleton of that gender from the
	/// pool; the callback then runs in either case, even while the new skeleton may still be
	/// loading.
	/// </summary>
	public void RequestChangeGender(bool aMan, Action aOnChangeGender = null)
	{
		if (isMan == null || isMan.Value != aMan)
		{
			isMan = aMan;

			HideSkeleton();
			ShowSkeleton();

			_AvatarInfo._IsMan = aMan;

			if (aOnChangeGender != null)
				aOnChangeGender();
		}
		else
		{
			if (aOnChangeGender != null)
				aOnChangeGender();
		}
	}

    public void UpdateAvatar(Action onUpdateAvatarFinished = null)
    {
        // SetSkeleton calls this after _AvatarInfo._IsMan has been set to match isMan, so the
        // gender check takes the no-change branch and goes straight to the atlas change.
        RequestChangeGender(_AvatarInfo._IsMan, () =>
        {
            playerSkeletonAtlasChanger.ChangeAtlas(_AvatarInfo, onUpdateAvatarFinished);
        });
    }

    protected void UpdateHpBar() {
		// The bar shows the HP ratio; for example 300 out of 1200 gives 0.25.
		Action<float, float> updateBar = (float x_hp, float x_maxhp) => 
			_PlayerHPBar._UIProgressBar.value = x_hp / x_maxhp;

		base.UpdateHpBar(_PlayerHPBar, updateBar);
    }

    /// <summary>
    /// "D0" adds no zero padding. Example: sword, not end, 2 and 1 gives "s_atk_2_1"; hammer with
    /// end and 3 gives "h_atk_3_end"; any other weapon type gives an empty string.
    /// </summary>
    public static string GetWeaponAnimationName(EquipWeaponType aWeaponType, bool isEnd, int value1, int value2 = 0)
    {
        switch (aWeaponType)
        {
            case EquipWeaponType.sword : return "s_atk_" + value1.ToString("D0") + "_" + value2.ToString("D0") + (isEnd ? "_end" : string.Empty);
            case EquipWeaponType.hammer: return "h_atk_" + value1.ToString("D0")                               + (isEnd ? "_end" : string.Empty);
        }

        return string.Empty;
    }

    public override void InitBattleParam()
    {
        // The owning client, or the tutorial, takes stats from user data at full HP and applies
        // the multiplier and then the addend; other clients hold neutral stats with HP and max HP
        // set to NaN.
        if (photonView.isMine || SceneManager._isTutorialScene)
        {
            _BattleParamBase = UserDataManager.instance._BattleParamBase;
            _BattleParamBase.hp = _BattleParamBase.hp_max;
            _BattleParam = _BattleParamBase * _BattleParamMul;
            _BattleParam += _BattleParamAdd;
        }
        else
        {
            _BattleParamBase = BattleParam.one;
            _BattleParam     = BattleParam.one;
            _BattleParam.hp = _BattleParam.hp_max = float.NaN;
        }
    }

    /// <summary>
    /// Stats are recomputed from base, multiplier and addend while the current HP is carried over,
    /// so changing stats does not heal.
    /// </summary>
    public override void UpdateBattleParam()
    {
        base.UpdateBattleParam();

        _BattleParamBase.hp = _BattleParamBase.hp_max;
        var oldhp = _BattleParam.hp;
        _BattleParam = _BattleParamBase * _BattleParamMul;
        _BattleParam += _BattleParamAdd;
        _BattleParam.hp = oldhp;
    }

    /// <summary>
    /// Only the local player recomputes stats, with user data switched to the main or sub weapon
    /// first.
    /// </summary>
    public void UpdateBattleParamWithWeaponSwitch(bool isMain)
    {
        if (isMe)
        {
            UserDataManager.instance.UpdateBattleParam(isMain);
            _BattleParamBase = UserDataManager.instance._BattleParamBase;
            UpdateBattleParam();
        }
    }

    protected override void OnDisableRun()
    {
        StopBadStatusAll();
    }

    /// <summary>
    /// Requests a skeleton only when none is attached; HideSkeleton followed by this swaps
    /// skeletons.
    /// </summary>
    void ShowSkeleton()
    {
        if (!_skeleton)
        {
            SetSkeleton();
        }
    }

    /// <summary>
    /// Any pending atlas load is cancelled and the skeleton goes back to the pool with the FSM
    /// switched off; the references are cleared even when there was no skeleton.
    /// </summary>
    void HideSkeleton()
    {
        if (_skeleton)
        {
            playerSkeletonAtlasChanger.Cancel();
            playerSkeletonAtlasChanger.Reset();

            // 別のスケルトン入れる用に元スケルトンは残しとく
            PlayerSkeletonPool.DisposeSkeleton(_skeleton.gameObject);

            _fsm.enabled = false;
        }

        _skeleton = null;
        playerSkeletonAtlasChanger = null;
    }

    /// <summary>
    /// A skeleton of the wrong gender is dropped first. The pool's skeleton is wired to bones, link
    /// transforms, the shaker, the HP bar and renderers, kept transparent until its atlas is
    /// applied, then faded in, and readiness is marked.
    /// </summary>
    void SetSkeleton()
    {
        if (_skeleton && playerSkeletonAtlasChanger)
        {
            if (playerSkeletonAtlasChanger.IsMan != isMan)
            {
                HideSkeleton();
            }
        }

        if (!_skeleton)
        {
            GameObject newChild;

            newChild = SingletonExecInEditNoLateUpdate<PlayerSkeletonPool>.instance.GetSkeleton(_shakerObj, this, isMan.Value);
            
            // Without a pooled skeleton the step still counts as done, so IsReady is not blocked.
            if (!newChild)
            {
                doneSetSkeleton = true;
                if (doneOnInit) SetFinalInitilizedFlags();
                return;
            }
            _skeleton = newChild.transform;

            if(_isMe)
            {
                if (SceneManager._isBattleScene)
                {
                    // バトル中は影非表示
                    seed._shadow.GetComponent<Renderer>().enabled = false;
                }
                else
                {
                    seed._shadow.GetComponent<Renderer>().enabled = true;
                }
            }
            else
            {
                if(SceneManager._isBattleScene)
                {
                    if(!_Intruded)
                    {
                        // 初参加の方向けのモーションがないので隠しておく
                        _SkeletonRenderEnable = false;
                        seed._shadow.GetComponent<Renderer>().enabled = false;
                    } else
                    {
                        _SkeletonRenderEnable = true;
                        seed._shadow.GetComponent<Renderer>().enabled = true;
                    }

                }
            }

            // For the local player in battle the stored flag is left as it was, false by default,
            // and applied as is.
            _skeleton.GetComponent<Renderer>().enabled = _SkeletonRenderEnable;
            playerSkeletonAtlasChanger = _skeleton.GetComponent<PlayerSkeletonAtlasChanger>();
            playerSkeletonAtlasChanger.isStateSubWeapon = !_PlayerEvents._isMainEquiped;

            FindBoneComponent2List();

            skeletonAnimation = _skeleton.GetComponent<SkeletonAnimation>();
            skeletonRenderer = _skeleton.GetComponent<SkeletonRenderer>();

            var bonePositionInfo = _skeleton.GetComponent<BonePositionInfo>();

            _fsm.enabled = true;

            _r_hand_tip = bonePositionInfo.r_hand_tip;
            _r_hand_elbow = bonePositionInfo.r_hand_elbow;

            _l_hand_tip = bonePositionInfo.l_hand_tip;
            _l_hand_elbow = bonePositionInfo.l_hand_elbow;

            _weaponTop = bonePositionInfo.r_weapon_top;
            _weaponHand = bonePositionInfo.r_weapon;

            _LinkTransformSword._TraTarget = _weaponTop;
            _LinkTransformLance._TraTarget = _weaponTop;


            // Every LinkTransform found on active children, after the two weapon links above, is
            // then pointed at this transform.
            var _LinkTransforms = GetComponentsInChildren<LinkTransform>();
            foreach (var l in _LinkTransforms)
                l._TraTarget = transform;

            _shaker = GetComponent<Shaker>();

            // Bodyの代わりによく動かしてるShakerObjがついてるオブジェクトのtransformで揺らす
            _shaker.target = _shakerObj.transform;
            
            if(SceneManager._isBattleScene)
            {
                if(isMe)
                {
                    _PlayerHPBar = SingletonMonoBehaviour<PanelBattleContoroller>.instance._PlayerHPBar;
                }
            }

            slotAlphaController = _skeleton.GetComponent<SlotColorController>();
            _AttachToTriangle = _skeleton.GetComponent<AttachToTriangle>();

            skeletonAnimation.enabled = true;
            slotAlphaController.enabled = true;
            _skeleton.GetComponent<CoinSuction>().enabled = SceneManager._isBattleScene && !SceneManager._isTutorialScene
                                                            && SingletonPhotonMonoBehaviour<BattleStage>.hasInstance;

            // Outside battle the skeleton stays hidden until the avatar callback has applied the
            // atlas, then it is shown.
            if (!SceneManager._isBattleScene)
            {
                SkeletonRenderEnable = false;
            }

            slotAlphaController.SetAlphaAll(0.0f);

            UpdateAvatar(() =>
            {
                if (!SceneManager._isBattleScene)
                {
                    SkeletonRenderEnable = true;
                }
                // Alpha starts at zero and fades to white over 0.3 seconds in both scene types.
                slotAlphaController.SetAlphaAll(0.0f);
                slotAlphaController.SetFadeAll(Color.white, 0.3f);

                // Outside battle track 0 is rewound and applied with a zero step, so the first
                // visible pose is the animation's start.
                if (!SceneManager._isBattleScene && skeletonAnimation.state != null)
                {
                    Spine.TrackEntry trackEntry = skeletonAnimation.state.GetCurrent(0);
                    if (trackEntry != null)
                    {
                        trackEntry.Time = 0f;
                        skeletonAnimation.Update(0f);
                    }
                }

                doneSetSkeleton = true;
                if (doneOnInit) SetFinalInitilizedFlags();
            });
        }
        else
        {
            doneSetSkeleton = true;
            if (doneOnInit) SetFinalInitilizedFlags();
        }
    }

    /// <summary>
    /// Null lists and null entries are skipped; every other attack object is deactivated.
    /// </summary>
    public void AllDisableAttackCollision()
    {
        if (_PlayerAtkList != null)
        {
            foreach (PlayerAtk _PlayerAtk in _PlayerAtkList)
            {
                if (_PlayerAtk != null)
                    _PlayerAtk.gameObject.SetActive(false);
            }
        }
    }

    protected override void BeforeOnDestroyRun()
    {

    }

	/// <summary>
	/// The pointer arrow is handed back to its manager when the object is destroyed.
	/// </summary>
	protected override void OnDestroyRun()
	{
		if (_Arrow != null) {
			SingletonExecInEdit<PointerArrowManager>.instance.ReturnArrowObj();
			_Arrow = null;
		}
    }

	/// <summary>
	/// Unregisters the player, clears its event handlers, static gOnDeath included, releases pooled
	/// helpers, drops skills and the skeleton, nulls references, destroys "(Clone)" children and
	/// only then returns the object to the player pool.
	/// </summary>
	public void CleanUpRefs()
	{		
		if (BattleCharacterList.players != null)
			BattleCharacterList.players.Remove(this);

		if (SceneManager._isBattleScene)
		{
			if (SingletonMonoBehaviour<PanelBattleContoroller>.hasInstance)
            	SingletonMonoBehaviour<PanelBattleContoroller>.instance.UnregisterPlayer(this);

            if (!SceneManager._isTutorialScene && BattleResultRanking.instance)
                BattleResultRanking.instance.UnregisterPlayer(this);

            if (SingletonMonoBehaviour<EnemyManager>.hasInstance)
                SingletonMonoBehaviour<EnemyManager>.instance.ChangeMaxAttacker();
        }

		Death = null;
		gOnDeath = null;
        EventMessage = null;
        OnOwnDamageEvents = null;
        OnEnemyDamageEvents = null;

		if (playerEffectManager) {
		    GameObjectPool.GetPool("EffectManager").ReleaseInstance(playerEffectManager.gameObject, true, true);
		    playerEffectManager = null;
		}

		if (_StateSwitcher) {
		    _StateSwitcher.ResetStateList();
		    // The default switcher belongs to this object, so only a switcher taken from the pool
		    // is released.
		    if (_StateSwitcher != _DefaultStateSwitcher) {
		    	GameObjectPool.GetPool("PlayerStateSwitcher").ReleaseInstance(_StateSwitcher.gameObject, true, true);
		    }
		    _StateSwitcher = null;
		}

		if (_PlayerEvents != null)
		    _PlayerEvents._isMainEquiped = true;

		if (LocalPlayer == this)
			LocalPlayer = null;

		if (_ChatLabel != null)
			_ChatLabel.PaugeLabel();

		doneOnInit = doneSetSkeleton = false;

		tag = _defaultTagName;

		isMe = false;
		_DontMove = false;
		_IsInCamera = false;

		_previousAnimClip = string.Empty;

		LimitAttackSequenceCount = 0;

		// _SkillSwitcher is used without a null check, so it must be assigned before cleanup.
		_SkillSwitcher.DropAllSkills();

		if (SingletonMonoBehaviour<SkillManager>.hasInstance)
    		SingletonMonoBehaviour<SkillManager>.instance.UnregisterSkillFx(this);

		if (_SkillFxDic != null)
			_SkillFxDic.Clear();
		else
			Debug.LogError("_SkillFxDic is Null on " + _playerName);

		HideSkeleton();

		_PlayerHPBar      = null;
		_AttachToTriangle = null;

		slotAlphaController    = null;
		_BoneFollower2List     = null;
		playerEffectManager    = null;
		_currentMainWeaponMEquip = null;
		_currentSubWeaponMEquip  = null;
		_TargeterEnemies.Clear();

        if (_GridSystem != null)
        {
            _GridSystem.stayedGrids.Clear();
        }

		_CurrentChatLink = null;

		if (_Arrow != null) {
			if (SingletonExecInEdit<PointerArrowManager>.hasInstance)
			SingletonExecInEdit<PointerArrowManager>.instance.ReturnArrowObj();
			_Arrow = null;
		}

        RemoveCloneNamedObj();

		if (SingletonMonoBehaviour<PlayerObjectPool>.hasInstance)
			SingletonMonoBehaviour<PlayerObjectPool>.instance.ReturnInPool(gameObject);
	}

    /// <summary>
    /// Direct children whose names contain "(Clone)", the suffix Unity gives instantiated copies,
    /// are collected and then destroyed.
    /// </summary>
    void RemoveCloneNamedObj()
    {
        var cloneObjs = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            var child = transform.GetChild(i).gameObject;
            if (child.name.Contains("(Clone)"))
            {
                cloneObjs.Add(child);
            }
        }

        if (cloneObjs.Count > 0)
        {
            foreach (var obj in cloneObjs.ToArray())
            {
                Destroy(obj);
            }
        }
    }
	
	public void ShowWeapon() {
        // Only the "weapon" slot's alpha changes: 1 shows the weapon and 0 hides it.
        slotAlphaController.SetAlpha("weapon", 1.0f);
	}
	
	public void HideWeapon() {
        slotAlphaController.SetAlpha("weapon", 0.0f);
	}

    /// <summary>
    /// Play and Set share one parser and differ only in which effect-manager call it makes.
    /// </summary>
    public void PlayEffect(string name_x_y_lotate)
    {
        ParseEffect(false, name_x_y_lotate);
    }
    public void SetEffect(string name_x_y_lotate)
    {
        ParseEffect(true, name_x_y_lotate);
    }
    /// <summary>
    /// Both methods do nothing while no effect manager is attached.
    /// </summary>
    public void UnsetEffect(string name)
    {
        if (playerEffectManager != null)
        {
            playerEffectManager.UnsetEffect(name);
        }
    }

    public void StopEffect(string name)
    {
        if (playerEffectManager != null)
        {
            playerEffectManager.StopEffectImmediate(name);
        }
    }

    /// <summary>
    /// Each effect's set count is reset to zero; the effects themselves are neither stopped nor
    /// removed.
    /// </summary>
    public void AllUnsetEffect()
    {
        if (playerEffectManager != null)
        {
            foreach (var effect in playerEffectManager.effects)
            {
                effect.Value._nowSetCount = 0;
            }
        }
    }

    public void ParseEffect(bool isSettingEffect, string name_x_y_lotate)
    {
        // Comma fields: name, x, y, direction, loop, fps, set count, render queue sort, z. Example
        // "fx,0.5,1.2,1,true" gives position (0.5,1.2,0), direction 1, looping, fps -1 and zeros
        // for the rest; a name alone does nothing.
        string[] splitAnimData = name_x_y_lotate.Split(',');
        /*
         *around: string          : name
         *1     : float,float; default 0,0
         *2     : int     ; default 0 : この数値が0なら左向き、1なら右向き
         *3     : true/false ; default false
         *4     : float : 再生fps : -1のときはアニメーション再生速度と同期再生
         */
        if (splitAnimData.Length > 1)
        {
            // Defaults apply to every trailing field left out; x and y are read only when both are
            // present.
            string effectName     = splitAnimData[0];
            Vector3 effectPos     = Vector3.zero;
            int direction         = 0;
            bool isLoop           = false;
            float effect_fps      = -1;
            int set_count         = 0;
            int render_queue_sort = 0;

            if (splitAnimData.Length >= 3)
            {
                // Invariant culture makes "0.5" parse the same under any system locale; a
                // malformed number throws.
                effectPos.x = float.Parse(splitAnimData[1], System.Globalization.CultureInfo.InvariantCulture);
                effectPos.y = float.Parse(splitAnimData[2], System.Globalization.CultureInfo.InvariantCulture);

                if (splitAnimData.Length >= 9)
                {
                    effectPos.z = float.Parse(splitAnimData[8], System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            
            if (splitAnimData.Length >= 4)
            {
                direction = int.Parse(splitAnimData[3]);
            }
            
            if (splitAnimData.Length >= 5)
            {
                isLoop = bool.Parse(splitAnimData[4]);
            }
            
            if (splitAnimData.Length >= 6)
            {
                effect_fps = float.Parse(splitAnimData[5], System.Globalization.CultureInfo.InvariantCulture);
            }

            if (splitAnimData.Length >= 7)
            {
                set_count = int.Parse(splitAnimData[6]);
            }

            if (splitAnimData.Length >= 8)
            {
                render_queue_sort = int.Parse(splitAnimData[7]);
            }
            
            if (playerEffectManager != null)
            {
                StageEffect efk = null;
                if (isSettingEffect)
                {
                    efk = playerEffectManager.SetEffect(_direction < 0,
                        effectName, effectPos, direction, isLoop, effect_fps, set_count, render_queue_sort);
                }
                else
                {
                    efk = playerEffectManager.PlayEffect(_direction < 0,
                        effectName, effectPos, direction, isLoop, effect_fps, set_count, render_queue_sort);
                }

                if (efk != null)
                {
                    // 範囲攻撃エフェクト
                    if (render_queue_sort == 3)
                    {
                        // Example: a range hit group scaled (3,1,2) gives a default scale of
                        // (2,0,1).
                        efk._SclDef = new Vector3(
                            _PlayerEvents._hRangeHitGroup.transform.localScale.x - 1,
                            0.0f,
                            _PlayerEvents._hRangeHitGroup.transform.localScale.z - 1
                        );
                    }
                }
            }
        }
    }
    /// <summary>
    /// Damage and blow-away reactions pick a random voice, the death set when the blow kills.
    /// </summary>
    protected override void ToDmgSPlaySound()
    {
        PlayRandomVoice(RandomVoiceInfo.RANDOM_KEYS.PC_DMG);
    }
    protected override void ToDmgBlownPlaySound()
    {
        if (_isDead)
        {
            PlayRandomVoice(RandomVoiceInfo.RANDOM_KEYS.PC_DEATH);
        }
        else
        {
            PlayRandomVoice(RandomVoiceInfo.RANDOM_KEYS.PC_DMG);
        }
    }

    public void PlayVoice(int id)
    {
		if (!string.IsNullOrEmpty(_Voice))
		{
            // The voice type combines gender with the numeric voice id, and the id picks the clip
            // within it.
            SingletonMonoBehaviour<SoundManager>.instance.PlayVoice(SoundManager.GenderVoiceTypeId((bool)isMan, _Voice.ToInt()), id);
		}
    }

    /// <summary>
    /// The sword plays the first sound while a sequence is running and the chain count is below 3,
    /// otherwise the second; the hammer plays the first only when AttackSequenceCount is exactly 1.
    /// Other weapon types play nothing.
    /// </summary>
    public void PlaySEOnAtkHit()
    {
        EquipWeaponType weaponType;
        string equipId;
        if (_PlayerEvents._isMainEquiped)
        {
            equipId = _CurrentMainWeaponEquipId;
        }
        else
        {
            equipId = _CurrentSubWeaponEquipId;
        }
        weaponType = MEquip.GetEquipWeaponType(equipId);
        switch (weaponType)
        {
            case EquipWeaponType.sword:
                if (AttackSequenceCount > 0 && _CurrentWeaponChainCount < 3)
                {
                    SingletonMonoBehaviour<SoundManager>.instance.StackSE(3, 1);
                }
                else
                {
                    SingletonMonoBehaviour<SoundManager>.instance.StackSE(3, 2);
                }
                break;
            case EquipWeaponType.hammer:
                if (AttackSequenceCount == 1)
                {
                    SingletonMonoBehaviour<SoundManager>.instance.StackSE(3, 1);
                }
                else
                {
                    SingletonMonoBehaviour<SoundManager>.instance.StackSE(3, 24);
                }
                break;
        }
    }


    public void PlayRandomVoice(RandomVoiceInfo.RANDOM_KEYS key)
    {
        int index = RandomVoiceInfo.GetRandIndex(key);

        PlayVoice(index);
    }

    public void PlayRandomVoiceDelay(RandomVoiceInfo.RANDOM_KEYS key, float delayTime)
    {
        // The random index is chosen when this is called, not when the delay ends.
        int index = RandomVoiceInfo.GetRandIndex(key);

        StartCoroutine(DelayVoice(index, delayTime));
    }

    public IEnumerator DelayVoice(int index, float delayTime)
    {
        yield return new WaitForSeconds(delayTime);

        PlayVoice(index);
    }

	public void FindBoneComponent2List()
	{
	    // The search includes inactive children, so followers on hidden parts are found too.
	    _BoneFollower2List = GetComponentsInChildren<BoneFollower>(true);
	}

    public void LvUpEffect()
    {
        StartCoroutine(StartLvUpEffect());
    }

	private IEnumerator StartLvUpEffect()
    {

        // A level-up effect is instantiated from resources at the player's origin and destroyed
        // after two seconds; each call makes its own copy.
        GameObject lvup = (GameObject)Instantiate(
            SingletonMonoBehaviour<ResourceManager>.instance.getResource(
                "BattleEffect", "LevelUp_Chara_Fx"
            )
        );
        lvup.transform.parent = gameObject.transform;
        lvup.transform.localPosition = new Vector3(0, 0, 0);
        lvup.SetActive(true);
        
        
        yield return new WaitForSeconds(2.0f);
        
        Destroy(lvup);
	}

	/// <summary>
	/// Draws the wave hit box's edges in red in the editor.
	/// </summary>
	protected virtual void OnDrawGizmos() {
        var left = _WaveHitBox.left;
        var right = _WaveHitBox.right;
        var top = _WaveHitBox.top;
        var bottom = _WaveHitBox.bottom;

        var leftTop = new Vector3(left, top);
        var leftBottom = new Vector3(left, bottom);
        var rightTop = new Vector3(right, top);
        var rightBottom = new Vector3(right, bottom);

        Gizmos.color = Color.red;
        Gizmos.DrawLine(leftTop, rightTop);
        Gizmos.DrawLine(leftBottom, rightBottom);
        Gizmos.DrawLine(leftTop, leftBottom);
        Gizmos.DrawLine(rightTop, rightBottom);
	}

	/// <summary>
	/// Active skill id, level and slot; the string constructor uses int.Parse, so non-numeric text
	/// throws FormatException.
	/// </summary>
	[System.Serializable]
	public struct ActiveSkillInfo {
		public int skillId;
		public int lv;
		public string slotNo;

		public ActiveSkillInfo(int id, int lv, string slotNo) {
			skillId = id;
			this.lv = lv;
			this.slotNo = slotNo;
		}

		public ActiveSkillInfo(string id, string lv, string slotNo) {
			skillId = int.Parse(id);
			this.lv = int.Parse(lv);
			this.slotNo = slotNo;
		}
	}

	/// <summary>
	/// Three ref-based hooks let subscribers change attack values, the receiver's stats and the
	/// final damage; the stored target, own or enemy, goes with the sync RPCs.
	/// </summary>
	public class OnDamageEvents {
	    public enum DamageTarget {
	        none,
	        own,
	        enemy
	    }

	    public delegate void ModifyAttackValueAction(ref AttackValues attackValues, PlayerCharacter player, EnemyCharacter enemy);
	    public event ModifyAttackValueAction ModifyAttackValueOnDamage;

	    public delegate void ModifyBattleParamAction(ref BattleParam battleParam, PlayerCharacter player, EnemyCharacter enemy);
	    public event ModifyBattleParamAction ModifyBattleParamOnDamage;

	    public delegate void ModifyDamageValueAction(ref float damage, PlayerCharacter player, EnemyCharacter enemy);
	    public event ModifyDamageValueAction ModifyDamageValue;

        private DamageTarget _damageTarget;

	    public OnDamageEvents(DamageTarget target) {
	        _damageTarget = target;
    	}

        /// <summary>
        /// Attack values are changed before the receiver's stats. The sync RPC goes out only when
        /// this is not a replay and both hooks have subscribers.
        /// </summary>
        public void RunModifyParameters(ref AttackValues attacker, ref BattleParam receiver, PlayerCharacter player, EnemyCharacter enemy, bool isRpc = false) {
			if (ModifyAttackValueOnDamage != null) {
	            ModifyAttackValueOnDamage(ref attacker, player, enemy);
	        }

	        if (ModifyBattleParamOnDamage != null) {
	            ModifyBattleParamOnDamage(ref receiver, player, enemy);
	        }

	        if (!isRpc && ModifyAttackValueOnDamage != null && ModifyBattleParamOnDamage != null) {
        		player.photonView.RPC("OnModifyParametersSync", PhotonTargets.Others, (int)_damageTarget, player.photonView.viewID, enemy.photonView.viewID);
	        }
	    }

        /// <summary>
        /// The RPC sends the damage cast to int, so 123.7 is sent as 123.
        /// </summary>
        public void RunModifyDamageValue(ref float damage, PlayerCharacter player, EnemyCharacter enemy, bool isRpc = false) {
	        if (ModifyDamageValue != null) {
	            ModifyDamageValue(ref damage, player, enemy);
	        }

	        if (!isRpc && ModifyDamageValue != null) {
                player.photonView.RPC("OnModifyDamageValue", PhotonTargets.Others, (int)_damageTarget, (int)damage, player.photonView.viewID, enemy.photonView.viewID);
	        }
	    }
	}
}
