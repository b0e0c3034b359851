//#define _DEBUGLOGFATAL

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// バトルの進行等を行うクラスです
/// </summary>
public class BattleStage : SingletonPhotonMonoBehaviour<BattleStage> {
    public static bool WIN_LAST_BATTLE_FLAG = false;

    /// <summary>
    /// Static flag checked first in Awake: when set, the component disables itself and shows the
    /// join error instead of setting up; OnDestroy closes all dialogs and resets it to false.
    /// </summary>
    public static bool _IsBattleMapLoadBackGroundFlag = false;

    /// <summary>
    /// OnChangeStageState shows the enemy alert once the stage kill count reaches the stage maximum
    /// minus this value, e.g. a 30-enemy stage alerts at 21 kills.
    /// </summary>
    private const int enemy_alart_num_count = 9;

    public UILabel _RedLbl;

    public static bool _IsBattleStarted = false;

    /// <summary>
    /// Cleared once a room is joined in OnJoinedRoom.
    /// </summary>
    private List<string> _TryJoinRooms = new List<string>();
    /// <summary>
    /// Replaced by StageManagerInit with the parsed start or entry API response.
    /// </summary>
    public ApiBattleStartReceiver _StartReceiver = new ApiBattleStartReceiver();

    // key:PCアタック最後の動作。
    // value:動作の回数。
    public static Dictionary<string, int> PlayerAtkFinishMoveCnt = new Dictionary<string, int>();

    // value:stData
    public Dictionary<int, StData> _ChestManagement = new Dictionary<int, StData>();

    // key: ステージ番号
    // value: report_key
    private Dictionary<int, List<int>> _MyReportKeys = new Dictionary<int, List<int>>();

    /// <summary>
    /// Kill totals keyed by enemy id, filled by CountUpDefeatEnemy and sent with the battle end
    /// report.
    /// </summary>
    private Dictionary<int, int> _DefeatEnemyCntDic = new Dictionary<int, int>();

    /// <summary>
    /// Chests picked up in this battle, appended by OnShowChest; Start hands the same list object
    /// to PanelResult01 and it is passed to the continue dialog, so those see every later addition.
    /// </summary>
    private List<StData> getChests = new List<StData>();

    /// <summary>
    /// Makes the first wave request in Update one-shot: it is cleared the first time pooling and
    /// analysis are both done, whether or not this client then adds the wave.
    /// </summary>
    private bool _IsFirstLoad = true;

    /// <summary>
    /// The local player, assigned in CreatePlayer; most stage, death and report methods dereference
    /// it, so they assume CreatePlayer has already run.
    /// </summary>
    public PlayerCharacter _playerOwn;
    /// <summary>
    /// With _FormationDist, shapes the four start slots in SetUpPlayerInitialPositions: slots 1 and
    /// 2 sit one offset in from the left edge, half a distance up and down; slots 3 and 4 sit two
    /// offsets in, two distances up and down.
    /// </summary>
    private float _OffsetFromLeft = 0.8f;
    public float _OffsetFromRight = 3.0f;
    private float _FormationDist = 0.8f;

    /// <summary>
    /// Added to y and z before the camera adjusts slot heights; slot 3 uses it twice and slot 4 not
    /// at all.
    /// </summary>
    private float _PlayerPosOffset_y = -0.4f;

    /// <summary>
    /// Step per frame for Vector2.MoveTowards in StageClearMove; StageOpenMove scales it by 50 into
    /// a speed, so a 10-unit walk-in lasts 10 / 7.5, about 1.33 seconds.
    /// </summary>
    public float _MoveSpeed = 0.15f;

    /// <summary>
    /// Photon view IDs of players that have finished the win walk (dead players are added at once);
    /// ExitBattle waits until every current player's view ID is in here.
    /// </summary>
    public List<int> movedPlayer = new List<int>();

    public GameObject loadingDialog;
    public GameObject panelResultNewUI;
    public MessageDialog messageDialog;

    public float _HorizontalDivisionX = 2f;
    public float _VerticalDivisionX = 1.5f;
    public float _VerticalSpacing = 5f;

    /// <summary>
    /// Set when the room is joined; Update uses it once to show the timer as soon as
    /// ResourceManager exists.
    /// </summary>
    private bool isStartUp = false;
    public GameObject playerPrefab;
    public UILabel _QuestTitle;
    public UILabel _ZanEnemyCount;
    public UILabel _Timer;

    // バトル終了残り時間アラート
    private bool battleAlartFlag;

    // 残り時間 
    private bool _IsTimeUp = false;

    // リザルト表現用ステージフラグ
    public static bool _smokeFxActive = true;
    /// <summary>
    /// Static toggle flipped by SwitchHitFxActive, alongside _smokeFxActive.
    /// </summary>
    public static bool _hitFxActive = true;

    /// <summary>
    /// Actor IDs of players who left; RemovePlayer destroys their Photon objects on the master each
    /// time it runs.
    /// </summary>
    private List<int> _RemovePlaysers = new List<int>();

    /// <summary>
    /// Ensures the battle start or battle entry API is requested at most once per scene, whichever
    /// of OnJoinedRoom or the room property callback reaches it first.
    /// </summary>
    private bool _ExecStartAPi = false;

    /// <summary>
    /// StageManager component added in Awake; it holds stage, wave, kill and pool counters that
    /// Update and the RPCs read and write.
    /// </summary>
    public StageManager _Sm;
    /// <summary>
    /// Makes OnPhotonCustomRoomPropertiesChanged copy the battle ids only on the first change that
    /// carries _BattleId.
    /// </summary>
    private bool _IsLoadProperties;

    /// <summary>
    /// Set in OnEnemyDeathMoment when the last enemy of the battle falls; QuestFailed then skips
    /// the continue dialog and the continue timer ends.
    /// </summary>
    private bool _IsBattleClear;

    // 戦果
    private int _GoldCount;

    /// <summary>
    /// _BattleId, _HistoryId and _StartTime come from the start API on the first master and reach
    /// the other clients as room properties; a non-zero _StartTime is required before Update starts
    /// the game or ShowTimer shows a countdown.
    /// </summary>
    public int _BattleId;
    public int _HistoryId;
    public long _StartTime;


    /// <summary>
    /// One of the conditions Update requires before StartGame; set when this client broadcasts INIT
    /// on join or after an enemy status answer arrives in OnEventCall.
    /// </summary>
    private bool IsNeedEnemyStatus;

    public Bounds _MovableAreaBounds;

    public PhotonView _ScenePhotonView;

    /// <summary>
    /// Photon settings row from the database; its battle_join_limit is the room capacity for
    /// matchmaking and room creation.
    /// </summary>
    private MPhoton _Photon;
    public CameraController cameraController;
    public Camera mainCamera;

    public CurtainController curtainController;
    /// <summary>
    /// Flipped by TimeStopper together with the label text.
    /// </summary>
    private bool timerStopFlag = false;

    public UILabel timeStopperLabel;

    public WaveUIController waveUIController;

    /// <summary>
    /// Makes CheckTime start WaitTimeUp once; WaitTimeUp sets it only after its early checks pass,
    /// so while the last stage is already cleared CheckTime keeps retrying every frame the timer
    /// reads "00:00".
    /// </summary>
    private bool _TimeUpped = false;

    // 4分割ポジジョン
    private Vector3 _PlayerPos1, _PlayerPos2;
    /// <summary>
    /// The four start slots from SetUpPlayerInitialPositions, picked by the 1–4 number from
    /// PlayerPosSelecter or playerNumber; each slot's z equals its y.
    /// </summary>
    private Vector3 _PlayerPos3, _PlayerPos4;

    // ステージ終了処理チェック
    private bool battleClearFlag;

    /// <summary>
    /// BattleContinueYes charges the continue count plus one while that is below this limit, else
    /// the limit itself: continues cost 1, 2, 3, 4, 5, 5 and so on.
    /// </summary>
    public readonly int continueDiaLimit = 5;
    /// <summary>
    /// Marker placed and shown by SetNextWavePoint and hidden again by LoadWave.
    /// </summary>
    public GameObject _wavePoint;

    // 次の生成位置
    public string setLoadPoint = String.Empty;

    public GameObject virtualPad;
    public GameObject atackButtons;
    /// <summary>
    /// True only after the battle status reaches PLAYING during fade-in; it gates the ping check,
    /// enemy counter, sync, clear and stall checks in Update, and ErrBattleJoin clears it.
    /// </summary>
    public bool _IsBattleReady;
    /// <summary>
    /// Makes OnBattleFadeIn run its chain only once.
    /// </summary>
    private bool _IsFadeIn;

    /// <summary>
    /// When true, the approach effect plays right after the start effect.
    /// </summary>
    public bool _IsBattleMetal = false;

    /// <summary>
    /// Set when the end API succeeds; stops ShowTimer updating and makes QuestRetireButton call the
    /// retire API directly instead of reporting again.
    /// </summary>
    private bool battleEndFlag;

    /// <summary>
    /// Created in Start with 5 and OnIntervalSec, which asks EnemyManager to recheck attackers.
    /// </summary>
    private IntervalEvents _TaskActiveEnemyAdjustment;
    /// <summary>
    /// Join timeout that calls ErrBattleJoin unless cancelled; it is cancelled on fade-in and
    /// before every join error or break dialog so two dialogs do not stack.
    /// </summary>
    private TaskEvent timeOutErr;

    /// <summary>
    /// Deferred battle end, set by ChangeBattleState when CLEAR arrives while the local player is
    /// dead, and run after a successful continue.
    /// </summary>
    public Action _BattleEndCallBack = null;

    /// <summary>
    /// Ends the StartContinueTimer loop when set, after a paid revive or when a stage move starts
    /// while the local player is dead.
    /// </summary>
    private bool continueReviveFlag;
    public UILabel continueTimerLabel;
    /// <summary>
    /// Number of successful continues; each one raises the next cost.
    /// </summary>
    public int continueCount;
    /// <summary>
    /// Blocks QuestFailed from restarting on repeated death events until the continue timer loop
    /// ends or a continue is bought.
    /// </summary>
    private bool continueFlag;
    /// <summary>
    /// Once set by any retire path, continue buttons and further retire requests do nothing.
    /// </summary>
    private bool battleRetireFlag;

    // バトルクリア用RPC実行
    private bool startBattleStageClearRPCFlag = false;


    // 入室後の処理を必要な時のみ実行する
    private bool _IsFirstJoinMaster;

    /// <summary>
    /// False while players walk off during a stage move; set true by the curtain callback or the
    /// remote-player delegate, and Update's stall check and OnChangeStageState wait for it.
    /// </summary>
    public bool moveCloseEndFlag = true;

    /// <summary>
    /// Backing field of moveOpenEndFlag.
    /// </summary>
    public bool _moveOpenEndFlag = true;

    /// <summary>
    /// Seconds accumulated toward the master's next keep-alive message.
    /// </summary>
    private float keepAliveTime;
    /// <summary>
    /// Time of the last enemy death; SyncCheck waits 5 units past it before comparing enemy counts,
    /// and zero disables that check.
    /// </summary>
    public long lastDeathTime;
    /// <summary>
    /// Disabled in BattleClear so the menu can no longer be opened.
    /// </summary>
    public BoxCollider menuButtonCollider;
    /// <summary>
    /// Set before any of OnEnemyDeathMoment's checks, so only the first call is ever considered,
    /// even when it returns early.
    /// </summary>
    private bool isDeathMoment;
    /// <summary>
    /// When true, LobbyOpen leaves the room hidden and closed.
    /// </summary>
    public bool isForcingClose;
    public GameObject panelBattle;
    /// <summary>
    /// Contest length copied from the battle row's param_1 when the contest begins.
    /// </summary>
    public long damageContestGameTime;
    /// <summary>
    /// Seconds spent with every battle enemy killed; at 10, Update calls ExecBattleEnd as a
    /// fallback.
    /// </summary>
    private float ClearOverTime;
    /// <summary>
    /// Seconds the active enemy count has stayed at or below the next pop count with no stage move;
    /// at 10 Update forces the next wave.
    /// </summary>
    private float ActiveEnemyNothigTime;
    /// <summary>
    /// Lets the enemy alert play once per stage; the curtain callbacks clear it for the next stage.
    /// </summary>
    private bool enemyAlartFlag;
    /// <summary>
    /// UnixTime at which the 10-count continue timer began.
    /// </summary>
    private long startTime;
    /// <summary>
    /// Keeps OnNextStage from starting a second move until the current one completes.
    /// </summary>
    private bool nowMoveStage;

    /// <summary>
    /// Incremented by Button7.
    /// </summary>
    public static int memocount = 0;

    /// <summary>
    /// Raw GAME_STSTUS value behind _BattleStatus.
    /// </summary>
    private byte __BattleStatus;
    /// <summary>
    /// Writing a new value raises the BATTLE_STATUS event, runs ChangeBattleState and marks the
    /// stage manager so the master's Update resends OnStatusSync; writing the same value does
    /// nothing. OnStatusSync also writes through here, so receiving clients raise the event too.
    /// </summary>
    public byte _BattleStatus {
        get {
            return this.__BattleStatus;
        }
        set {
            if (this.__BattleStatus != value) {
                GAME_STSTUS oldBattleStatus = (GAME_STSTUS)(this.__BattleStatus);
                this.__BattleStatus = value;
                GAME_STSTUS nowBattleStatus = (GAME_STSTUS)(this.__BattleStatus);
                ReportBattlestatus(this.__BattleStatus);
                ChangeBattleState(this.__BattleStatus);
                // Picked up in Update by the master once the battle is ready, which then sends
                // OnStatusSync to the other players.
                this._Sm._ChangeVolue = true;
            }
        }
    }

    /// <summary>
    /// Set when a dropped connection falls back to an offline room during play.
    /// </summary>
    public bool isBattleStart;

    /// <summary>
    /// When this turns true at the end of a stage open, BroadcastBattleStatus(PLAYING) reopens the
    /// room; that call returns at once on non-master clients.
    /// </summary>
    public bool moveOpenEndFlag {
        get {
            return this._moveOpenEndFlag;
        }
        set {
            if (this._moveOpenEndFlag != value) {
                this._moveOpenEndFlag = value;
                if (this._moveOpenEndFlag) {
                    BroadcastBattleStatus(GAME_STSTUS.PLAYING);
                }
            }
        }
    }
    /// <summary>
    /// Failed random joins so far, compared with the retry limit in OnPhotonRandomJoinFailed.
    /// </summary>
    private int _TriJoinCount = 0;

    /// <summary>
    /// Keeps SetNextWavePoint to one run until LoadWave clears it.
    /// </summary>
    public bool isLoadedNextWavePoint = false;


    /// <summary>
    /// Makes Update call StartGame only once.
    /// </summary>
    private bool battleStartCheck = false;

    private float totalPing = 0; // pingが300を10秒超えたらオフラインにする
    private float maxPing = 0;   // 最大のping値を取る
    /// <summary>
    /// Once set by the ping check, that check stops running for the rest of the scene.
    /// </summary>
    private bool pingOffline = false;

    /// <summary>
    /// Sets up shared state before any Photon work: join timeout, stage manager, pool, event
    /// routing, default quest ids and disabled controls.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        // With a battle map loading in the background, the component is disabled and the error
        // dialog shown; the rest of setup is skipped.
        if( _IsBattleMapLoadBackGroundFlag )
        {
            enabled = false;
            ErrBattleJoin();
            return;
        }

        totalPing = 0;
        maxPing = 0;
        pingOffline = false;
        ScenarioSceneManager.isRunning = false;
        // Placeholder count until Update writes the real remaining number once the battle is
        // ready.
        _ZanEnemyCount.text = "999999";
        timeOutErr = gameObject.AddComponent<TaskEvent>();
        // A photonLoginTimeout of 0 means the default of 60; otherwise the debug value is used,
        // and the timer fires ErrBattleJoin unless cancelled first.
        if( 0 == DebugSetting.photonLoginTimeout )
        {
            timeOutErr.Init(60, ErrBattleJoin);
        }
        else
        {
            timeOutErr.Init(DebugSetting.photonLoginTimeout, ErrBattleJoin);
        }

        _Photon = DatabaseHelper.GetPhotonSetting();

        this._RemovePlaysers = new List<int>();

        Title.QUEST_RESUME_FLAG = false;

        // Resets the saved position to (-1,-1,-1); BattleClear overwrites it with the exit
        // position.
        PlayerPrefsX.SetVector3("playerPos", new Vector3(-1, -1, -1));

        // Resets the enemy pool before the stage manager is created; OnDestroy resets it again.
        PoolManager.Init();
        _Sm = gameObject.AddComponent<StageManager>();
        this._ScenePhotonView = photonView;

        // Routes every raised Photon event to OnEventCall, replacing any handler already set.
        PhotonNetwork.OnEventCall = this.OnEventCall;

        UserDataManager._IsBattle = true;

        // QUESTの情報は仮にセットしておきます
        if( GameApiManager.QUEST_API_FLAG == false )
        {
            // Default quest, area and map ids used only when the quest API has not run yet; Start
            // then sends the quest and map start requests under the same condition.
            UserDataManager._QuestId = 10001;
            UserDataManager._AreaId = 10;
            UserDataManager._MapId = 10001001;
            UserDataManager._MapPattern = UserDataManager.Quest.map_order_pattern;
        }

        _IsBattleStarted = false;

        // The Android back button opens the battle menu; BattleClear later swaps in a no-op.
        SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate(
          new Action(this.ShowMenuDialog));

        // Controls stay hidden until the Battle_start effect finishes in OnBattleFadeIn.
        atackButtons.SetActive(false);
        virtualPad.SetActive(false);
    }

	/// <summary>
	/// Clears per-battle references and caches when the scene object goes away.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();

		CameraFx.instance.StopFx_HpPinch();

		var _players = BattleCharacterList.players;
		// The null check is evaluated on each pass, so a missing player list just skips the loop.
		for( int n = 0; ( _players != null ) && ( n < _players.Count ); n++ )
		{
			PlayerCharacter character = _players[n];
			character.CleanUpRefs();
		}

		BattleCharacterList.enemies.Clear();

		DatabaseManager.ClearCacheData();

		// Only the background-load path of Awake opened dialogs that need closing here; the static
		// flag is then reset for the next scene.
		if( _IsBattleMapLoadBackGroundFlag )
		{
			DialogManager.CloseAll();
			_IsBattleMapLoadBackGroundFlag = false;
		}

		PoolManager.Init();
	}

    // 不正参加ダイアログ
    private void ShowBattleBreakeDialog(string op="")
    {
        // Cancels the join timeout so its error dialog cannot open on top of this one.
        timeOutErr.Cancel();
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);

        string message = "このバトルは終了しています";
        // The default text shows op as the error code; "timeover" and "clear" get their own
        // messages instead.
        string message2 = "（エラーコード："+op+"）";
        if (op=="timeover"){
            message2 = "乱入したバトルの制限時間が終了しています。";
        }
        if(op=="clear"){
            message2 = "乱入したバトルはすでにクリアされてます。";
        }

        // Set so GoToNextStage and StageClearMove stop doing anything for the rest of the scene.
        isBattleInitError = true;
        SelfPhotonDisconnect();
        timeOutErr.Cancel();
        // Both the button and the close action play the same sound and load the battle map scene.
        DialogManager.OpenDialog(
          message,
          message2 + "\n\n共闘マップへ戻ります。",
          "マップへ戻る",
          string.Empty,
          delegate {
              SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
              SceneManager.LoadBattleMapScene();
          },
          null,
          delegate {
              SingletonMonoBehaviour<SoundManager>.instance.PlaySE(
                1,
                1);
              SceneManager.LoadBattleMapScene();
          });
    }


    /// <summary>
    /// Starts periodic checks, sends the quest and map start APIs when not yet sent, records
    /// pre-battle values for the result screens and begins the connection.
    /// </summary>
    private void Start() {
        // Allocates 5120 arrays of 1024 bytes, about 5 MB, and drops the only reference at once,
        // so all of it is garbage immediately.
        object[] blocks = new object[5120];
        for( int i = 0; i < blocks.Length; i++ )
        {
            blocks[i] = new byte[1024];
        }
        blocks = null;

        // Every interval tick calls OnIntervalSec, which rechecks enemy attackers.
        this._TaskActiveEnemyAdjustment = gameObject.AddComponent<IntervalEvents>();
        this._TaskActiveEnemyAdjustment.Init(5, new Action(this.OnIntervalSec));

        // Lag simulation is attached only in development builds.
        if( BuildEnvironment.isDevelopBuild )
        {
            transform.gameObject.AddComponent<PhotonLagSimulation>();
        }

        // Without a prior quest API, the room name comes from the device uuid, and the map start
        // request is sent only after the quest start succeeds; failure callbacks do nothing.
        if(!GameApiManager.QUEST_API_FLAG ) {
            UserDataManager._BattleRoomName = SingletonExecInEditNoLateUpdate<UuIdManager>.instance.uuid;

			ApiQuestStart _asQS = new ApiQuestStart();
            _asQS.SendRequest(
              UserDataManager._AreaId,
              UserDataManager._QuestId,
              delegate {
                QuestManager.Instance.Init(UserDataManager._QuestId);
                QuestManager.Instance.QuestJoin();
                  ApiMapStart _asMs = new ApiMapStart();
                  _asMs.SendRequest(
                    UserDataManager._MapId,
                    delegate (){
                      SoundManager.instance.PlayBGM(20);
                    },
                    delegate { });
              },
              delegate { },
              0);
        }

        // Set here so later loads of this scene skip the quest and map start requests.
        GameApiManager.QUEST_API_FLAG = true;

        WIN_LAST_BATTLE_FLAG = false;
        SingletonMonoBehaviour<BattleChatManager>.instance.chatAction = this.SetChat;


        // Snapshots exp, level and weapon skill before the battle for the result panels to compare
        // with afterwards.
        PanelResult01.oldExp = UserDataManagerBase.t_user.exp;
        PanelResult01.oldLv = UserDataManager.instance._Level;

        PanelResult03.oldWeaponSkill = UserDataManager.instance._UserDataCur.t_user_weapon_skill;
        PanelResult01.getChests = getChests;


        // Area 99 (the tutorial, per the comment below) runs offline and joins a local room
        // directly; otherwise Connect leads through the lobby to OnJoinedLobby.
        if ( UserDataManager._AreaId != 99 ) {
            PhotonManager.Connect();
        } else {
            // チュートリアルでは直接Roomに入る
            PhotonNetwork.offlineMode = true;
            // Any room still joined is left before the offline join.
            if ( PhotonNetwork.room != null ) {
                PhotonNetwork.LeaveRoom();
            }

            PhotonNetwork.JoinRoom( UserDataManager._BattleRoomName );
        }
    }


    public BattleRule battleRule;

    /// <summary>
    /// Battle master row for _BattleId; CheckBattleRule fills it, and the damage contest reads its
    /// param_1 as the contest length.
    /// </summary>
    private MQuestMapBattle mQuestMapBattle;
    /// <summary>
    /// Called at the end of StageManagerInit; a missing row or an unknown rule id is logged and
    /// battleRule keeps its current value.
    /// </summary>
    private void CheckBattleRule()
    {
        //現在参加してるバトルによってBruleが変わる
        mQuestMapBattle = DatabaseHelper.GetMQuestMapBattleById(_BattleId);
        if ( mQuestMapBattle == null ) {
            Debug.LogError( "BattleStage mQuestMapBattle is NULL" );
            return;
        }
        switch ( (BattleRule)mQuestMapBattle.rule_id ) {
        case BattleRule.killAll:
            battleRule = BattleRule.killAll;
            break;
        case BattleRule.damageContest:
            battleRule = BattleRule.damageContest;
            break;
        default:
            Debug.LogError( "Battle Rule is Missing" );
            break;
        }
    }


	/// <summary>
	/// Per-frame driver: ping watchdog, enemy counter, start trigger, status sync, timer, clear
	/// fallback, stall recovery, keep-alive, sync check and the damage contest clock, in that
	/// order.
	/// </summary>
	protected override void Update()
	{
        //pingチェック
        if (!pingOffline && _IsBattleReady) {
            int ping = PhotonNetwork.GetPing();
            // The peak excludes a reading exactly equal to PING_LIMIT; it is sent as an int in the
            // end report.
            if (maxPing < ping && ping != DefConst.PING_LIMIT)
            {
                maxPing = ping;
            }
            int ping_limit = DefConst.PING_OVER_TIME;
            if( DefConst.PING_LIMIT <= ping )
            {
                totalPing += Time.deltaTime;
                if (ping_limit <= totalPing)
                {
                    pingOffline = true;
                    PhotonNetwork.Disconnect();
                }
            }
        }

        if ( _IsBattleReady ) {
            // 倒す敵数 = 敵総数rm - キル数kc + 消去数zk
            int willDeadCount = SingletonMonoBehaviour<EnemyManager>.instance.GetWillDeadCount();
            // Remaining = stage maximum − stage kills + enemies about to die; e.g. 20 − 18 + 1 =
            // 3. When that is 0 but more enemies are active than about to die, those active
            // enemies are shown instead, and the count never goes below 0.
            int _ZanNum = _Sm._CurrentStageMaxEnemyCount - _Sm._CurrentStageKillCount + willDeadCount;
            int zanEnemyCount = 0;
            if (( _ZanNum == 0 ) && ( _Sm._ActiveEnemyCount - willDeadCount > 0 )) {
                zanEnemyCount = _Sm._ActiveEnemyCount - willDeadCount;
            } else {
                zanEnemyCount = _ZanNum;
            }

            if( zanEnemyCount < 0 )
            {
                zanEnemyCount = 0;
            }

            // The label is parsed and compared so it is rewritten only when the number changes.
            if ( ( _ZanEnemyCount.text.ToInt() ) != ( zanEnemyCount ) ) {
                _ZanEnemyCount.text = zanEnemyCount.ToString();
            }
        }

        // One-shot: the timer label is enabled as soon as resources exist after joining.
        if (isStartUp && SingletonMonoBehaviour<ResourceManager>.hasInstance) {
            isStartUp = false;
            _Timer.gameObject.SetActive(true);
        }

        // プールが最大に届いたらフラグを立てる
        if( this._Sm._MaxPoolCount != 0 && !this._Sm._IsEndPool && this._Sm._MaxPoolCount <= this._Sm._LoadedPoolCount ) {
            this._Sm._IsEndPool = true;
        }

        // Once pooling and analysis are done, the first client in the room as master (or an
        // offline client) requests stage 0 wave 0, except in the tutorial scene; every other
        // client just clears _IsFirstLoad.
        if( _Sm._IsEndPool && _Sm._IsAnalysis && _IsFirstLoad ) {
            _IsFirstLoad = false;
            if(PhotonNetwork.isMasterClient ){
                if(PhotonManager.isFirstClient || PhotonNetwork.offlineMode) {
                    if(!SingletonMonoBehaviour<TutorialSceneManager>.hasInstance) {
                        _Sm.AddStageWaveEnemys(0, 0);
                    }
                }
            }

        }
        // The game starts once resources, pool, analysis, a loaded stage, a start time and enemy
        // status are all present; the first client starts right away, later joiners wait until the
        // status is PLAYING.
        if(SingletonMonoBehaviour<ResourceManager>.hasInstance && _Sm._IsEndPool && _Sm._IsAnalysis && _Sm.LoadedStage >= 0 && _StartTime != 0 && IsNeedEnemyStatus && battleStartCheck == false){
            if(PhotonManager.isFirstClient || _BattleStatus == (byte)GAME_STSTUS.PLAYING) {
                battleStartCheck = true;
                this.StartGame();
            }
        }

        // Space calls KyouseiBattleClear, which acts only on the master and then ends only a
        // damage contest battle.
        if(Input.GetKeyUp(KeyCode.Space)){
            this.KyouseiBattleClear();
        }

        // After any status change the master pushes the stage counters and status to the others,
        // once per change.
        if ( ( PhotonNetwork.isMasterClient )
          && ( this._Sm._ChangeVolue )
          && ( this._IsBattleReady ) ) {
            this._Sm._ChangeVolue = false;
            this.CallOnStatusSync(null);
        }

        this.ShowTimer();

        // The time limit is checked only while playing and when the stage has one.
        if ( ( this._IsBattleReady )
          && ( !_Sm.isNoTimeLimit )
          && ( this._BattleStatus == (byte)GAME_STSTUS.PLAYING ) ) {
            this.CheckTime();
        }

        // バトル終了チェック
        if ( ( this._Sm._TotalKillCount >= this._Sm._TotalEnemyCount )
          && ( this._IsBattleReady ) ) {
            // With every battle enemy killed, a running or finished report skips the rest of
            // Update for this frame, including stall recovery, keep-alive, sync check and the
            // contest clock.
            if ( this.battleClearFlag )
            {
                return;
            }
            // Ten seconds after the last kill without a normal end, ExecBattleEnd is called; its
            // own report guard keeps this from sending twice.
            this.ClearOverTime += Time.deltaTime;
            if ( this.ClearOverTime >= 10 ) {
                this.ExecBattleEnd();
            }
        }
        else {
            this.ClearOverTime = 0;
        }

        // Stall recovery: when too few enemies are active and no stage move is running for 10
        // seconds, every enemy is made active, counts are recalculated and the wave events are
        // checked again.
        if( ( this._Sm._ActiveEnemyCount <= this._Sm._NextPopCount )
          && ( this.moveCloseEndFlag )
          && ( this.moveOpenEndFlag )
          && ( this._IsBattleReady )
          ) {
            this.ActiveEnemyNothigTime += Time.deltaTime;
            if ( this.ActiveEnemyNothigTime >= 10 ) {
                this.ActiveEnemyNothigTime = 0;
                this._Sm.SetFullActive();
                this._Sm.CalculationCount();
                // OnBattleFadeIn installs OnNextStage, so OnMustNextWave is only used here if that
                // callback has been cleared.
                if (this._Sm.OnCallNextStage == null) {
                    this._Sm.OnCallNextStage = new Action(this.OnMustNextWave);
                }

                this._Sm.CheckStageWaveEvents();
            }
        }
        else {
            this.ActiveEnemyNothigTime = 0;
        }

        // The master sends a keep-alive roughly every 0.2 s; with timeScale 0, deltaTime is 0, so
        // the extra 0.1 per frame makes it fire every third frame (0.1, 0.2, then 0.3).
        if ( PhotonNetwork.isMasterClient
             && ( this._IsBattleReady ) ) {
            keepAliveTime += Time.deltaTime;
            if( Time.timeScale == 0 )
            {
                keepAliveTime += 0.1f;
            }
            if( keepAliveTime > 0.2f )
            {
                keepAliveTime = 0;
                SendMasterKeepAlive();
            }
        }
        SyncCheck();

        DamegeContestUpdate();
    }


    // 戦闘開始
    private bool StartGame() {
        // A first client still in INIT moves the status to PLAYING (a no-op off the master), then
        // the local player is spawned; the result is always true.
        if (_BattleStatus == (byte)GAME_STSTUS.INIT) {
            BroadcastBattleStatus(GAME_STSTUS.PLAYING);
        }
        StartCoroutine(this.CreatePlayer());
        return true;
    }

    // マスタークライアントのスタートチェック
    private bool MasterClientStartCheck() {
        return true;
    }
    // サブクライアントのスタートチェック
    private bool SubClientStartCheck() {
        // Rejects a late joiner: within 30 s of the time limit (start 1000, limit 600 → end 1570,
        // so joining at 1575 fails), if it became master, if it was not master on join but is now
        // alone, or if the last stage has no enemies left. Each case opens the break dialog and
        // returns false.
        long now = ApiServerTime.Time;
        long end = this._StartTime + SingletonMonoBehaviour<StageManager>.instance._StartResult.time_limit - 30;
        if ( end <= now ) {
            this.ShowBattleBreakeDialog("timeover"); return false;
        }
        if ( PhotonNetwork.isMasterClient ) {
            this.ShowBattleBreakeDialog("003"); return false;
        }
        if ( ( !this._IsFirstJoinMaster ) && ( PhotonNetwork.playerList.Length == 1 ) ) {
            this.ShowBattleBreakeDialog("004"); return false;
        }
        if(!this._IsFirstJoinMaster && this._Sm._IsBattleLast && this._Sm._CurrentStageMaxEnemyCount - this._Sm._CurrentStageKillCount <= 0 ) {
            this.ShowBattleBreakeDialog("005"); return false;
        }

        return true;
    }


    /// <summary>
    /// Prefab instantiated under panelBattle when a damage contest starts.
    /// </summary>
    public GameObject partsDamageContestCounterObject;

    /// <summary>
    /// Reveals the battle once the local player exists; every step waits on a condition or callback
    /// before the next.
    /// </summary>
    private void OnBattleFadeIn()
    {
        if( this._IsFadeIn ) {
            return;
        }
        this._IsFadeIn = true;

        // Waits for the seed and its shadow because the player body is created asynchronously;
        // until then the player is hidden, cannot move and is invincible.
        CoroutineExtensions.WaitThenCallbackRoutine( this, () => this._playerOwn != null && this._playerOwn.seed != null && this._playerOwn.seed._shadow != null, delegate {
            this._playerOwn.invincibleTime = 100.0f;
            this._playerOwn.dontMove = true;

            this._playerOwn.seed._shadow.GetComponent<Renderer>().enabled = false;
            this._playerOwn.SkeletonRenderEnable = false;
            if( this._playerOwn.seed._PartsNameLabel ) {
                this._playerOwn.seed._PartsNameLabel.gameObject.SetActive( false );
            }
            if( PlayerArrow.instance ) {
                PlayerArrow.instance.UnsetPlayerSeed();
            }
            SingletonMonoBehaviour<PanelBattleContoroller>.instance._PlayerHPBar.gameObject.SetActive( false );

            // From here the join counts as successful, so the timeout is cancelled before the
            // late-join checks.
            timeOutErr.Cancel();
            // Only later joiners are validated; a failed check leaves the player hidden behind the
            // break dialog.
            if( !PhotonManager.isFirstClient ) {
                if( !SubClientStartCheck() ) {
                    return;
                }
            }

            // The first master sets PLAYING in StartGame; other clients wait here until a status
            // sync delivers it.
            CoroutineExtensions.WaitThenCallbackRoutine( this, () => _BattleStatus == ( byte )GAME_STSTUS.PLAYING, delegate
            {
                // BGMの再生と、バトル開始処理
                _IsBattleReady = true;
                // Stage transition callbacks are installed before the fade so StageManager's stage
                // changes come back to this class.
                this._Sm.OnCallNextStage = this.OnNextStage;
                this._Sm.OnLoadStage = this.OnLoadStage;

                FadeManager.FadeBlack(false, 0.5f, () =>
                {
                    CoroutineExtensions.WaitThenCallbackRoutine(this, () => _IsBattleReady, ()=>
                    {
                        foreach( var player in BattleCharacterList.players ) {
                            // Other players show only if they have already intruded; the local
                            // player stays hidden until StartIntrusion.
                            player.SkeletonRenderEnable = player != _playerOwn && player._Intruded;
                        }

                        CoroutineExtensions.WaitThenCallbackRoutine( this, 1, ()=>
                        {
                            SingletonMonoBehaviour<StageEffectController>.instance.PlayEffect( "Battle_start", () =>
							{
							    _playerOwn.PlayRandomVoiceDelay( RandomVoiceInfo.RANDOM_KEYS.PC_START, 0.5f );
                                atackButtons.SetActive( true );
                                SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive( true );

                                // AfterIntrusion replays the win walk if the battle was already
                                // won.
                                _playerOwn.StartIntrusion( this.AfterIntrusion );

                                _IsBattleStarted = true;
                                ReportStatus();
								//ボスのメタル出現で戦うバトル中
								if( _IsBattleMetal ) {
									SingletonMonoBehaviour<StageEffectController>.instance.PlayEffect( "MetalMonster_Approach");
								}
                            } );
                        } );
                    });
                }, false, false);
            });
        });
    }

    /// <summary>
    /// The drop roll uses the local player's combo count, and any gold from the drop is added to
    /// the battle total sent in the report.
    /// </summary>
    public void OnAttack(PlayerCharacter character, EnemyCharacter enemy) {
        MQuestMapBattleDropComboRand _DropItem = BattleModel.GetDropItem(_playerOwn._CurrentComboCnt);
        if (_DropItem != null) {
            _GoldCount += BattleModel.ExecDropItem(_DropItem, character, enemy);
        }
    }

    // 指定されたEnemyがChest持ちかを判定し、ChestManagementに適切に値を設定します
    public void OnChestCheck(EnemyCharacter enemy) {
        // The chest slot is the kill number this enemy will have: stage kills − enemies about to
        // die + 1, e.g. 5 − 2 + 1 = 4. An untaken chest in that slot is shown once the enemy
        // finishes dying, and only the master then sends it.
        int willDeadCount = SingletonMonoBehaviour<EnemyManager>.instance.GetWillDeadCount();
        int killCount = _Sm._CurrentStageKillCount - willDeadCount + 1;
        if ( _ChestManagement.ContainsKey(killCount) ) {
            StData sd = _ChestManagement[killCount];
            if ( !sd.isGet ) {
                CoroutineExtensions.WaitThenCallbackRoutine( this, () => enemy.isDeadEnd, () =>
                {
                    CallOnShowChest(enemy.transform.position, enemy.skeletonAnimation.transform.localPosition.y, sd.isRare, killCount );
                });
            }
        }
    }

    /// <summary>
    /// Waits until no stage move is in progress, then checks the enemy alert and the end of the
    /// battle.
    /// </summary>
    public void OnChangeStageState()
    {
        CoroutineExtensions.WaitThenCallbackRoutine( this, () => this.moveCloseEndFlag && moveOpenEndFlag, ()=> {
            if( ( this._Sm._CurrentStageKillCount >= this._Sm._CurrentStageMaxEnemyCount - enemy_alart_num_count )
              && ( !enemyAlartFlag ) ) {
                this.enemyAlartFlag = true;
                // ボスメタルバトルでなければ だす
                if ( ( SingletonMonoBehaviour<BattleCharacterList>.instance._bossenemies.Count < 1 ) || ( this._Sm._CurrentStageCount + 1 != this._Sm._MaxStageCount ) ) {
                    if ( !UserDataManagerBase.t_user.isTutorialUser ) {
                        SingletonMonoBehaviour<StageEffectController>.instance.PlayEffect( "BattleEnemyAlart", null, 1, false );
                    }
                }

                // 現在のキルの数一網かバトルの最大の人数より９減った数の時に発生する
            }

            // When the last stage's enemies are all killed and none are active, every summon is
            // removed.
            if ( ( this._Sm._CurrentStageMaxEnemyCount <= this._Sm._CurrentStageKillCount ) && ( this._Sm._ActiveEnemyCount <= 0 ) && ( this._Sm._IsBattleLast ) ) {
                SingletonMonoBehaviour<SummonsManager>.instance.AllDeath();
            }
        });
    }

    // ステージ読み込みポイント
    public void SetNextWavePoint() {
        // Finds the next stage and wave, places the wave marker there and sizes each player's wave
        // hit box; the tutorial, the last battle, a missing stage list or an earlier call returns
        // early.
        if ( SingletonMonoBehaviour<TutorialSceneManager>.hasInstance )
        {
            return;
        }
        if (this._Sm._StartResult.stage_list == null) {
            return;
        }
        if ( this._Sm._IsBattleLast )
        {
            return;
        }
        if ( this.isLoadedNextWavePoint )
        {
            return;
        }
        // Set before the range checks, so an out-of-range return still blocks further calls until
        // LoadWave clears it.
        this.isLoadedNextWavePoint = true;
        if (this._Sm._CurrentStageCount > this._Sm._StartResult.stage_list.Length - 1) {
                return;
         }

        int nextStageCount, nextWaveCount;
        StageList currentStage = this._Sm._StartResult.stage_list[this._Sm._CurrentStageCount];
        if (this._Sm._CurrentWaveCount > currentStage.waves.Length - 1){
            return;
        }

        // From the last wave of a stage the next point is wave 0 of the next stage, otherwise the
        // next wave: with 3 waves, wave 2 of stage 0 leads to stage 1 wave 0.
        if (this._Sm._CurrentWaveCount >= currentStage.waves.Length - 1){
            nextWaveCount = 0;
            nextStageCount = this._Sm._CurrentStageCount + 1;
        } else {
            nextWaveCount = this._Sm._CurrentWaveCount + 1;
            nextStageCount = this._Sm._CurrentStageCount;
        }

        StageList stage = this._Sm._StartResult.stage_list[nextStageCount];
        if (stage.waves.Length < nextWaveCount + 1){
            return;
        }

        // バトルの次のムーブ
        Waves wave = stage.waves[nextWaveCount];

        this._wavePoint.transform.position = wave.wavePointInfo.wavePoint;
        // Hit box width = visible screen width − the wave's x span, at least 1: a span of 12 on an
        // 18-wide screen gives 6, a span of 20 gives 1.
        float gap = Math.Abs(wave.wavePointInfo.minX - wave.wavePointInfo.maxX);
        float screenGapL = CameraController.gWorldCornerLeft;
        float screenGapR = CameraController.gWorldCornerRight;
        float screenGap = Math.Abs(screenGapL - screenGapR);
        float applyGap = screenGap - gap;
        if ( applyGap <= 0 ) {
            applyGap = 1;
        }
        foreach (var player in BattleCharacterList.players) {
            player._WaveHitBox._Rect.width = applyGap;
        }

        this._wavePoint.SetActive(true);
        // A 1-based "stage/wave" label, e.g. "2/1" for stage index 1, wave index 0.
        this.setLoadPoint = (nextStageCount + 1).ToString() + "/" + (nextWaveCount + 1).ToString();
    }

    /// <summary>
    /// Logs and returns when the current stage or the wave after the current one is out of range,
    /// then checks waveDead.
    /// </summary>
    public void LoadNextWave()
    {
        if (this._Sm._CurrentStageCount > this._Sm._StartResult.stage_list.Length - 1) {
            Debug.LogError(RichText.Red("Stage is out of range:") + this._Sm._CurrentStageCount);
            return;
        }
        StageList currentStage = this._Sm._StartResult.stage_list[this._Sm._CurrentStageCount];
        if (this._Sm._CurrentWaveCount + 1 > currentStage.waves.Length - 1) {
            Debug.LogError(RichText.Red("Wave is out of range:") + this._Sm._CurrentWaveCount);
            return;
        }

        if (!this._Sm.waveDead) {
            return;
        }
    }

    /// <summary>
    /// Interval callback set up in Start.
    /// </summary>
    private void OnIntervalSec() {
        SingletonMonoBehaviour<EnemyManager>.instance.AttackerCheck();
    }

    // WaveMap移動演出
    private bool isBattleInitError = false;
    /// <summary>
    /// Starts a stage move: stops the local player, shows the wave UI with the stage numbers and
    /// optional callback, drops both move flags and walks each player off screen; nothing happens
    /// after an init error.
    /// </summary>
    public void GoToNextStage(int fromNum, int toNum, int maxStageNum, Action nextStageAction = null) {
        if(isBattleInitError) return;

        SingletonMonoBehaviour<StageEffectController>.instance.ClearEffctAll();
        this._playerOwn.dontMove = true;             //プレイヤー動きストップ
        DialogManager.Close();
        this.waveUIController.gameObject.SetActive(true);
        this.waveUIController.fromNum = fromNum;
        this.waveUIController.toNum = toNum;
        this.waveUIController.bunboNum = maxStageNum;
        if (nextStageAction != null) {
            this.waveUIController.nextStageAction = nextStageAction;
        }
        // Setting moveOpenEndFlag false does not broadcast; only its change back to true reopens
        // the room.
        this.moveCloseEndFlag = false;
        this.moveOpenEndFlag = false;
        for (int i = 0, n = BattleCharacterList.players.Count; i < n; i++) {
            PlayerCharacter _player = BattleCharacterList.players[i];
            StartCoroutine(this.StageClearMove(_player));
        }
    }
    // 次ステージへ移動
    private IEnumerator StageClearMove(PlayerCharacter player) {
        if(isBattleInitError) yield break;

        // A local player who is dead when the move starts gets the continue dialog closed, and the
        // continue timer loop is stopped.
        if (player.isMe && player._isDead ) {
            DialogManager.Close();
            this.continueReviveFlag = true;
            this.continueTimerLabel.text = "10";
        }

        // Players stay invincible for the whole move; StageOpenMove lowers this to 0.4 on arrival.
        player.invincibleTime = 100;

        // 次のバトルの背景ロードの待ち時間
        yield return new WaitForSeconds(2.0f);

        // Playerの削除タイミングで取得に失敗する場合がある

        if (player == null || player.seed == null) {
            // A player removed during the 2 s wait still registers the curtain delegate so the
            // close can finish.
            this.EndStageClearMoveCertainly(player);
            yield break;
        }

        // Remote players who never intruded take no part in the move.
        if ( !player.isMe && !player._Intruded ) {
            yield break;
        }

        // The wave UI calls StageOpen for this player when the opening half of the move begins.
        this.waveUIController.SetDelegate(() =>
        {
            this.StageOpen(player);
        }, player);
        // Living players face right, take over their movement and stop network sync so the
        // scripted walk is not overwritten.
        if( !player._isDead ) {
            player._direction = 1;
            player.isMoveOverwritted = true;
            player.networkCharacter.noSynchro = true;
            player._SkillSwitcher._CurrentActiveSkillFx._Fsm.SendEvent( (int)StateEventID.CHAR_S_DEFAULT );
            player._fsm.SendEvent( (int)StateEventID.CHAR_A_HOLD_OUT );
        }

        float distance = 0.0f;
        bool curtainFlag = false;
        // Every player walks toward x = 60 on its own row.
        Vector3 targetPos = new Vector3(60, player.actualTransform.position.y, player.actualTransform.position.z);

        while (true){
            if (player == null || player.seed == null) {
                curtainFlag = true;
                this.EndStageClearMoveCertainly(player);
                break;
            }
            if (this.moveCloseEndFlag){
                break;
            }
            // distance grows by 6 per second, so the local player's curtain starts after about
            // 1.17 s (distance > 7); its callback sets moveCloseEndFlag, which ends every player's
            // loop. Remote players hand off to the curtain delegate on their first frame.
            distance += (Time.deltaTime * 6);
            if( !player._isDead ) {
                player.actualTransform.position = Vector2.MoveTowards(player.actualPosition, targetPos, _MoveSpeed);
            }
            // カーテン
            if( distance > 7 && player.isMe && !curtainFlag ) {
                curtainFlag = true;
                this.curtainController.StartEffect(() =>
                {
                    this.enemyAlartFlag = false;
                    this.moveCloseEndFlag = true;
                    this.waveUIController.StartWaveUI();
                    SkillManager.instance.CancelAttackSkillFxForAllPlayer();
                });
             }
            else if( !player.isMe && !curtainFlag ) {
                curtainFlag = true;
                this.EndStageClearMoveCertainly(player);
            }
            yield return 0;
        }

        // After the walk-off the stage manager waits for the next stage, and the local client
        // removes leftover drops and coins.
        _Sm._InitialWaitState = true;
        distance = 1.0f;
        if (player.isMe) {
            DropManager.instance.RemoveDropItems();
            SingletonMonoBehaviour<CoinManager>.instance.RemoveScatteredCoins();
        }
    }

    /// <summary>
    /// For a remote player the curtain is given a delegate that also ends the close phase; for the
    /// local player nothing is registered here.
    /// </summary>
    protected void EndStageClearMoveCertainly( PlayerCharacter player ) {
        if ( !player.isMe ) {
            this.curtainController.SetOtherPlayerDelegate(() =>
            {
                this.enemyAlartFlag = false;
                this.moveCloseEndFlag = true;
            });
        }
    }


    // WaveMap移動演出
    private void StageOpen(PlayerCharacter player) {
        // The local player's arrival ends the curtain and starts the open phase; every player then
        // walks into its slot.
        if (player.isMe) {
            this.curtainController.EndEffect();
            this.moveCloseEndFlag = true;
            this.moveOpenEndFlag = false;
        }

        StartCoroutine( this.StageOpenMove( ( player ) ) );
    }

    /// <summary>
    /// Walks a player into its start slot for the new stage and returns control to it on arrival.
    /// </summary>
    private IEnumerator StageOpenMove(PlayerCharacter player) {
        if (player == null || player.seed == null) {
            yield break;
        }

        // A remote player who never intruded just gets network sync back.
        if ( !player.isMe && !player._Intruded ) {
            player.networkCharacter.noSynchro = false;
            yield break;
        }

        player.SkeletonRenderEnable = true;

        Vector3 targetPos = new Vector3();
        // A player number outside 1–4 leaves the target at the zero vector.
        if (player.playerNumber == 1) {
            targetPos = _PlayerPos1;
        } else if(player.playerNumber == 2) {
            targetPos = _PlayerPos2;
        } else if(player.playerNumber == 3) {
            targetPos = _PlayerPos3;
        } else if(player.playerNumber == 4) {
            targetPos = _PlayerPos4;
        }

        // Living players start 10 units left of the slot and walk in; dead players are placed on
        // the slot in the died state.
        if( !player._isDead ) {
            player.actualTransform.position = new Vector2(targetPos.x - 10, targetPos.y);
            player._fsm.SendEvent( (int)StateEventID.CHAR_A_HOLD_OUT );
            player._direction = 1;
            player.isMoveOverwritted = true;
        }
        else {
            player.actualTransform.position = targetPos;
            player._fsm.SendEvent( (int)StateEventID.CHAR_A_DIED_NOW );
        }

        // One frame passes before the tween, so the player is checked again afterwards.
        yield return null;

        if (player == null || player.seed == null) {
            yield break;
        }

        float dist = Vector2.Distance( player.actualTransform.position, targetPos );
        // Duration = distance / (_MoveSpeed × 50): 10 units at 0.15 take 10 / 7.5, about 1.33 s.
        LTDescr tween = LeanTween.move( player.seed.gameObject, targetPos, dist / ( _MoveSpeed * 50) );
        tween.setOnUpdate( ( float delta ) =>
        {
            // A remote player whose network side asks to resume sync leaves the tween early with
            // sync restored and short invincibility.
            if ( ( player != null ) && ( !player.isMe ) && ( player.networkCharacter.isRequestedLetNoSynchroBeFalse ) ) {
                if ( !player._isDead ) {
                    player._fsm.SendEvent( (int)StateEventID.CHAR_A_WAIT );
                }
                else
                {
                    player._fsm.SendEvent( (int)StateEventID.CHAR_A_DIED_NOW );
                }
                player.networkCharacter.noSynchro = false;
                player.networkCharacter.isRequestedLetNoSynchroBeFalse = false;
                player.isMoveOverwritted = false;
                player.invincibleTime = 0.4f;
                tween.cancel();
            }
        } ).setOnComplete( () =>
        {
            // On arrival the scripted move ends; a dead local player restarts the failure flow,
            // and a living local player regains control 0.4 s later, tells the others the
            // transition is over and sets moveOpenEndFlag, which makes the master reopen the room.
            if ( player != null ) {
                player.isMoveOverwritted = false;
                if (!player._isDead) {
                    player._fsm.SendEvent( (int)StateEventID.CHAR_A_WAIT );
                } else {
                    player._fsm.SendEvent( (int)StateEventID.CHAR_A_DIED_NOW );
                    if (player.isMe) {
                        GameCoreRoot.instance.StartCoroutine(this.QuestFailed());
                    }
                }
                player.invincibleTime = 0.4f;

                if (player.isMe) {
                    CoroutineExtensions.WaitThenCallbackRoutine( this, 0.4f, () =>
                    {
                        player.dontMove = false;
                        SingletonMonoBehaviour<VirtualPad>.instance.ResetParameter();
                    } );
                    player.networkCharacter.noSynchro = false;
                    player.photonView.RPC("OnEndOfStageTransition", PhotonTargets.Others);
                    this.moveOpenEndFlag = true;
                }
            }
        } );
    }


    /// <summary>
    /// Set by KyouseiBattleClear; it also makes GetDamageContestLimitTime return "00:00".
    /// </summary>
    private bool isForcingBattleClear = false;

    /// <summary>
    /// Only the master acts, and only once; the RPC runs ForcingBattleClear on every client,
    /// including this one.
    /// </summary>
    public void KyouseiBattleClear()
    {
        if ( isForcingBattleClear == false && PhotonNetwork.isMasterClient ) {
            isForcingBattleClear = true;
            photonView.RPC( "ForcingBattleClear", PhotonTargets.All );
        }
    }

    /// <summary>
    /// Runs on every client; outside a damage contest it does nothing, otherwise it records player
    /// names, sends the CLEAR report at once and marks the battle cleared (the status change acts
    /// only on the master).
    /// </summary>
    [PunRPC]
    public void ForcingBattleClear()
    {
        if ( ( SingletonPhotonMonoBehaviour<BattleStage>.instance.battleRule ) != BattleRule.damageContest ) {
            return;
        }

        // ここで名前代入をする。
        foreach ( var player in BattleCharacterList.players ) {
            roomDamageNameDic[player.playerNumber] = player._playerName;
        }

        ExecBattleEnd( true );
        BroadcastBattleStatus( GAME_STSTUS.CLEAR );
    }

    /// <summary>
    /// Flips the timer-stop flag and shows its state on the label.
    /// </summary>
    public void TimeStopper() {
        if (this.timerStopFlag) {
            this.timerStopFlag = false;
            timeStopperLabel.text = "タイムストッパーOFF";
        } else {
            this.timerStopFlag = true;
            timeStopperLabel.text = "タイムストッパーON";
        }
    }

    /// <summary>
    /// Static toggles read elsewhere while effects play.
    /// </summary>
    public void SwitchSmokeFxActive() {
        _smokeFxActive = !_smokeFxActive;
    }

    public void SwitchHitFxActive() {
        _hitFxActive = !_hitFxActive;
    }

    /// <summary>
    /// Waits 30 seconds and does nothing else.
    /// </summary>
    protected IEnumerator RetryConnect() {
        yield return new WaitForSeconds(30f);
    }

    // 自プレイヤーを生成します
    public IEnumerator CreatePlayer() {
        // The seed is spawned 1000 units to the left, out of view, until SetStartPos moves it.
        Vector3 pos = Vector3.left * 1000f;
        GameObject seedObj = PhotonNetwork.Instantiate("PlayerSeed", pos, Quaternion.identity, 0);
        seedObj.transform.parent = null;
        seedObj.transform.position = pos;
        PlayerSeed seed = seedObj.GetComponent<PlayerSeed>();
        int viewId = seedObj.GetComponent<PhotonView>().viewID;

        // プレイヤー本体が出来るまで待つ
        while (seed._Player == null) {
            // Yields each frame until the seed has created the player body.
            yield return null;
        }

        Transform playerTransform = seed._Player.gameObject.transform;
        // The body is reparented under the seed with a zero local transform; if that still failed,
        // an error is logged.
        if (playerTransform.parent != seed.transform) {
            playerTransform.parent = seed.transform;
            playerTransform.localPosition = Vector3.zero;
            playerTransform.localRotation = Quaternion.identity;
        }
        if (playerTransform.parent != seed.transform) {
            Debug.LogError("cannot set player parent correctely!!");
        }

        this._playerOwn = seed._Player;
        this._playerOwn.gameObject.tag = "Player";
        // The local player's death goes to OnDeathLocalPlayer, which starts the continue or
        // tutorial revive flow.
        this._playerOwn.Death += this.OnDeathLocalPlayer;
        this._playerOwn.isMe = true;
        this._playerOwn._direction = 1;
        this._playerOwn._UserId = UserDataManager.instance._UserDataCur.t_user.id;
        this._playerOwn.invincibleTime = 100f;
        this._playerOwn.actualTransform.position = pos;
        // Sends this player's stats and equipment to everyone before the ready wait.
        this.CallOnInit(this._playerOwn, viewId);

        // After the player reports ready, it is synced to the area, placed and the fade-in chain
        // starts.
        CoroutineExtensions.WaitThenCallbackRoutine(this, () => this._playerOwn.IsReady, () =>
        {
            this._playerOwn.ChangeAreaSync(true);
            this.SetStartPos();
            this.OnBattleFadeIn();
        });
    }

    // 4つの座標を計算させる
    private void SetUpPlayerInitialPositions() {
        Vector3 left;
        // Slots change only when the local player exists. With the left edge at (-10,0), offset
        // 0.8 and distance 0.8, slots start at (-9.2,0.4), (-9.2,-0.4), (-8.4,1.6) and (-8.4,-1.6)
        // before the height adjustment.
        if (this.GetLeftPos(out left)) {
            Vector3 offset = new Vector3(0, this._PlayerPosOffset_y, this._PlayerPosOffset_y);
            this._PlayerPos1 = left + Vector3.right * (this._OffsetFromLeft * 1.0f) + Vector3.up * 0.5f * this._FormationDist;
            this._PlayerPos2 = left + Vector3.right * (this._OffsetFromLeft * 1.0f) + Vector3.down * 0.5f * this._FormationDist;
            this._PlayerPos3 = left + Vector3.right * (this._OffsetFromLeft * 2.0f) + Vector3.up * 2.0f * this._FormationDist;
            this._PlayerPos4 = left + Vector3.right * (this._OffsetFromLeft * 2.0f) + Vector3.down * 2.0f * this._FormationDist;
            // Each y is replaced by the camera-adjusted height, using the offset once for slots 1
            // and 2, twice for slot 3 and not at all for slot 4.
            this._PlayerPos1.y = this.cameraController.AdjustmentPoint(this._PlayerPos1 + offset).y;
            this._PlayerPos2.y = this.cameraController.AdjustmentPoint(this._PlayerPos2 + offset).y;
            this._PlayerPos3.y = this.cameraController.AdjustmentPoint(this._PlayerPos3 + offset * 2).y;
            this._PlayerPos4.y = this.cameraController.AdjustmentPoint(this._PlayerPos4).y;
            // z copies y, so lower rows sort in front.
            this._PlayerPos1.z = this._PlayerPos1.y;
            this._PlayerPos2.z = this._PlayerPos2.y;
            this._PlayerPos3.z = this._PlayerPos3.y;
            this._PlayerPos4.z = this._PlayerPos4.y;
        }
    }

    /// <summary>
    /// プレイヤーの初期位置を変更する処理
    /// </summary>
    private void SetStartPos() {
        this.SetUpPlayerInitialPositions();
        // The slot number comes from the player's Photon view ID.
        int position = this.PlayerPosSelecter(_playerOwn);
        switch (position) {
            case 1: this._playerOwn.actualPosition = this._PlayerPos1; break;
            case 2: this._playerOwn.actualPosition = this._PlayerPos2; break;
            case 3: this._playerOwn.actualPosition = this._PlayerPos3; break;
            case 4: this._playerOwn.actualPosition = this._PlayerPos4; break;
            default:
                break;
        }

        // Range = movable width / 15, rounded: a 40-wide area gives 3.
        int _Range = ( int )( Math.Abs( Math.Round( _playerOwn.movableRect.size.x / 15 ) ) );
        // A later joiner with teammates in a wide enough area spawns near the furthest-right
        // intruded teammate, at a random x between that x − 5 and x − 2, but only when that
        // teammate is more than 12 units past the left edge.
        if ( ( !this.startBattleStageClearRPCFlag ) && ( !PhotonManager.isFirstClient ) && ( BattleCharacterList.players.Count > 1 && _Range > 1 ) ) {
            float x = this._playerOwn.movableRect.xMin;
            // 相棒が先に進んでいる場合は相棒の近くから出る

            for ( int i = 0, n = BattleCharacterList.players.Count; i < n; i++ ) {
                PlayerCharacter _playerTmp = BattleCharacterList.players[i];
                if ( ( this._playerOwn != _playerTmp ) && ( _playerTmp._Intruded ) ) {
                    if ( x < _playerTmp.actualPosition.x ) {
                        x = _playerTmp.actualPosition.x;
                    }
                }
            }
            if ( x > this._playerOwn.movableRect.xMin + 12 ) {
                this._playerOwn.actualPosition = new Vector3(
                    UnityEngine.Random.Range(x - 2, x - 5),
                    this._playerOwn.actualPosition.y,
                    this._playerOwn.actualPosition.z
                );
            }
        }

        // Marks the seed as placed; the camera then follows the player.
        this._playerOwn.seed._PositionSet = true;

        // プレイヤー生成されたので追従開始
        SingletonExecInEditNoLateUpdate<CameraController>.instance.target = this._playerOwn.gameObject;
    }

    /// <summary>
    /// Only the local player's death counts: in area 99 it is revived after 1.5 s; elsewhere the
    /// first death starts QuestFailed, and continueFlag blocks repeats until it is reset.
    /// </summary>
    private void OnDeathLocalPlayer(CharacterComponent character ) {

        if ( character == this._playerOwn ) {
            if ( UserDataManager._AreaId == 99 ) {
                StartCoroutine( this.RealivePlayer() );
            }
            else {
                if ( this.continueFlag ) {
                    return;
                }
                this.continueFlag = true;
                this.continueReviveFlag = false;
                GameCoreRoot.instance.StartCoroutine( this.QuestFailed() );
            }
        }
    }

    /// <summary>
    /// Revives in place with full HP after 1.5 seconds, with no cost.
    /// </summary>
    private IEnumerator RealivePlayer() {
        yield return new WaitForSeconds( 1.5f );
        this._playerOwn._isDead = false;
        this._playerOwn._fsm.SendEvent( (int)StateEventID.CHAR_A_DEFAULT );

        SetMaxHp();
    }

    /// <summary>
    /// Only after a win: the local player walks to its win position once it has intruded.
    /// </summary>
    private void AfterIntrusion() {
        if (!WIN_LAST_BATTLE_FLAG) {
            return;
        }
        for (int i = 0, n = BattleCharacterList.players.Count; i < n; i++) {
            int position = PlayerPosSelecter(BattleCharacterList.players[i]);
            if (BattleCharacterList.players[i].isMe) {
                StartCoroutine(PlayerMoveWin(BattleCharacterList.players[i], position));
            }
        }
    }

    /// <summary>
    /// Plays the win sequence: freezes the local player, buries corpses, locks the menu and back
    /// button, walks everyone to their win spots, plays the jingle and waits in ExitBattle for the
    /// result screen.
    /// </summary>
    private void BattleClear() {
        SingletonMonoBehaviour<StageEffectController>.instance.ClearEffctAll();
        // Saves the exit position from EnemySymbol for after the battle.
        PlayerPrefsX.SetVector3("playerPos", EnemySymbol.gExitWinPos);
        SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUIWindow("BattleClear()");
		this._playerOwn.dontMove = true;
        // 敵を埋める
        this._Sm.BuryCorpses();
        DialogManager.Close();
        this.menuButtonCollider.enabled = false;
        SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate(
          new Action(() =>
          {
              return;
          }));

        // Static, so AfterIntrusion can replay the win walk for a player who intrudes afterwards.
        WIN_LAST_BATTLE_FLAG = true;
        for (int i = 0, n = BattleCharacterList.players.Count; i < n; i++) {
            int position = PlayerPosSelecter(BattleCharacterList.players[i]);
            StartCoroutine(PlayerMoveWin(BattleCharacterList.players[i], position));
        }

        QuestManager.Instance.BattleClear(true);

        SingletonMonoBehaviour<StageEffectController>.instance.PlayEffect( "Battle_clear" );
        // ・ファンファーレが終わるまでは他のアナウンスが重ねて再生されないように制御する
        // ・バトルクリア時のファンファーレ再生中にゲームオーバーが発生した場合は、ファンファーレを最後まで再生し、BGM再開は行わない
        SingletonMonoBehaviour<SoundManager>.instance.StopBGM();
        // After the jingle, BGM 20 starts only if no other BGM is playing by then.
        SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(
          2,
          () =>
          {
              if ( !SingletonMonoBehaviour<SoundManager>.instance.isPlayingBGM ) {
                  SingletonMonoBehaviour<SoundManager>.instance.PlayBGM(20);
              }
          },// 教会BGM
          0.25f);
        StartCoroutine(ExitBattle());
    }

    /// <summary>
    /// Left edge at mid-height of the player's movable rect; a rect centered at (0,0), 20 wide,
    /// gives (-10,0). It returns false with zero when there is no local player.
    /// </summary>
    private bool GetLeftPos(out Vector3 aPos) {
        aPos = Vector3.zero;
        if (!this._playerOwn) {
            return false;
        }
        aPos = (Vector3)this._playerOwn.movableRect.center + Vector3.left * (this._playerOwn.movableRect.size.x * 0.5f);
        return true;
    }

    /// <summary>
    /// Same as GetLeftPos but for the right edge.
    /// </summary>
    private bool GetRightPos(out Vector3 aPos) {
        aPos = Vector3.zero;
        if (!this._playerOwn) {
            return false;
        }
        aPos = (Vector3)this._playerOwn.movableRect.center + Vector3.right * (this._playerOwn.movableRect.size.x * 0.5f);
        return true;
    }

    /// <summary>
    /// Editor gizmos: red spheres for the next wave's enemies and blue for the current wave;
    /// nothing is drawn on the last wave of a stage or without stage data.
    /// </summary>
    private void OnDrawGizmos() { // 敵位置に仮表示
        if (_Sm == null || _Sm._StartResult == null || _Sm._StartResult.stage_list == null || _Sm._CurrentStageCount > _Sm._StartResult.stage_list.Length - 1) {
            return;
        }
        StageList currentStage = _Sm._StartResult.stage_list[_Sm._CurrentStageCount];
        if (_Sm._CurrentWaveCount + 1 > currentStage.waves.Length - 1) {
            return;
        }
        Waves nextWave = currentStage.waves[_Sm._CurrentWaveCount + 1];
        for (int i = 0, iMax = nextWave.enemies.Length; i < iMax; i++) {
            Enemies2 enemy = nextWave.enemies[i];
            Gizmos.color = ColorEx.red;
            Gizmos.DrawWireSphere(enemy.vecPos, 1.0f);
        }

        Waves currentWave = currentStage.waves[_Sm._CurrentWaveCount];
        for (int i = 0, iMax = currentWave.enemies.Length; i < iMax; i++) {
            Enemies2 enemy = currentWave.enemies[i];
            Gizmos.color = ColorEx.blue;
            Gizmos.DrawWireSphere(enemy.vecPos, 1.0f);
        }
    }

    /// <summary>
    /// Walks a living player to a win spot with network sync off; dead players count as finished at
    /// once.
    /// </summary>
    private IEnumerator PlayerMoveWin(PlayerCharacter player, int playerNumber) {
        player.networkCharacter.noSynchro = true;
        player.networkCharacter.enabled = false;
        if ( !player._isDead ) {
            Vector3 targetPos = new Vector3();
            // width is the camera view span from _Left to _Right.
            float width = Math.Abs( SingletonExecInEditNoLateUpdate<CameraController>.instance._Left - SingletonExecInEditNoLateUpdate<CameraController>.instance._Right );
            float targetX = 0.0f;
            // When the movable rect is narrower than the view, spots are measured from its left
            // edge (odd players at 17 % of the width, even at 10 %); otherwise back from the right
            // edge by 82 % or 90 %. Width 18 with min.x 0 gives 3.06 and 1.8.
            if ( SingletonExecInEditNoLateUpdate<CameraController>.instance.movableRect.width < width ) {
                if ( playerNumber % 2 != 0 ) {
                    targetX = SingletonExecInEditNoLateUpdate<CameraController>.instance.MovableArea.min.x + ( width * 0.17f );
                }
                else {
                    targetX = SingletonExecInEditNoLateUpdate<CameraController>.instance.MovableArea.min.x + ( width * 0.10f );
                }
            }
            else {
                if ( playerNumber % 2 != 0 ) {
                    targetX = SingletonExecInEditNoLateUpdate<CameraController>.instance.MovableArea.max.x - ( width * 0.82f );
                }
                else {
                    targetX = SingletonExecInEditNoLateUpdate<CameraController>.instance.MovableArea.max.x - ( width * 0.90f );
                }
            }
            // x comes from the win spot, y and z from the player's start slot row.
            if ( playerNumber == 1 ) {
                targetPos = new Vector3(targetX, _PlayerPos1.y, _PlayerPos1.y);
            } else if(playerNumber == 2) {
                targetPos = new Vector3(targetX, _PlayerPos2.y, _PlayerPos2.y);
            } else if(playerNumber == 3) {
                targetPos = new Vector3(targetX, _PlayerPos3.y, _PlayerPos3.y);
            } else if(playerNumber == 4) {
                targetPos = new Vector3(targetX, _PlayerPos4.y, _PlayerPos4.y);
            }

            player._fsm.SendEvent( (int)StateEventID.CHAR_S_WIN );
            if ( player.actualTransform.position.x >= targetPos.x ) {
                player._direction = -1;
            }
            else {
                player._direction = 1;
            }
            this.StartCoroutine(this.MoveCamera(width));
            // The player is recorded in movedPlayer only when the 1.5 s tween completes, which
            // releases ExitBattle.
            LeanTween.move( player.seed.gameObject, targetPos, 1.5f ).setOnComplete( () =>
            {
                this.movedPlayer.Add( player.photonView.viewID );
                player._PlayerEvents.currentChildMachine.enabledState.SendEvent( -10 );
                player._direction = 1;
                if ( player.isMe ) {
                    player.PlayRandomVoice( RandomVoiceInfo.RANDOM_KEYS.PC_WIN );
                }
            } );
            yield return null;
        }
        else {
            this.movedPlayer.Add( player.photonView.viewID );
        }
    }

    /// <summary>
    /// Shifts the camera offset to width / 3 in 0.1 steps, e.g. up to 6 for width 18; the loop has
    /// no yield, so it all happens in one frame, and nothing happens when the movable rect is
    /// narrower than the view.
    /// </summary>
    private IEnumerator MoveCamera(float width) {
        if (SingletonExecInEditNoLateUpdate<CameraController>.instance.movableRect.width < width) {
            yield break;
        }

        while (true) {
            if (SingletonExecInEditNoLateUpdate<CameraController>.instance._OffsetX < width / 3) {
                SingletonExecInEditNoLateUpdate<CameraController>.instance._OffsetX += 0.1f;
            } else {
                yield break;
            }
        }
    }

    /// <summary>
    /// Opens the continue confirm only if the battle is not cleared, enough time remains and no
    /// retire has started; CheckContinueTime may itself start a retire. The timer then runs unless
    /// retiring.
    /// </summary>
    private IEnumerator QuestFailed() {
        if ( !this._IsBattleClear && this.CheckContinueTime() && !this.battleRetireFlag ) {
			DialogManager.CloseBattleMenu();
			DialogManager.OpenContinueConfirm( getChests );
		}
		if (!battleRetireFlag)
		{
			StartCoroutine(StartContinueTimer());
		}
        yield break;
    }

    // コンティニュー可能な残り時間か判定
    public bool CheckContinueTime() {
        // The limit string loses its colons and is read as a number, so "01:15" becomes 115 and
        // "00:29" becomes 29; only under 30 seconds fails. A failure opens a dialog and starts a
        // retire with a 2 s dialog delay.
        string _time = _Sm.GetBattleTimeLimitEx( this._StartTime );
        int time = _time.Replace(":", string.Empty).ToInt();
        if ( time < 30 ) {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);

            DialogManager.OpenDialogOneButton(
              "コンテニューできません",
              "バトルのプレイ時間が残り30秒未満の場合、\nコンティニューはできません。",
              "OK",
              delegate {
                  SingletonMonoBehaviour<SoundManager>.instance.PlaySE(
                    1,
                    1);
                  DialogManager.Close();
              },
              null);
            this.BattleRetire(2);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Counts 10 down to 0 in whole UnixTime steps while checking the time limit each frame;
    /// reaching 0 or a battle clear closes dialogs and retires unless the player was revived, is
    /// retiring or an API call is running.
    /// </summary>
    private IEnumerator StartContinueTimer() {
        this.continueTimerLabel.transform.parent.gameObject.SetActive(true);
        this.continueReviveFlag = false;
        this.startTime = UnixTime.Now();
        long nowTime = UnixTime.Now() - this.startTime;
        while ( !this.continueReviveFlag ) {
            nowTime = UnixTime.Now() - this.startTime;
            if (nowTime <= 10) {
                this.continueTimerLabel.text = (10 - (int)nowTime).ToString();
            }
            if ( !this.CheckContinueTime() ) {
                yield break;
            }
            // The remaining value is an int, so "≤ 0.5" is the same as "≤ 0" and both checks fire
            // on the same frame.
            if ( ( 10-(int)nowTime <= 0.5f ) || ( this._IsBattleClear ) ) {
                DialogManager.CloseAll();
            }
            if ( (10-(int)nowTime <= 0) || ( this._IsBattleClear ) ) {
                this.continueTimerLabel.text = "0";
                if ( ( !this.continueReviveFlag ) && ( !this.battleRetireFlag ) && ( !GameApiManager.instance.ApiConnectingFlag ) )
                {
                    this.BattleRetire();
                }
                yield break;
            }
            yield return 0;
        }
        this.continueTimerLabel.transform.parent.gameObject.SetActive(false);
        this.continueFlag = false;
    }

    /// <summary>
    /// Pays for a revive with the history id and a rising cost; on success the player is restored,
    /// skills restart and any deferred battle end runs, and on failure a dialog leads to retire.
    /// </summary>
    public void BattleContinueYes() {
        if ( this.battleRetireFlag )
        {
            return;
        }
        ApiBattleRevenge _abr = new ApiBattleRevenge();
        // 回数に応じて毎回回復消費増やします。
        int continueCount_tmp = this.continueCount + 1;
        // Cost is the continue count plus one while under the limit, else the limit: 0 → 1, 3 → 4,
        // 4 → 5, 9 → 5.
        int costDia = ( this.continueDiaLimit > continueCount_tmp ) ? continueCount_tmp : 5;
        this.continueFlag = false;
        _abr.SendRequest(
          this._HistoryId,
          costDia,
          delegate
          {
              DialogManager.Close();
              this.continueFlag = false;
              this.continueReviveFlag = true;
              this.continueTimerLabel.transform.parent.gameObject.SetActive( false );
              this._playerOwn._isDead = false;
              this._playerOwn.CallOnDeadFlagSync( false );
              this._playerOwn._fsm.SendEvent( (int)StateEventID.CHAR_A_DEFAULT );
              // Only the master's broadcast takes effect; other clients pick the status up from
              // sync.
              this.BroadcastBattleStatus( GAME_STSTUS.PLAYING );
              SetMaxHp();
              SingletonMonoBehaviour<SkillMeter>.instance.Charge( 1.0f );
              SingletonMonoBehaviour<SkillManager>.instance.StartBattle();
              foreach ( var player in BattleCharacterList.players ) {
                  SingletonMonoBehaviour<SkillManager>.instance.OnPlayerJoin( player );
              }

              BattleResultRanking.instance.CountSupportScore(_playerOwn, 15);

              this._playerOwn.dontMove = false;
              this._playerOwn.networkCharacter.noSynchro = false;
              // Runs a battle end that arrived while this player was dead.
              if ( this._BattleEndCallBack != null ) {
                  this._BattleEndCallBack();
              }
              this.continueCount++;
              this._playerOwn.PlayRandomVoice( RandomVoiceInfo.RANDOM_KEYS.PC_CONTINUE );

              var _event = new TapJoyEvent.BattleContinue();
              _event.SetQuestId( UserDataManager.Quest.quest_id );
              _event.SetNumberCoreStoneUsed( costDia );
              _event.SetStart();
              TapJoyManager.StackCustomEvent( _event );

              TapJoyManager.SendAllCustomEvent();

          },

          delegate
          {
              DialogManager.Close();
              this.continueReviveFlag = false;
              SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
              parts_dialog_base msg =
                DialogManager.OpenDialogOneButton(
                  "コンティニューできません",
                  "コアストーンが不足しています。",
                  "OK",
                  delegate {
                      SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                      if ( !this.battleRetireFlag ) {
                          this.BattleRetire();
                      }
                  },
                  null);
              msg.SetShowCloseButton(false);
          });
    }

    /// <summary>
    /// Confirms leaving; yes retires unless a retire is already running, and no reopens the
    /// continue confirm with the same chest list.
    /// </summary>
    public void BattleContinueNo() {
        DialogManager.Close();
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);
        parts_dialog_base _pdb = DialogManager.OpenDialogTwoButton(
          "タウンに帰る",
          "タウンに帰ります、よろしいですか？\n\n[d54838]※タウンに帰ると、このバトルで獲得したアイテムは消滅します[-]",
          "はい",
          "いいえ",
          delegate {
              DialogManager.Close();
              SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
              if ( !this.battleRetireFlag ) {
                  this.BattleRetire();
              }
          },
          delegate {
              DialogManager.Close();
              SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);
              DialogManager.OpenContinueConfirm( getChests );
          },
          null);

        _pdb.SetShowCloseButton(false);
    }

    /// <summary>
    /// waitCloseDialog delays closing dialogs; tutorialRetireFlag picks the flag value the retire
    /// API gets after the report.
    /// </summary>
    public void BattleRetire( float waitCloseDialog = 0, bool tutorialRetireFlag = true ) {
        StartCoroutine(this.StartRetire( waitCloseDialog, tutorialRetireFlag ) );
    }

    private IEnumerator StartRetire(float waitCloseDialog, bool tutorialRetireFlag )
    {
		// A living local player cannot retire this way; the coroutine ends at once.
		if (!_playerOwn._isDead)  yield break;

		this.battleRetireFlag = true;
		this.CallOnStatusSync(null);

		// A player alone in the room marks the battle KILL so it is closed to newcomers.
		if (PhotonNetwork.playerList.Length == 1) 
		{
			BroadcastBattleStatus (GAME_STSTUS.KILL);
		}

		this.continueTimerLabel.transform.parent.gameObject.SetActive(false);
		CoroutineExtensions.WaitThenCallbackRoutine (this, waitCloseDialog, () => {
			GameApiManager.instance.QueueClear ();
			DialogManager.CloseAll();
		});

		SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(5, null, -1f);
		// After the fail effect the RETIRE report is sent, the quest is exited and the login bonus
		// check scene is loaded.
		SingletonMonoBehaviour<StageEffectController>.instance.PlayEffect( "Quest_fail", () =>
		{
			ApiBattleReport(END_STSTUS.RETIRE, tutorialRetireFlag);
			SingletonExecInEdit<DialogManager>.instance._PartsDialogBasePrefab.SetShowCloseButton(true);
			UserDataManager.instance.ExitQuest();
			SceneManager.LoadLoginBonusCheck( null );
		} );
    }

    /// <summary>
    /// Restores HP to its maximum; used by both the tutorial revive and paid continues.
    /// </summary>
    private void SetMaxHp() {
        this._playerOwn._BattleParam.hp = this._playerOwn._BattleParam.hp_max;
    }

    /// <summary>
    /// Builds the init payload with level, equipment, looks and skills and applies it to the player
    /// on every client.
    /// </summary>
    private void CallOnInit(PlayerCharacter player, int viewId) {
        Dictionary<string, object> data = new Dictionary<string, object>();

        player.seed.playerName = UserDataManagerBase.t_user.titleName;
        player.SetLv( UserDataManagerBase.t_user.level );

        // ステータスを更新させる
        UserDataManager.instance.UpdateBattleParam(true);

        data["battle_param_base"] = UserDataManager.instance._BattleParamBase.ToJson();
        data["_UserId"] = player._UserId.ToString();
        data["name"] = UserDataManagerBase.t_user.titleName;
        data["lv"] = UserDataManagerBase.t_user.level;
        data["equip_main"] = UserDataManager.equipMain.equip_id;
        data["equip_sub"] = UserDataManager.equipSub.equip_id;
        data["equip_body"] = UserDataManager.equipBody.equip_id;
        data["equip_head"] = UserDataManager.equipHead.equip_id;
        data["equip_dress_body"] = UserDataManager.GetEquipDressBodyId();
        data["equip_dress_head"] = UserDataManager.GetEquipDressHeadId();

        data["main_equip_int_type"] = UserDataManager.equipMain.GetEquipTypeInt();
        data["sub_equip_int_type"] = UserDataManager.equipSub.GetEquipTypeInt();
        data["head_equip_int_type"] = UserDataManager.equipHead.GetEquipTypeInt();
        data["body_equip_int_type"] = UserDataManager.equipBody.GetEquipTypeInt();

        data["hair"] = UserDataManager.hair;
        data["face"] = UserDataManager.face;
        data["voice"] = UserDataManager.voice;
        data["gender"] = UserDataManager.instance._UserDataCur.t_user_character.gender;
        player.networkCharacter.InitOwnPhotonPlayerProperty();

        // アクティブスキル
        TUserEquip main = UserDataManager.equipMain;
        // The main weapon needs at least one slot with active_flag 1, because LINQ First throws
        // when none matches.
        TUserEquipSlot activeSlot = main.GetEquipSlotListAll().First(s => s.active_flag == 1);
        List<string> list = new List<string>();
        // Active skill as "skillId:level"; passive slots (active_flag 2 or 3) become a
        // comma-joined "skillId:level:slotNo" list, e.g. "301:2:1,305:1:2".
        data["equip_main_active_skill_id"] = main.GetActiveSkillId().ToString() + ":" + activeSlot.lv.ToString();

        // パッシブスキル
        var passiveSkillIds = main.GetEquipSlotListAll().Where( s => s.active_flag == 2 || s.active_flag == 3 );
        foreach ( var s in passiveSkillIds ) {
            list.Add( s.skill_id.ToString() + ":" + s.lv.ToString() + ":" + s.no.ToString() );
        }
        data["equip_main_passive_skill_ids"] = string.Join( ",", list.ToArray() );

        // サブウエポン
        if ( UserDataManager.equipSub.equip_id > 10000000 ) {
            TUserEquip sub = UserDataManager.equipSub;
            activeSlot = sub.GetEquipSlotListAll().First( s => s.active_flag == 1 );
            data["equip_sub_active_skill_id"] = sub.GetActiveSkillId().ToString() + ":" + activeSlot.lv.ToString();

            var passiveSkillIds2 = sub.GetEquipSlotListAll().Where( s => s.active_flag == 2 || s.active_flag == 3 );
            list.Clear();
            foreach ( var s in passiveSkillIds2 ) {
                list.Add( s.skill_id.ToString() + ":" + s.lv.ToString() + ":" + s.no.ToString() );
            }
            data["equip_sub_passive_skill_ids"] = string.Join( ",", list.ToArray() );
        }

        // 頭
        if ( UserDataManager.equipHead.id > 0 ) {
            var passiveSkillIds2 = UserDataManager.equipHead.GetEquipSlotListAll().Where( s => s.active_flag == 2 || s.active_flag == 3 );
            list.Clear();
            foreach ( var s in passiveSkillIds2 ) {
                list.Add( s.skill_id.ToString() + ":" + s.lv.ToString() + ":" + s.no.ToString() );
            }
            data["equip_head_passive_skill_ids"] = string.Join( ",", list.ToArray() );
        }

        // 体
        if ( UserDataManager.equipBody.id > 0 ) {
            var passiveSkillIds2 = UserDataManager.equipBody.GetEquipSlotListAll().Where( s => s.active_flag == 2 || s.active_flag == 3 );
            list.Clear();
            foreach ( var s in passiveSkillIds2 ) {
                list.Add( s.skill_id.ToString() + ":" + s.lv.ToString() + ":" + s.no.ToString() );
            }
            data["equip_body_passive_skill_ids"] = string.Join( ",", list.ToArray() );
        }

        data["viewId"] = viewId.ToString();

        // Offline the init runs locally; online a buffered RPC also reaches players who join
        // later.
        if ( PhotonNetwork.offlineMode ) {
            player.OnInit(data);
        }
        else {
            player.photonView.RPC("OnInit", PhotonTargets.AllBuffered, data);
        }
    }

    /// <summary>
    /// The loading overlay never shows offline.
    /// </summary>
    private void ShowLoadingDialog( bool show ) {

        if ( this.loadingDialog != null ) {
            this.loadingDialog.SetActive( show && !PhotonNetwork.offlineMode );
        }
    }

    /// <summary>
    /// Hides the loading overlay before showing the message.
    /// </summary>
    private void ShowMessageDialog( string message, EventDelegate.Callback onClick = null ) {
        this.ShowLoadingDialog( false );
        if ( this.messageDialog != null ) {
            this.messageDialog.Show( message, onClick );
        }
    }

    /// <summary>
    /// Returns to the battle map scene.
    /// </summary>
    private void OnBattleResult()
    {
        SceneManager.LoadBattleMapScene();
    }
        
    /// <summary>
    /// Blocks UI input for 0.3 s; in area 99 it only plays a sound, elsewhere it opens the battle
    /// menu.
    /// </summary>
    public void ShowMenuDialog()
    {
        SingletonExecInEdit<UiManager>.instance.SetBlocker(true);
        CoroutineExtensions.WaitThenCallbackRoutine( GameCoreRoot.instance, 0.3f, () =>
        {
            SingletonExecInEdit<UiManager>.instance.SetBlocker(false);
        });
        if ( UserDataManager._AreaId == 99 ) {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);
        }
        else {
            // チュートリアル以外は有効
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
            DialogManager.OpenBattleMenu();
        }
    }

    /// <summary>
    /// Sends a "rare" command through PhotonManager.
    /// </summary>
    public void OnClickRare() {
        PhotonManager.SendCommand("rare");
    }

    /// <summary>
    /// Sends a "help" command through PhotonManager.
    /// </summary>
    public void OnSendHelp() {
        PhotonManager.SendCommand("help");
    }

    /// <summary>
    /// Polls every frame until every player's view ID is in movedPlayer, then hides the controls
    /// and opens the result panel and ranking.
    /// </summary>
    private IEnumerator ExitBattle() {
        bool isMoving = true;
        while (isMoving) {
            int movingCount = 0;
            foreach (var player in BattleCharacterList.players) {
                if ( ( !this.movedPlayer.Contains( player.photonView.viewID ) ) ) {
                    movingCount++;
                }
            }
            if (movingCount > 0) {
                yield return null;
            } else {
                isMoving = false;
            }
        }
        atackButtons.SetActive(false);
        virtualPad.SetActive(false);
        panelResultNewUI.SetActive(true);
        StartCoroutine( this.SetResult1State() );

        BattleResultRanking.instance.StartRanking();

        PanelComboGuide.instance.gameObject.SetActive(false);

    }

    /// <summary>
    /// Sets the result panel's first state one frame after it is activated.
    /// </summary>
    private IEnumerator SetResult1State()
    {
        yield return 0;
        var p = panelResultNewUI.GetComponent<PanelNewResult>();
        p.SetResult1State();

    }

    // 敵の行動を止める
    public void ToIdleAllCharacter() {
        // Only the master stops the local player and all enemies.
        if ( PhotonNetwork.isMasterClient ) {
            _playerOwn._fsm.SendEvent( (int)StateEventID.CHAR_A_WAIT );
            SingletonMonoBehaviour<EnemyManager>.instance.ToIdleAllEnemy();
        }
    }

    /// <summary>
    /// Compares the timer label text: the first "00:30" closes the room and plays the alert, and
    /// "00:00" starts WaitTimeUp; both depend on ShowTimer having written that second.
    /// </summary>
    private void CheckTime() {
        if (this._Sm.isNoTimeLimit) {
            return;
        }
        if (_Timer.text.Equals("00:30") && !battleAlartFlag )
        {
			LobbyClose ();
            SingletonMonoBehaviour<StageEffectController>.instance.PlayEffect( "BattleAlart", null, 1, false );
            battleAlartFlag = true;
        }
        if (_Timer.text.Equals("00:00") && !_TimeUpped ) {
            StartCoroutine(WaitTimeUp());
        }
    }

    // 最終ステージの敵が全て倒されていればタイムアップにしない
    private IEnumerator WaitTimeUp() {
        // No time-over when the last stage is already cleared or the stage has no limit.
        if ( this._Sm._IsBattleLast && ( this._Sm._CurrentStageKillCount >= this._Sm._CurrentStageMaxEnemyCount ) ) {
            yield break;
        }
        if (this._Sm.isNoTimeLimit) {
            yield break;
        }

        this._TimeUpped = true;
        this.BroadcastBattleStatus(GAME_STSTUS.TIME_OVER);
        // The online master runs OnTimeUp everywhere by RPC; other clients and offline play run it
        // locally.
        if ( PhotonNetwork.isMasterClient && ( !PhotonNetwork.offlineMode ) ) {
            photonView.RPC("OnTimeUp", PhotonTargets.All);
            yield break;
        }
        this.OnTimeUp();
    }

    /// <summary>
    /// Runs once per client: enemies become invincible, the local player's body is hidden and,
    /// after the fail effect, the TIME_OVER report is sent.
    /// </summary>
    [PunRPC]
    public void OnTimeUp() {
        if (this._IsTimeUp){
            return;
        }
        this._IsTimeUp = true;
        SingletonMonoBehaviour<EnemyManager>.instance.SetInvincibleAllEnemy(100);
        if( this._playerOwn != null ) {
            this._playerOwn._MainBodyGroup.gameObject.SetActive( false );
        }

        DialogManager.Close();
        // ゲームオーバー
        SingletonMonoBehaviour<StageEffectController>.instance.PlayEffect( "Quest_fail", () =>
        {
            this.ApiBattleReport(END_STSTUS.TIME_OVER);
        } );
    }

    // バトル中止ボタンのメソッド
    public void QuestRetireButton() {
        // Confirms quitting; yes fades out, syncs status, closes the room when alone, then either
        // sends the RETIRE report (with the retire flag 0) or, if the end report already
        // succeeded, calls the retire API directly.
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
        DialogManager.OpenDialogTwoButton(
          "クエスト中止",
          "クエストを中止してタウンへ戻ります、よろしいですか？",
          "はい",
          "いいえ",
          delegate {
              this.battleRetireFlag = true;
              DialogManager.Close();
              Panel_NowLoading_Anime_Black.SetFadeOut(() =>
              {
                  return;
              });
              this.CallOnStatusSync(null);

              if ( PhotonNetwork.playerList.Length == 1 ) {
                  BroadcastBattleStatus(GAME_STSTUS.KILL);
              }

              if (battleEndFlag == false) {
                  ApiBattleReport(END_STSTUS.RETIRE, false);
              } else {
                  SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);

                  ApiQuestRetire _aqr = new ApiQuestRetire();
                  _aqr.SendRequest(0,
                                   delegate
                                   {
                                       UserDataManager.instance.ExitQuest();
                                       SceneManager.LoadLoginBonusCheck(null);
                                   }, delegate {
                                       UserDataManager.instance.ExitQuest();
                                       SceneManager.LoadLoginBonusCheck(null);
                                   });
              }
          },
          delegate {
              DialogManager.Close();
              SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);
          },
          null);
    }

    /// <summary>
    /// Sends a chat bubble to every client, including this one.
    /// </summary>
    public void SetChat(int viewId, string chatMessage) {
        Dictionary<string, object> users = new Dictionary<string, object>();
        users["viewId"] = viewId;
        users["chatMessage"] = chatMessage;
        this.photonView.RPC("SyncBattleChat", PhotonTargets.All, users);
    }

    /// <summary>
    /// Shows the bubble over the view ID's character.
    /// </summary>
    [PunRPC]
    public void SyncBattleChat( Dictionary<string, object> data ) {
        SingletonMonoBehaviour<BattleChatManager>.instance.SetFukidasiChat(CollectionUtils.GetInt(data, "viewId"), CollectionUtils.GetString(data, "chatMessage"));
    }

    /// <summary>
    /// Online play disconnects when the app is paused; OnDisconnectedFromPhoton then handles it by
    /// battle status.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {
        if (PhotonNetwork.offlineMode) {
            return;
        }
        if (pauseStatus) {
            PhotonNetwork.Disconnect();
        }
    }

    /// <summary>
    /// Losing focus disconnects online play the same way.
    /// </summary>
    private void OnApplicationFocus(bool focusStatus) {
        if (PhotonNetwork.offlineMode) {
            return;
        }
        if (!focusStatus) {
            PhotonNetwork.Disconnect();
        }
    }

    /// <summary>
    /// syncErrorTime collects mismatch seconds, syncErrorCount counts reports and isRequestsync
    /// blocks new reports until AllExecSync runs.
    /// </summary>
    private float syncErrorTime = 0;
    private int syncErrorCount = 0;
    private bool isRequestsync = false;


    /// <summary>
    /// 5 units after the last death, the manager's active count is compared with the client list; 5
    /// s of mismatch reports once to the master.
    /// </summary>
    private void SyncCheck() {
        if (!_IsBattleReady || _BattleStatus != (byte)GAME_STSTUS.PLAYING || this.lastDeathTime == 0 ||
            this.isRequestsync) {
            return;
        }

        var now = UnixTime.Now();
        if (this.lastDeathTime + 5 <= now) {
            int serverActiveCount = _Sm._ActiveEnemyCount;
            int clientActiveCount = BattleCharacterList.activeEnemies.Count;
            if (serverActiveCount != clientActiveCount) {
                syncErrorTime += Time.deltaTime;
                if (this.syncErrorTime >= 5f) {
                    this.syncErrorTime = 0;
                    this.syncErrorCount++;
                    this.isRequestsync = true;
                    this.CallReportSyncError(this.syncErrorCount);
                }
            } else {
                this.syncErrorTime = 0;
            }
        }
    }

    /// <summary>
    /// The report goes to the master only.
    /// </summary>
    private void CallReportSyncError(int sync_error_count) {
        photonView.RPC("ReportSyncError", PhotonTargets.MasterClient, sync_error_count);
    }

    /// <summary>
    /// Restarts a 5 s delay on each report, so a burst leads to one AllExecSync 5 s after the last
    /// one.
    /// </summary>
    [PunRPC]
    private void ReportSyncError(int sync_error_count) {
        CancelInvoke("CallAllExecSync");
        Invoke("CallAllExecSync", 5f);
    }

    /// <summary>
    /// Asks every client to resync.
    /// </summary>
    private void CallAllExecSync() {
        photonView.RPC("AllExecSync", PhotonTargets.All);
    }

    /// <summary>
    /// Clears the pending flag and asks for fresh enemy status.
    /// </summary>
    [PunRPC]
    private void AllExecSync() {
        this.isRequestsync = false;
        NeedEnemyStatus();
    }

    /// <summary>
    /// True while an enemy status request is waiting; OnEventCall clears it when an answer arrives.
    /// </summary>
    public bool isPhotonSync = false;
    public void NeedEnemyStatus() {
        // The reliable ASK_ENEMY_STATUS event is answered through OnEventCall.
        isPhotonSync = true;
        PhotonNetwork.RaiseEvent((byte)PHOTON_COMMAND.ASK_ENEMY_STATUS, null, true, null);
    }

    /// <summary>
    /// バトルの制限時間を表示します
    /// </summary>
    private void ShowTimer() {
        // Frozen while paused; hidden when there is no time limit or no start time yet; the text
        // stops updating after retire, end or clear, so its last value stays on screen.
        if (Time.timeScale == 0) {
            return;
        }

        if (_Sm.isNoTimeLimit) {
            if (_Timer.transform.parent.gameObject.activeInHierarchy) {
                _Timer.transform.parent.gameObject.SetActive(false);
            }
            return;
        }

        if (_StartTime == 0) {
            _Timer.gameObject.SetActive(false);
        } else {
            if (!_Timer.transform.parent.gameObject.activeSelf) {
                _Timer.transform.parent.gameObject.SetActive(true);
            }
            if (!_Timer.gameObject.activeSelf) {
                this._Timer.gameObject.SetActive(true);
            }
            if ( (!battleRetireFlag) && (!battleEndFlag) && (!battleClearFlag) ) {
                _Timer.text = this._Sm.GetBattleTimeLimitEx( this._StartTime );
            }
        }
    }

    /// <summary>
    /// 倒した敵の数をカウントします
    /// </summary>
    public void CountUpDefeatEnemy(int enemyId) {
        // Starts the count at 1 for a new enemy id.
        if ( this._DefeatEnemyCntDic.ContainsKey(enemyId) ) {
            this._DefeatEnemyCntDic[enemyId]++;
        }
        else {
            this._DefeatEnemyCntDic.Add(enemyId, 1);
        }
    }

    // ゲーム終了処理
    private void ApiBattleReport(END_STSTUS status, bool tutorialRetireFlag = true) {
        // Sends the battle end report once and runs the flow for the status; a second call returns
        // at once.
        if( battleClearFlag ) {
            return;
        }
        battleClearFlag = true;

		ApiBattleEnd _asBe = new ApiBattleEnd();
		_Timer.gameObject.transform.parent.gameObject.SetActive(false);

        bool freeQuestFlag = false;

        // On CLEAR, free quests record target and mission clears, and ranking data is synced
        // before the report.
        if ( status == END_STSTUS.CLEAR ) {
                       
            if ( UserDataManager.Quest.type == (int)QuestType.FREE_QUEST ) {
                if ( UserDataManager.instance.EnteredTargetSymbol ) {
                    FreeQuestManager.instance.TargetClear();
                }
                FreeQuestManager.instance.CheckPlayingClearFx();
                freeQuestFlag = FreeQuestManager.instance.MissionCleared;
            }

            BattleResultRanking.instance.CallOnSyncBattleResultRankingData();
        }


        int comboCount_now = SingletonMonoBehaviour<ComboLabel>.instance._ComboCountRecord;
        int hitCount_now = SingletonMonoBehaviour<ComboLabel>.instance._TotalHitCount;
        int[] userIds = BattleCharacterList.players.Select<PlayerCharacter, int>(p => p._UserId).ToArray();

        // プレイヤー個別のデータを収集する。
        PlayerAtkFinishMoveCnt.Clear();
        PlayerAtkFinishMoveCnt.Add("1000001", 0);
        PlayerAtkFinishMoveCnt.Add("1000002", 0);
        PlayerAtkFinishMoveCnt.Add("1000003", 0);
        PlayerAtkFinishMoveCnt.Add("1000004", 0);
        PlayerAtkFinishMoveCnt.Add("1000005", 0);
        PlayerAtkFinishMoveCnt.Add("1000006", 0);

        // Counters are read from the local player's attack and sub_attack state machines, picking
        // the main or sub weapon by state name.
        foreach ( StateList stateList in PlayerCharacter.LocalPlayer._PlayerEvents._StateList ) {
            if ( stateList._stateName == "attack" || stateList._stateName == "sub_attack" ) {
                BehaviourMachine.IntVar m;

                string weaponId = stateList._stateName == "attack" ? PlayerCharacter.LocalPlayer._CurrentMainWeaponEquipId : PlayerCharacter.LocalPlayer._CurrentSubWeaponEquipId;
                BehaviourMachine.Blackboard _player = stateList._childObj.GetComponent<BehaviourMachine.Blackboard>();
                                
                if ( MEquip.GetEquipWeaponType( weaponId ) == EquipWeaponType.sword ) {
                    m = _player.GetIntVar("is_pressed_atk_1_3_cnt");
                    PlayerAtkFinishMoveCnt["1000001"] += m.Value;
                    m = _player.GetIntVar("is_pressed_atk_2_3_cnt");
                    PlayerAtkFinishMoveCnt["1000002"] += m.Value;
                    m = _player.GetIntVar("is_pressed_atk_3_3_cnt");
                    PlayerAtkFinishMoveCnt["1000003"] += m.Value;
                }
                else if ( MEquip.GetEquipWeaponType( weaponId ) == EquipWeaponType.hammer ) {
                    m = _player.GetIntVar("is_pressed_atk_1_cnt");
                    PlayerAtkFinishMoveCnt["1000004"] += m.Value;
                    m = _player.GetIntVar("is_pressed_atk_2_cnt");
                    PlayerAtkFinishMoveCnt["1000005"] += m.Value;
                    m = _player.GetIntVar("is_pressed_atk_3_cnt");
                    PlayerAtkFinishMoveCnt["1000006"] += m.Value;
                }
                
            }
        }

        // Only CLEAR and other non-retire statuses send true; RETIRE and TIME_OVER send false.
        bool isDeadBattle = true;
        if (status == END_STSTUS.RETIRE || status == END_STSTUS.TIME_OVER) {
            isDeadBattle = false;
        }

        _asBe.SendRequest(
          isDeadBattle,
          _HistoryId,
          (int)status,
          comboCount_now,
          hitCount_now,
          _GoldCount,
          this._playerOwn._TotalAttackDamage,
          this.totalRoomDamage,
          this._playerOwn._DamageReceivedCnt,
          _MyReportKeys,
          _DefeatEnemyCntDic,
          userIds,
          freeQuestFlag,
          (int)maxPing,
          PlayerAtkFinishMoveCnt,
          delegate
          {
              CameraFx.instance.StopFx_HpPinch();

              // Effects are cancelled once the local player is frozen.
              CoroutineExtensions.WaitThenCallbackRoutine(this, () => this._playerOwn.dontMove, SkillManager.instance.CancelEffectAllPlayer);

              battleEndFlag = true;

              if (this._playerOwn != null)
              {
                  // Restores the body hidden by OnTimeUp.
                  this._playerOwn._MainBodyGroup.gameObject.SetActive(true);
              }

              // ゲーム終了演出
              if (status == END_STSTUS.CLEAR)
              {
                  Panel_NowLoad_Tips2.QuestStart();
                  BattleClear();
              }

              // リタイアならここで終了
              if (status == END_STSTUS.RETIRE)
              {
                  QuestManager.Instance.BattleClear(false);
                  Panel_NowLoad_Tips2.QuestFailed();
                  ApiQuestRetire _asQr = new ApiQuestRetire();
                  int isSend = 0;
                  // Retire sends 1 to the retire API when tutorialRetireFlag is set, else 0;
                  // either result exits the quest.
                  if (tutorialRetireFlag)
                  {
                      isSend = 1;
                  }
                  _asQr.SendRequest(isSend, delegate{
                      UserDataManager.instance.ExitQuest();
                      SceneManager.LoadLoginBonusCheck(null);
                  }, delegate{
                      UserDataManager.instance.ExitQuest();
                      SceneManager.LoadLoginBonusCheck(null);
                  });
              }

              // Time over always sends 1 to the retire API.
              if (status == END_STSTUS.TIME_OVER) {
                  QuestManager.Instance.BattleClear(false);
                  Panel_NowLoad_Tips2.QuestFailed();
                  ApiQuestRetire _asQr = new ApiQuestRetire();
                  _asQr.SendRequest(1, delegate{
                      UserDataManager.instance.ExitQuest();
                      SceneManager.LoadLoginBonusCheck(null);
                  }, delegate{
                      UserDataManager.instance.ExitQuest();
                      SceneManager.LoadLoginBonusCheck(null);
                  });
              }
          },
          delegate
          {
              SkillManager.instance.CancelEffectAllPlayer();
              // If the report fails, retire and time over still exit; other statuses show an error
              // with the API code and return to the battle map.
              if ( status == END_STSTUS.RETIRE || status == END_STSTUS.TIME_OVER ) {
                  UserDataManager.instance.ExitQuest();
                  SceneManager.LoadLoginBonusCheck(null);
                  return;
              }
              SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);

              DialogManager.OpenDialogOneButton(
                "通信エラー",
                "通信に失敗しました。\n通信環境をご確認いただくか、\nしばらく時間を置いてから再度プレイして下さい。\nエラーコード:" + GameApiManager.ERROR_CODE.ToString(),
                "OK",
                delegate {
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(
                      1,
                      1);
                    SceneManager.LoadBattleMapScene();
                },
                delegate {
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(
                      1,
                      1);
                    SceneManager.LoadBattleMapScene();
                });
          });
    }

	/// <summary>
	/// Random matchmaking filtered by battle (symbol id + "_" + map name), build name and room
	/// password, capped at the join limit.
	/// </summary>
	private void OnJoinedLobby() {
        ObderelPhotonMonoBehaviour._IsTryJoin = false;
        string roomNameBase = UserDataManager.instance._LastEnteredSymbolId.ToString() + "_" + UserDataManager._LastJoinMapName; 
        ExitGames.Client.Photon.Hashtable conditions = new ExitGames.Client.Photon.Hashtable() {
            { "battle", roomNameBase },
            { "build", BuildEnvironment.Buildname }, 
            { "ps", UserDataManager.RoomPassword }
        }; // ，パスワード
        PhotonNetwork.JoinRandomRoom(conditions, (byte)this._Photon.battle_join_limit);
    }

    private void OnPhotonRandomJoinFailed() {
        // Allows retry count × 3 attempts, 3 s apart: a retry count of 2 gives 6 attempts, and 0
        // gives none, so the first failure goes straight on.
        int maxTriJoinCount = ( UserDataManager._BattleJoinRetryCount > 0 ) ? UserDataManager._BattleJoinRetryCount * 3 : 0;

        if ( maxTriJoinCount <= this._TriJoinCount ) {
            string roomNameBase = UserDataManager.instance._LastEnteredSymbolId.ToString() + "_" + UserDataManager._LastJoinMapName;
            string[] lobbyProperties = new string[] { "battle", "build", "ps" };
            ExitGames.Client.Photon.Hashtable customRoomProperties = new ExitGames.Client.Photon.Hashtable() {
                { "battle", roomNameBase }, { "build", BuildEnvironment.Buildname }, { "ps", UserDataManager.RoomPassword }
            }; // ，パスワード

            RoomOptions roomOptions;

            // With no retries or a local symbol, a hidden, closed room with the same properties is
            // created; otherwise it is handled as a join failure.
            if ( maxTriJoinCount == 0 || UserDataManager.instance._LastEnteredSymbolLocal == true ) {
                roomOptions = new RoomOptions()
                {
                    isVisible = false, isOpen = false, maxPlayers = (byte)this._Photon.battle_join_limit, customRoomProperties = customRoomProperties, customRoomPropertiesForLobby = lobbyProperties
                };
                // An empty name lets the server assign one.
                PhotonNetwork.CreateRoom(string.Empty, roomOptions, TypedLobby.Default);
            }
            else {
                this.OnPhotonJoinRoomFailed();
            }
        }
        else {
            this._TriJoinCount++;
            Invoke("OnJoinedLobby", 3);
        }
    }
    /// <summary>
    /// Retries matchmaking after 2 seconds.
    /// </summary>
    private void OnPhotonCreateRoomFailed() {
        Invoke("OnJoinedLobby", 2);
    }
    private bool _isJoinRoomFailed = false;
    /// <summary>
    /// Runs once: non-local symbols get a dialog back to the map, local ones retry after 2 s; any
    /// later call returns at once.
    /// </summary>
    private void OnPhotonJoinRoomFailed() {
        if( _isJoinRoomFailed ) {
            return;
        }
        _isJoinRoomFailed = true;
        if (UserDataManager.instance._LastEnteredSymbolLocal == false) {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);

            timeOutErr.Cancel();
            DialogManager.OpenDialogOneButton(
              "バトルに参加できません",
              "参加人数の定員をオーバー又はバトルが終了しています。\nしばらく待つか、別のバトルをお試し下さい。",
              "マップへ戻る",
              delegate {
                  SingletonMonoBehaviour<SoundManager>.instance.PlaySE(
                    1,
                    1);
                  SceneManager.LoadBattleMapScene();
              },
              delegate {
                  SingletonMonoBehaviour<SoundManager>.instance.PlaySE(
                    1,
                    1);
                  SceneManager.LoadBattleMapScene();
              });

        }
        else
        {
            Invoke("OnJoinedLobby", 2);
        }
    }

    /// <summary>
    /// A name with exactly one underscore adds its first part as a chat friend; the master then
    /// sends its status to the newcomer.
    /// </summary>
    private void OnPhotonPlayerConnected( PhotonPlayer player ) {
        PhotonChatApi.WelvevikPhotonChatApi _api = PhotonChatApi.WelvevikPhotonChatApi.GetInstance();
        if ( _api != null ) {
            var names = player.name.Split( '_' );
            if ( names.Length == 2 ) {
                _api.addFriend( names[0] );
            }
        }
        this.CallOnStatusSync(player);
    }

    /// <summary>
    /// The leaver's objects are destroyed at once on the master and again every 5 s for 25 s
    /// through RemovePlayer.
    /// </summary>
    public void OnPhotonPlayerDisconnected(PhotonPlayer player) {
        this._RemovePlaysers.Add(player.ID);
        this.Invoke("RemovePlayer", 5);
        this.Invoke("RemovePlayer", 10);
        this.Invoke("RemovePlayer", 15);
        this.Invoke("RemovePlayer", 20);
        this.Invoke("RemovePlayer", 25);
        if ( PhotonNetwork.isMasterClient ) {
            PhotonNetwork.DestroyPlayerObjects(player);
        }

    }

    private void OnConnectionFail(DisconnectCause cause) {
    }

    /// <summary>
    /// ルームへの入室が完了したときに呼ばれます
    /// </summary>
    private void OnJoinedRoom() {
        // Non-master clients stop processing the message queue here.
        if ( !PhotonNetwork.isMasterClient ) {
            PhotonNetwork.isMessageQueueRunning = false;
        }

        // A client that broadcasts INIT (every client when the town lock is not clear, otherwise
        // the first client online) also marks that it needs enemy status; offline play stores a
        // fixed town name.
        if(!PhotonManager.IsTownLockRockClear()){
            IsNeedEnemyStatus = true;
            BroadcastBattleStatus(GAME_STSTUS.INIT);
        }
        else{
            if(PhotonNetwork.offlineMode){
                UserDataManager._LastJoinTownName = "offline-battle";
            }
            else{
                UserDataManager._LastJoinTownName = PhotonNetwork.room.name;
                if(PhotonManager.isFirstClient){
                    IsNeedEnemyStatus = true;
                    BroadcastBattleStatus(GAME_STSTUS.INIT);
                }
            }
        }

        // A client already in battle, e.g. rejoining offline after a drop, skips the start-up
        // below.
        if (_IsBattleReady) {
            return;
        }

		// Recorded for SubClientStartCheck's "alone but not first master" test.
		this._IsFirstJoinMaster = PhotonNetwork.isMasterClient;
        if ( !this.CheckPlayerCount(this._Photon.battle_join_limit) ) {
            return;
        }

        ObderelPhotonMonoBehaviour._IsTryJoin = false;
        _TryJoinRooms.Clear();

        isStartUp = true;


        // バトルインフォメーション取得
        if (PhotonNetwork.isMasterClient) {
            if (PhotonManager.isFirstClient) {
                if (!_ExecStartAPi) {
                    _ExecStartAPi = true;
                    SingletonMonoBehaviour<GameApiManager>.instance.BattleStartApi(UserDataManager._MapId, UserDataManager.instance._LastEnteredSymbolId, (res) => {
                        this._StartTime = ApiServerTime.Time;
                        this.StageManagerInit(res);
                        this.SetProperties();
                    }, (res) => {
                    }, 0);
                }
            }
        }

        // 接続と同時にフレンド扱いにする
        PhotonChatApi.WelvevikPhotonChatApi _api = PhotonChatApi.WelvevikPhotonChatApi.GetInstance();
        if (_api != null) {
            for (int i = 0, n = PhotonNetwork.playerList.Length; i < n; i++) {
                PhotonPlayer connectPlayer = PhotonNetwork.playerList[i];
                var names = connectPlayer.name.Split('_');
                if (names.Length == 2) {
                    _api.addFriend(names[0]);
                }
            }
        }
    }

    /// <summary>
    /// The new master rechecks attackers, every client asks for enemy status, and the new master
    /// sets PLAYING, reopening the room.
    /// </summary>
    private void OnMasterClientSwitched(PhotonPlayer newMasterClient) {

        if (PhotonNetwork.isMasterClient) {
            SingletonMonoBehaviour<EnemyManager>.instance.AttackerCheck();
        }

        EnemyStatus.NeedEnemyStatus();

        this.BroadcastBattleStatus(GAME_STSTUS.PLAYING);
    }

    // 接続失敗
    private void OnFailedToConnectToPhoton(DisconnectCause cause) {
    }

    // 切断された
    private void OnDisconnectedFromPhoton() {
        // Disconnects made on purpose or while offline are ignored; only INIT and in-battle
        // statuses are handled below.
        ObderelPhotonMonoBehaviour._IsTryJoin = false;

        if ( PhotonNetwork.offlineMode ) {
            return;
        }
        if ( PhotonManager._IsSelfDisconnect ) {
            return;
        }

        GAME_STSTUS battleStatus = ( GAME_STSTUS )( this._BattleStatus );
        switch ( battleStatus ) {
            case GAME_STSTUS.INIT:
                {
                    // During INIT the join failed: error 006 and back to the map.
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);

                    timeOutErr.Cancel();
                    isBattleInitError = true;
                    SelfPhotonDisconnect();
                    DialogManager.OpenDialogOneButton(
                      "バトルエラー",
                      "（エラーコード：006）\n\n バトルに参加できませんでした。\n通信状態の良い環境で再度お試し下さい。",
                      "マップへ戻る",
                      delegate {
                          SingletonMonoBehaviour<SoundManager>.instance.PlaySE(
                            1,
                            1);
                          SceneManager.LoadBattleMapScene();
                      },
                      delegate {
                          SingletonMonoBehaviour<SoundManager>.instance.PlaySE(
                            1,
                            1);
                          SceneManager.LoadBattleMapScene();
                      });
                }
                break;
            case GAME_STSTUS.PLAYING:
            case GAME_STSTUS.STAGE_MOVING:
                {
                    // During play the battle continues alone: offline mode, a local room with the
                    // same name, enemies reloaded and other players removed.
                    PhotonNetwork.offlineMode = true;
                    PhotonNetwork.JoinRoom( UserDataManager._BattleRoomName );

                    SingletonMonoBehaviour<EnemyManager>.instance.ReloadEnemy();

                    RemoveOtherPlayers();
                    isBattleStart = true;
                }
                break;
        }
    }

    /// <summary>
    /// Destroys objects of child transforms tagged RemotePlayer and schedules itself again every 3
    /// seconds.
    /// </summary>
    private void RemoveOtherPlayers() {
        for ( int n = 0; n < transform.childCount; n++ ) {
            Transform totem = transform.GetChild( n );
            if ( totem == null ) {
                continue;
            }
            if ( totem.CompareTag( "RemotePlayer" ) ) {
                var pv = totem.GetComponent<PhotonView>();
                if ( pv == null ) {
                    continue;
                }
                PhotonNetwork.DestroyPlayerObjects( pv.OwnerActorNr );
            }
        }
        Invoke("RemoveOtherPlayers", 3 );
    }

    // 相手プレイヤーがバトル終了状態になっていたら追従する
    private void ChangeBattleState(byte battleStatus) {
        // A client not yet ready that sees CLEAR, TIME_OVER or KILL shows the break dialog with
        // its code; a ready client ends the battle on CLEAR, or defers the end until a continue if
        // the local player is dead.
        if ( ( (byte)GAME_STSTUS.CLEAR == battleStatus ) && ( !this._IsBattleReady ) ) {
            this.ShowBattleBreakeDialog("clear"); return;
        }
        if ( ( (byte)GAME_STSTUS.TIME_OVER == battleStatus ) && ( !this._IsBattleReady ) ) {
            this.ShowBattleBreakeDialog("timeover"); return;
        }
        if ( ( (byte)GAME_STSTUS.KILL == battleStatus ) && ( !this._IsBattleReady ) ) {
            this.ShowBattleBreakeDialog("001"); return;
        }
        if ( this._BattleStatus == (byte)GAME_STSTUS.CLEAR ) {
            if ( this._playerOwn._isDead ) {
                this._BattleEndCallBack = () =>
                {
                    this.ExecBattleEnd();
                };
            }
            else {
                this.ExecBattleEnd();
            }
        }
    }

    /// <summary>
    /// Handles raised Photon events: a maintenance kick, enemy status answers, and enemy spawn or
    /// despawn sync from the master.
    /// </summary>
    private void OnEventCall(byte eventCode, object content, int senderId) {
        if ( (byte)PHOTON_COMMAND.START_OK == eventCode ) {
            // START_OK kicks the client to the title with a maintenance dialog unless it is
            // allowed.
            if ( UserDataManager._Allowed ) {
                return;
            }
            // 落とす
            SelfPhotonDisconnect();
            DialogManager.Close();
            DialogManager.OpenDialog(
              "メンテナンス",
              "現在メンテナンス中です。\nしばらく時間を置いてから、\n再度ソウルアームズをプレイして下さい。",
              "OK",
              string.Empty,
              delegate{
                  SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
                  SceneManager.LoadTitleScene();
              },
              null,
              delegate {
                  SingletonMonoBehaviour<SoundManager>.instance.PlaySE(
                    1,
                    1);
                  SceneManager.LoadTitleScene();
              });
            return;
        }
        if ( (byte)PHOTON_COMMAND.SYNC_ROOM == eventCode ) {
            return;
        }
        if (eventCode == (byte)PHOTON_COMMAND.ASK_ENEMY_STATUS) {
            this.isPhotonSync = false;
            // Null content only clears the pending flag, so IsNeedEnemyStatus stays unchanged.
            if ( content == null ) {
                return;
            }
            Hashtable _data = (Hashtable)content;
            int __CountPool = 0;

            foreach (DictionaryEntry entry in _data) {
                int key = (int)((Hashtable)entry.Value)["enemyNo"];
                // Enemy numbers are 1-based: only keys from 1 to EnemyStatuses.Count are applied.
                if ( key < 1 || key > this._Sm.EnemyStatuses.Count ) {
                    continue;
                }
                EnemyStatus _es = this._Sm.EnemyStatuses[key];
                _es.Deserialize((Hashtable)entry.Value);
                // Local pools follow the reported state: dead but still pooled enemies are
                // disabled, made and living but unpooled ones are enabled at their initial
                // position.
                if ( _es.isDead && _es.poolEnableReal ) {
                    PoolManager.DisablePool(_es.enemyNo, _es.viewId, false);
                } else
                if (_es.isMade && !_es.isDead && !_es.poolEnableReal) {
                    PoolManager.EnablePool(_es.enemyNo, _es.viewId, _es.enemyId, false, _Sm.GetEnemyInitialPosition(_es.enemyNo));
                }
                if ( !_es.isDead ) {
                    __CountPool++;
                }
            }

            // Living enemies in the answer become the pool target Update waits for.
            this._Sm._MaxPoolCount = __CountPool;    // プールの最大数

            this._Sm.CalculationCount();

            this._Sm.CheckStageWaveEvents();

            IsNeedEnemyStatus = true;
        }
        // Masters ignore their own spawn sync; entries are read by index 0 to Count − 1, each with
        // view id, enemy id, enabled, move-sync and serial number.
        if (eventCode == (byte)PHOTON_COMMAND.ENEMY_STATUS) { // マスタークライアントが敵を発生させた事を同期させる
            if ( PhotonNetwork.isMasterClient ) {
                return;
            }
            if ( content == null ) {
                return;
            }

            Hashtable _data = (Hashtable)content;
            for (int i = 0; i < _data.Count; i++) {
                Hashtable entry = (Hashtable)_data[i];
                int viewId = (int)entry["v"];
                int enemyId = (int)entry["e"];
                bool enabled = (bool)entry["a"];
                bool syncMove = (bool)entry["s"];
                int serialNumber = (int)entry["n"];
                if ( enabled ) {
                    PoolManager.EnablePool(serialNumber, viewId, enemyId, syncMove, this._Sm.GetEnemyInitialPosition(serialNumber) );
                }
                else {
                    PoolManager.DisablePool(serialNumber, viewId, syncMove);
                }
            }
            return;
        }
        // Single-enemy version of the batch above, with the same keys.
        if (eventCode == (byte)PHOTON_COMMAND.ENEMY_STATUS_ONE) { // マスタークライアントが敵を発生させた事を同期させる1体
            if ( PhotonNetwork.isMasterClient ) {
                return;
            }
            Hashtable _data = (Hashtable)content;
            int viewId = (int)_data["v"];
            int enemyId = (int)_data["e"];
            bool enabled = (bool)_data["a"];
            bool syncMove = (bool)_data["s"];
            int serialNumber = (int)_data["n"];

            if ( enabled ) {
                PoolManager.EnablePool(serialNumber, viewId, enemyId, syncMove, this._Sm.GetEnemyInitialPosition(serialNumber));
            }
            else {
                PoolManager.DisablePool(serialNumber, viewId, syncMove);
            }

        }
    }

    /// <summary>
    /// ステージをアサインメント
    /// </summary>
    private void StageManagerInit(string json) {
        // Used on both the master and joiners: stores the ids, hands the result to the stage
        // manager, loads the current stage, resets the hit counter and reads the battle rule.
        this._StartReceiver = LitJson.JsonMapper.ToObject<ApiBattleStartReceiver>(json);
        this._BattleId = this._StartReceiver.result.battle_id;
        this._HistoryId = this._StartReceiver.result.t_user_quest_battle_history_id;
        this._Sm.Analysis(this._StartReceiver.result);

        this._Sm.LoadStage(_Sm._CurrentStageCount);
        SingletonMonoBehaviour<ComboLabel>.instance._TotalHitCount = 0;
        this.CheckBattleRule();
    }

    /// <summary>
    /// Only an online master publishes the ids and start time for the other clients.
    /// </summary>
    private void SetProperties() {
        if ( PhotonNetwork.isMasterClient ) {
            Hashtable _properties = new Hashtable();
            _properties["_BattleId"] = this._BattleId;
            _properties["_HistoryId"] = this._HistoryId;
            _properties["_StartTime"] = this._StartTime;
            if ( PhotonNetwork.offlineMode == false ) {
                PhotonNetwork.room.SetCustomProperties( _properties );
            }
        }
    }

    /// <summary>
    /// The first property set carrying _BattleId is copied; a client that is not the first master
    /// then fetches stage data through the entry API once.
    /// </summary>
    private void OnPhotonCustomRoomPropertiesChanged() {
        Hashtable _roomCustom = PhotonNetwork.room.customProperties;
        if (_roomCustom == null ||
            _roomCustom.Count == 0 ||
            !_roomCustom.ContainsKey("_BattleId") ||
            this._IsLoadProperties) {
            return;
        }
        this._IsLoadProperties = true;
        this._BattleId = (int)_roomCustom["_BattleId"];
        this._HistoryId = (int)_roomCustom["_HistoryId"];
        this._StartTime = (long)_roomCustom["_StartTime"];
        // サブクライアント時はステージ情報を取得する
        if ( ( !PhotonNetwork.isMasterClient ) || ( !PhotonManager.isFirstClient ) ) {
            if ( !this._ExecStartAPi ) {
                this._ExecStartAPi = true;
                SingletonMonoBehaviour<GameApiManager>.instance.BattleEntlyApi(this._HistoryId, delegate (string res) {
                    // バトルインフォメーション取得
                    this._StartReceiver = LitJson.JsonMapper.ToObject<ApiBattleStartReceiver>(res);
                    this.StageManagerInit(res);
                }, (res) => {
                }, 0);
            }
        }
    }


    /// <summary>
    /// Applies the master's counters and status; writing _BattleStatus goes through its setter, so
    /// state changes also happen here. Each stage id is added to the history once.
    /// </summary>
    [PunRPC]
    public void OnStatusSync( Dictionary<byte, object> data ) {
        this._Sm._CurrentStageMaxEnemyCount = CollectionUtils.GetInt(data, (byte)3);
        this._Sm._CurrentWaveMaxCount = CollectionUtils.GetInt(data, (byte)4);
        this._Sm._CurrentStageId = CollectionUtils.GetInt(data, (byte)5);
        this._Sm._InitialWaitState = CollectionUtils.GetBool(data, (byte)10);
        this._Sm._IsStageLast = CollectionUtils.GetBool(data, (byte)11);
        this._Sm._IsBattleLast = CollectionUtils.GetBool(data, (byte)12);
        this._BattleStatus = CollectionUtils.GetByte(data, (byte)17);

        if ( !UserDataManager._LastStageId.Contains( this._Sm._CurrentStageId ) ) {
            UserDataManager._LastStageId.Add( this._Sm._CurrentStageId );
        }

    }

    /// <summary>
    /// Master only; sends to one player, or to all others when targetPlayer is null. The byte keys
    /// match those read in OnStatusSync.
    /// </summary>
    public void CallOnStatusSync( PhotonPlayer targetPlayer ) {
        if ( !PhotonNetwork.isMasterClient) {
            return;
        }

        Dictionary<byte, object> statusData = new Dictionary<byte, object>();
        statusData[3] = this._Sm._CurrentStageMaxEnemyCount;
        statusData[4] = this._Sm._CurrentWaveMaxCount;
        statusData[5] = this._Sm._CurrentStageId;
        statusData[10] = this._Sm._InitialWaitState;
        statusData[11] = this._Sm._IsStageLast;
        statusData[12] = this._Sm._IsBattleLast;
        statusData[17] = this._BattleStatus;

        
        if (targetPlayer != null) {
            photonView.RPC("OnStatusSync", targetPlayer, statusData);
        } else {
            photonView.RPC("OnStatusSync", PhotonTargets.Others, statusData);
        }

    }

    /// <summary>
    /// Report keys are grouped by 1-based stage number, so stage index 0 files under 1.
    /// </summary>
    private void OnDropItem(int report_key) {
        if ( !this._MyReportKeys.ContainsKey( this._Sm._CurrentStageCount + 1 ) ) {
            this._MyReportKeys[this._Sm._CurrentStageCount + 1] = new List<int>();
        }
        this._MyReportKeys[this._Sm._CurrentStageCount + 1].Add(report_key);
    }

    /// <summary>
    /// The last enemy's death starts the clear: status CLEAR, slow motion, camera on the dying
    /// enemy, and _IsBattleClear; a client not ready shows error 008.
    /// </summary>
    public void OnEnemyDeathMoment() {
        if (isDeathMoment) {
            return;
        }
        isDeathMoment = true;

        if (_Sm == null) {
            return;
        }
        if ( (_Sm._CurrentStageMaxEnemyCount > _Sm._CurrentStageKillCount) || (!_Sm._IsBattleLast) ) {
            return;
        }
        if(!_IsBattleReady) {
            Debug.LogError("バトル開始の準備が出来てないのに敵全滅のイベントが発生してしまった。");
            ShowBattleBreakeDialog("008");
            return;
        }

        // ここで敵を見に行ってキルされてるの探して取る
        BroadcastBattleStatus(GAME_STSTUS.CLEAR);

        // WaitForSeconds uses scaled time, so the 1.5 s in StartTimeScale lasts about 3.75 real
        // seconds at 0.4.
        Time.timeScale = 0.4f;
        GameObject target = null;
        // The camera targets the first enemy still dying, or the local player if none.
        var _activeEnemies = SingletonMonoBehaviour<EnemyManager>.instance._activeEnemies;
        for (int i = 0, n = _activeEnemies.Count; i < n; i++) {
            EnemyCharacter _enemy = _activeEnemies[i];
            if (_enemy._isDead && !_enemy.isDeadEnd) {
                target = _enemy.gameObject;
                break;
            }
        }

        if (!target) {
            target = this._playerOwn.gameObject;
        }
        cameraController.target = target;
        cameraController._CameraSize = 4;
        BackgroundInfo._CurMovableArea.center = new Vector3(0, 0, -10);
        CameraFx.instance.StartFx_BossClear(3);
        GameCoreRoot.instance.StartCoroutine(StartTimeScale());
        this._IsBattleClear = true;
    }
    // 倒されてからスロー終了までの時間
    private IEnumerator StartTimeScale() {
        // Restores normal speed, the camera size and the area offset after the slow motion.
        yield return new WaitForSeconds(1.5f);
        Time.timeScale = 1;
        cameraController.target = _playerOwn.gameObject;
        cameraController._CameraSize = 5;
        BackgroundInfo._CurMovableArea.center = new Vector3(0, -3.2f, -10);
    }

    /// <summary>
    /// A forced end reports CLEAR at once; otherwise it waits for normal time and no active
    /// enemies, then 2 scaled seconds. Repeated calls send only one report.
    /// </summary>
    public void ExecBattleEnd( bool is_forcing = false ) {
        this._playerOwn.StopBadStatusAll();
        if ( damageContestObject != null ) {
            Destroy(damageContestObject);
        }

        if ( is_forcing ) {
			this.ApiBattleReport(END_STSTUS.CLEAR);
			return;
		}

        CoroutineExtensions.WaitThenCallbackRoutine( GameCoreRoot.instance, () => Time.timeScale == 1 && BattleCharacterList.activeEnemies.Count == 0, () =>
        {
            CoroutineExtensions.WaitThenCallbackRoutine( GameCoreRoot.instance, 2.0f, () =>
            {
                this.ApiBattleReport(END_STSTUS.CLEAR);
            } );
        } );
    }

    /// <summary>
    /// Only the master announces chests, so each is shown once for every client.
    /// </summary>
    public void CallOnShowChest(Vector3 p, float y, bool rare, int killCount) {
        if (!PhotonNetwork.isMasterClient) {
            return;
        }
        photonView.RPC("OnShowChest", PhotonTargets.All, p, y, rare, killCount);
    }

    /// <summary>
    /// Every client marks the chest taken, adds its report key for the current stage, keeps it for
    /// the result list and shows a normal or rare box.
    /// </summary>
    [PunRPC]
    public void OnShowChest(Vector3 p, float y, bool rare, int killCount) {
        if ( !_ChestManagement.ContainsKey(killCount) ) {
            return;
        }
        StData sd = _ChestManagement[killCount];
        sd.isGet = true;
        this.OnDropItem(sd.key);
        this._ChestManagement[killCount] = sd;
        this.getChests.Add(sd);

        ItemBoxFx fx = SingletonAutoInstance<ItemBoxManager>.instance.DropItem(p);
        fx.Show(( rare ) ? ItemBoxFx.BoxType.rare : ItemBoxFx.BoxType.normal, y, null);
    }

    /// <summary>
    /// 指定された敵が死んだことを報告します
    /// </summary>
    /// <param name="enemy_no">Enemy_no.</param>
    [PunRPC]
    public void OnNoticeDeadEnemy(int enemy_no) {
        // Out-of-range numbers, or a missing stage manager, are ignored.
        if ( _Sm == null || enemy_no < 1 || enemy_no > _Sm.EnemyStatuses.Count ) {
            return;
        }
        _Sm.EnemyStatuses[enemy_no].isDead = true;
    }

    /// <summary>
    /// The master tells the other clients which enemy died.
    /// </summary>
    public void CallOnNoticeDeadEnemy(int enemy_no) {
        if (!PhotonNetwork.isMasterClient) {
            return;
        }
        photonView.RPC("OnNoticeDeadEnemy", PhotonTargets.Others, enemy_no);
    }

    /// <summary>
    /// 部屋を閉めます
    /// </summary>
	public static void LobbyClose()
	{
		// Hides the room from the lobby and closes it.
		if(PhotonNetwork.room == null) {
            return;
        }
        PhotonNetwork.room.visible = false; // ロビーで出たくないから
        PhotonNetwork.room.open = false; // 扉閉ざして
	}
	/// <summary>
	/// Reopens the room unless a forced close is active.
	/// </summary>
	public static void LobbyOpen()
	{
        if(PhotonNetwork.room == null) {
            return;
        }
        if( ( SingletonPhotonMonoBehaviour<BattleStage>.instance != null )
          && ( SingletonPhotonMonoBehaviour<BattleStage>.instance.isForcingClose ) ) {
            return;
        }
        PhotonNetwork.room.visible = true;
        PhotonNetwork.room.open = true;
    }

    /// <summary>
    /// Master only; closes the room for every non-playing status and opens it for PLAYING.
    /// </summary>
    public void BroadcastBattleStatus(GAME_STSTUS status) {
        if ( !PhotonNetwork.isMasterClient ) {
            return;
        }

        this._BattleStatus = (byte)status;
        switch ( status ) {
            case GAME_STSTUS.INIT:
            case GAME_STSTUS.CLEAR:
            case GAME_STSTUS.TIME_OVER:
            case GAME_STSTUS.KILL:
            case GAME_STSTUS.STAGE_MOVING:
                LobbyClose();
                break;
            case GAME_STSTUS.PLAYING:
                LobbyOpen();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Master only; destroys objects of every recorded leaver.
    /// </summary>
    private void RemovePlayer() {
        if ( !PhotonNetwork.isMasterClient ) {
            return;
        }

        foreach (int player in this._RemovePlaysers) {
            PhotonNetwork.DestroyPlayerObjects(player);
        }
    }

    /// <summary>
    /// Join failure: clears readiness, disconnects and offers a return to the battle map.
    /// </summary>
    private void ErrBattleJoin()
    {
        Debug.LogError("BattleStage ErrBattleJoin");
        _IsBattleReady = false;

        SelfPhotonDisconnect();
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
        DialogManager.OpenDialogOneButton(
          "バトルエラー",
          "バトルに参加できませんでした。\nしばらく待つか、別のバトルをお試し下さい。",
          "マップへ戻る",
          delegate {
              SingletonMonoBehaviour<SoundManager>.instance.PlaySE(
                1,
                1);
              SceneManager.LoadBattleMapScene();
          },
          delegate {
              SingletonMonoBehaviour<SoundManager>.instance.PlaySE(
                1,
                1);
              SceneManager.LoadBattleMapScene();
          });
    }

    /// <summary>
    /// PUN allocates view IDs in blocks of 1000 per actor, so this maps actor numbers to slots 1–4:
    /// view 2001 gives 2, 4001 gives 0 and so 4, 5001 gives 1.
    /// </summary>
    private int PlayerPosSelecter(PlayerCharacter player) {
        int _a = player.photonView.viewID / 1000 % 4;
        if (_a == 0) {
            _a = 4;
        }
        return _a;
    }

    public void Button5() {   // 敵状態
    }

    /// <summary>
    /// Asks for enemy status again.
    /// </summary>
    public void Button6() {   // 再解析
        EnemyStatus.NeedEnemyStatus();
    }

    /// <summary>
    /// Increments the memo counter.
    /// </summary>
    public void Button7() {   // memo
        memocount++;
    }

    public void Button8() {
    }

    /// <summary>
    /// ステージ読み込み時に他プレイヤーへ通知
    /// </summary>
    private void OnLoadStage() {
        // Outside a scripted move, others' visibility follows their intrusion, and the others are
        // told the transition ended.
        if ( !this._playerOwn.isMoveOverwritted ) {
            foreach ( var p in BattleCharacterList.players ) {
                if ( p != this._playerOwn ) {
                    p.SkeletonRenderEnable = p._Intruded;
                }
            }
            this._playerOwn.photonView.RPC("OnEndOfStageTransition", PhotonTargets.Others);
        }
    }


    /// <summary>
    /// 次のステージへ行く
    /// ステージ移動をして、コールバックで、ロードを開始します
    /// </summary>
    public void OnNextStage() {
        // After 3.5 s the next stage is the stage of the first enemy not yet made (0 if all are
        // made); time over cancels it, otherwise the move runs and its callback loads wave 0 of
        // that stage and recomputes the slots.
        if ( !_IsBattleReady ) {
            return;
        }

        if(this.nowMoveStage){
            return;
        }
        this.nowMoveStage = true;

        CoroutineExtensions.WaitThenCallbackRoutine(GameCoreRoot.instance, 3.5f, () => {
            int nextStage = 0;
            for(int i = 1; i <= this._Sm.EnemyStatuses.Count; i++){
                EnemyStatus eStatus = this._Sm.EnemyStatuses[i];
                if(!eStatus.isMade){
                    nextStage = eStatus.stage;
                    break;
                }
            }
            if( _BattleStatus == (byte)( GAME_STSTUS.TIME_OVER ) ) {
                return;
            }

            GoToNextStage(nextStage, nextStage + 1, this._Sm._MaxStageCount, delegate {
                this._Sm.AddStageWaveEnemys(nextStage, 0);
                this._Sm._CurrentWaveCount = 0;
                this._Sm.OnCallNextStage = OnNextStage;
                this.SetUpPlayerInitialPositions();
                this.nowMoveStage = false;
            });
        });
    }

    // 進行が止まった時に未生成の次のウェーブを読み込ませる
    public void OnMustNextWave() {
        // When progress stalls, the master asks every client to load the wave of the first enemy
        // not yet made.
        if ( PhotonNetwork.isMasterClient ) {
            for ( int i = 1; i <= this._Sm.EnemyStatuses.Count; i++ ) {
                EnemyStatus eStatus = this._Sm.EnemyStatuses[i];
                if ( !eStatus.isMade ) {
                    this.CallLoadWave(eStatus.stage, eStatus.wave);
                    return;
                }
            }
        }
    }


    /// <summary>
    /// Latest total damage per player number, as a decimal string.
    /// </summary>
    public Dictionary<int, string> roomDamageDic = new Dictionary<int, string>();
    /// <summary>
    /// Player names per player number, filled at contest start and at a forced clear.
    /// </summary>
    public Dictionary<int, string> roomDamageNameDic = new Dictionary<int, string>();

    /// <summary>
    /// Sum of every entry in roomDamageDic, recomputed on each update.
    /// </summary>
    public ulong totalRoomDamage = 0;
    /// <summary>
    /// Seconds since the last immediate damage send; DamegeContestUpdate advances it.
    /// </summary>
    private float intervalDamegeContest = 0;

    /// <summary>
    /// -1 until DamageContestStart sets start time plus contest length.
    /// </summary>
    private long damageContestUnixTimeLimit = -1;

    /// <summary>
    /// In a contest, 5 s after the last send the damage goes out at once; otherwise the send is
    /// delayed 1.5 s and later calls restart that delay.
    /// </summary>
    public void ChangeDamage()
    {
        if ( battleRule == BattleRule.damageContest && ( intervalDamegeContest >= 5f ) ) {
            intervalDamegeContest = 0;
            this.CallOnReceiveUserDamage();
        }
        else {
            CancelInvoke("CallOnReceiveUserDamage");
            Invoke( "CallOnReceiveUserDamage", 1.5f );
        }

    }

    /// <summary>
    /// The total is sent as text and parsed back with ulong.TryParse on every client.
    /// </summary>
    public void CallOnReceiveUserDamage()
    {
        photonView.RPC( "OnReceiveUserDamage", PhotonTargets.All, UserDataManagerBase.t_user.id, _playerOwn.playerNumber, _playerOwn._TotalAttackDamage.ToString() );
    }

    /// <summary>
    /// Unparsable damage is dropped; otherwise the player's entry is replaced and the room total
    /// summed again before the UI is refreshed.
    /// </summary>
    [PunRPC]
    public void OnReceiveUserDamage( int playerid, int no, string damage )
    {
        ulong parsedDamage;
        if ( !ulong.TryParse( damage, out parsedDamage ) ) {
            return;
        }
        roomDamageDic[no] = damage;

        totalRoomDamage = 0;

        foreach (var d in roomDamageDic) {
            ulong value;
            if ( ulong.TryParse( d.Value, out value ) ) {
                totalRoomDamage += value;
            }
        }
        
        if ( dcc == null && damageContestObject != null ) {
            dcc = damageContestObject.GetComponent<parts_damage_contest_counter>();
        }

        if ( dcc != null ) {
            dcc.playerDamage.text = _playerOwn._TotalAttackDamage.ToString();
            dcc.roomDamage.text = totalRoomDamage.ToString();
        }
    }

    /// <summary>
    /// Cached counter component of damageContestObject.
    /// </summary>
    private parts_damage_contest_counter dcc;

    /// <summary>
    /// In a contest, advances the send interval and updates the clock; at "00:00" it calls
    /// KyouseiBattleClear each frame, and only the first master call acts.
    /// </summary>
    private void DamegeContestUpdate()
    {
        if ( battleRule != BattleRule.damageContest ) {
            return;
        }
        if ( damageContestObject == null ) {
            return;
        }
        intervalDamegeContest += Time.deltaTime;
        if ( dcc == null ) {
            dcc = damageContestObject.GetComponent<parts_damage_contest_counter>();
        }

        if ( dcc != null ) {
            if ( dcc.time.text == "00:00" ) {
                // リザルト。
                SingletonPhotonMonoBehaviour<BattleStage>.instance.KyouseiBattleClear();
            }
            else {
                dcc.time.text = GetDamageContestLimitTime();
            }
        }
    }


    /// <summary>
    /// Every client, including this one, loads the same wave.
    /// </summary>
    public void CallLoadWave(int stage, int wave)
    {
        photonView.RPC("LoadWave", PhotonTargets.All, stage, wave);
    }

    // ステージ読み込み
    [PunRPC]
    public void LoadWave(int stage, int wave) {
        // Adds the wave's enemies and clears the wave marker, so SetNextWavePoint can run again.
        if(_Sm == null) {
            return;
        }
        _Sm.AddStageWaveEnemys(stage, wave);
        setLoadPoint = string.Empty;
        _wavePoint.SetActive(false);
        isLoadedNextWavePoint = false;
    }

    // バトルステータスPhoton送信
    public static void ReportBattlestatus(byte battle_status) {
        // Static; raises a reliable BATTLE_STATUS event carrying the status byte.
        Hashtable props = new ExitGames.Client.Photon.Hashtable();
        props.Add("status",battle_status);
        PhotonNetwork.RaiseEvent((byte)PHOTON_COMMAND.BATTLE_STATUS, props, true, null);
    }


    /// <summary>
    /// Counter UI created once by DamageContestStart and destroyed in ExecBattleEnd.
    /// </summary>
    private GameObject damageContestObject;
    /// <summary>
    /// On stage 1 of a contest, the normal timer is hidden and the start time is sent as a buffered
    /// RPC, so later joiners get it too.
    /// </summary>
    public void OnChangeStage( int stage )
    {
        if ( ( battleRule == BattleRule.damageContest ) && ( stage == 1 ) ) {
            damageContestGameTime = mQuestMapBattle.param_1;
            UIWidget uiwidget = _Timer.GetComponent<UIWidget>();
            uiwidget.alpha = 0;

            _Timer.transform.Find("../fx_01").gameObject.SetActive(false);
            _Timer.transform.Find("../fx_02").gameObject.SetActive(false);
            photonView.RPC( "DamageContestStart", PhotonTargets.AllBuffered, ApiServerTime.Time );
          
        }
    }


    /// <summary>
    /// Sets the deadline, records names and creates the counter UI once, then sends this player's
    /// damage.
    /// </summary>
    [PunRPC]
    public void DamageContestStart(long start_server_time)
    {
        damageContestUnixTimeLimit = start_server_time + mQuestMapBattle.param_1;

        // ここで名前代入をする。
        foreach( var player in BattleCharacterList.players) {
            roomDamageNameDic[player.playerNumber] = player._playerName;
        }


        if ( damageContestObject != null ) {
            return;
        }

        damageContestObject = GameObject.Instantiate(partsDamageContestCounterObject);
        damageContestObject.transform.parent = panelBattle.transform;
        damageContestObject.transform.localScale = Vector3.one;
        if ( dcc==null ) {
            dcc = damageContestObject.GetComponent<parts_damage_contest_counter>();
        }
        if ( dcc != null ) {
            dcc.time.text = GetDamageContestLimitTime();
            dcc.playerDamage.text = "0";
            dcc.roomDamage.text = "0";
        }
        this.CallOnReceiveUserDamage();
    }

    /// <summary>
    /// 制限時間を取る
    /// </summary>
    /// <returns></returns>
    private string GetDamageContestLimitTime()
    {
        // A forced clear shows "00:00" and a limit of 0 shows "--:--"; otherwise the remaining
        // seconds are shown as mm:ss, e.g. 125 gives "02:05".
        if ( isForcingBattleClear ) {
            return "00:00";
        }
        if ( damageContestUnixTimeLimit == 0 ) {
            return "--:--";
        }
        long m, s;
        m = ( damageContestUnixTimeLimit - ApiServerTime.Time ) / 60;
        s = ( damageContestUnixTimeLimit - ApiServerTime.Time ) % 60;
        return string.Format("{0:D2}", m)+":" + string.Format("{0:D2}", s);
    }

}
