
/*
 * Runs the offline tutorial battle. Awake prepares the enemy pool, a local-mode StageManager and
 * the static instance. Start puts Photon into offline mode and joins the battle room. Update waits
 * for the resource bundle load to report done, then loads the tutorial stage once; when the
 * "EffectManager" pool exists it fades in, marks the battle started and spawns the player through
 * CreatePlayer. Enemies are spawned by EnableEnemy and tracked by 1-based enemy number in
 * EnemyActiveList. Wave changes run StageWin, StageClearMove, StageOpen and StageOpenMove, which
 * share moveEndFlag, and a clear runs BattleClear, PlayerMoveWin and ExitBattle.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class TutorialBattleStage : MonoBehaviour
{
    /// <summary>
    /// When canPrecedeInput is false, DeletePrecedeInput resets the attack button's pressed-flag
    /// progress to 0 once it reaches this value.
    /// </summary>
    private const int PRECEDE_INPUT_NUMBER = 3;
    private const string PRECEDE_INPUT_MAIN_ATTACK_NAME = "attack";

    private const int enemy_alart_num_count = 9;

    /// <summary>
    /// Event ids sent to player state machines: dash starts the scripted runs, wait returns the
    /// local player to idle after StageOpenMove, wakeup revives after death, and run end finishes
    /// the clear-run tween.
    /// </summary>
    private const int EVENT_TO_DASH = -2025406118;
    private const int EVENT_TO_WAIT = -3704526;
    private const int EVENT_TO_WAKEUP = -1302437326;
    private const int EVENT_TO_RUN_END = -10;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy only while it still points at this object. Tutorial
    /// commands such as TutorialCommand_AddPool reach the stage through it.
    /// </summary>
    public static TutorialBattleStage instance = null;

    /// <summary>
    /// Null until CreatePlayer sees the seed's player. It must be set before canPrecedeInput is
    /// turned off, because LateUpdate reads its state list from then on.
    /// </summary>
    public PlayerCharacter _playerOwn = null;

    public UILabel _UIGold;
    public UILabel _UIChest;
    public UILabel _UIKillCount;
    public UILabel _ZanEnemyCount;
    public GameObject loadingDialog;
    public GameObject panelResultNewUI;
    public MessageDialog messageDialog;

    /// <summary>
    /// Gates the one-time fade-in and player creation in Update.
    /// </summary>
    private bool _IsFirstLoad = true;

    /// <summary>
    /// Set at the end of Start and cleared by the first Update that finds loading finished, so the
    /// stage load runs exactly once.
    /// </summary>
    private bool isStartUp = false;

    public UILabel _QuestTitle;
    public UILabel _QuestCondition;
    public UILabel _Timer;

    public GameObject _Menu;

    StageManager _Sm;

    public dialog_body_continue battleContinueDialog;

    public Bounds _MovableAreaBounds;

    public float _HorizontalDivisionX = 2.0f;
    public float _VerticalDivisionX = 1.5f;
    public float _VerticalSpacing = 5.0f;

    MQuestMapBattle _CurrentMQuestMapBattle;

    public CameraController cameraController;
    public Camera mainCamera;
    public CurtainController curtainController;

    public WaveUIController waveUIController;
    /// <summary>
    /// Filled in CreatePlayer from the player's movable rect. They are spawn points and wave-entry
    /// targets for player numbers 1 to 4.
    /// </summary>
    Vector3 waveStartPos1;
    Vector3 waveStartPos2;
    Vector3 waveStartPos3;
    Vector3 waveStartPos4;

    private BossCharacter boss;

    public bool _nextWave;

    /// <summary>
    /// When false, LateUpdate clears a buffered main-attack input each frame.
    /// </summary>
    public bool canPrecedeInput = true;

    public GameObject _wavePoint;

    // ゲーム中かどうかのflag
    public bool isBattleStart;

    /// <summary>
    /// True only while AddPool's pool addition is running.
    /// </summary>
    public bool mute_appearance = false;

    private int totalEnableEnemyCount;
    /// <summary>
    /// Holds one entry per EnableEnemy call; index is enemy number minus 1, and the entry stays
    /// true until that enemy dies.
    /// </summary>
    private List<bool> EnemyActiveList;

    /// <summary>
    /// Update counts limit_time down by scaled deltaTime. OnIntervalSec resets it to interval_time,
    /// so with the default of 5 the attacker check runs about every 5 seconds.
    /// </summary>
    public float interval_time = 5.0f;
    public float limit_time = 0.0f;

    private void Awake()
    {
        // The pool is initialised here and again in OnDestroy.
        PoolManager.Init();

        if (_Sm == null)
        {
            _Sm = gameObject.AddComponent<StageManager>();
        }

        _Sm._isLocalMode = true;

        instance = this;

        UserDataManager._IsBattle = true;

        // Assigned only if no handler is set yet, so an existing finish action is kept.
        // ResetFinishAction adds or removes this handler later.
        if (TutorialSceneManager.finishAction == null)
        {
            TutorialSceneManager.finishAction = TutorialBattleEnd;
        }

        EnemyActiveList = new List<bool>();

        // Stays false until Update's fade callback or 1-second timer sets it.
        BattleStage._IsBattleStarted = false;
    }

    public void TutorialBattleEnd()
    {
        SceneManager.LoadTutorialScenarioSceneNoFade();
        CameraFx.instance.StopFx_HpPinch();
    }
	private void Start()
	{
		var a = new object[5120];
		for( var i = 0; i < a.Length; ++i ) {
			a[ i ] = new byte[ 1024 ];
		}
		a = null;

        // Starts the first attacker-check interval.
        limit_time = interval_time;

        // Offline mode comes first so the room leave and join below run locally without a server.
        PhotonNetwork.offlineMode = true;

        if (PhotonNetwork.room != null)
        {
            PhotonNetwork.LeaveRoom();
        }
        PhotonNetwork.JoinRoom(UserDataManager._BattleRoomName);

        // Records experience and level before the battle so the result panel can compare them
        // afterwards.
        PanelResult01.oldExp = UserDataManager.instance._UserDataCur.t_user.exp;
        MUserLv userLvData = DatabaseHelper.GetUserLvByPoint( PanelResult01.oldExp );
        UserDataManager.instance._Level = userLvData.lv;
        PanelResult01.oldLv = UserDataManager.instance._Level;

        isStartUp = true;
	}

    void Update()
    {
        limit_time -= Time.deltaTime;
        if (limit_time <= 0.0f)
        {
            OnIntervalSec();
        }

        // loadEnd is true only when a ResourceManager exists and its bundle value is below -0.5.
        // Otherwise Update keeps waiting each frame.
        bool loadEnd = false;
        if (SingletonMonoBehaviour<ResourceManager>.instance != null && 
            SingletonMonoBehaviour<ResourceManager>.instance.LoadBundleValue() < -0.5f)
            loadEnd = true;

        // One-time stage setup: load the tutorial, limit attackers to one, mark the pool done and
        // clear added equipment to an empty array.
        if (isStartUp && loadEnd)
        {
            isStartUp = false;
            StageManagerInit();
            _Sm.LoadTutorial();
            SingletonMonoBehaviour<EnemyManager>.instance._maxAttacker = 1;
            SingletonMonoBehaviour<EnemyManager>.instance._maxAttackerDef = 1;
            _Sm._IsEndPool = true;
            UserDataManager.instance._UserDataAdd.t_user_equip = new TUserEquip[0];
        }

        // Retried every frame until the "EffectManager" pool exists; _IsFirstLoad then stops it
        // from running again.
        if (_Sm._IsEndPool == true && _IsFirstLoad )
        {
            if (GameObjectPool.GetPool("EffectManager") != null)
            {
                _IsFirstLoad = false;

                // _IsBattleStarted is set by whichever comes first, the fade completion callback
                // or the 1-second timer below.
                FadeManager.FadeBlack(false, 0.5f, () =>
                {
                    BattleStage._IsBattleStarted  = true;
                }, false, false);

                // 開始から1秒後バトル開始
                CoroutineExtensions.WaitThenCallbackRoutine(this, 1.0f, () =>
                {
                    BattleStage._IsBattleStarted = true;
                });

                if (instance != null)
                {
                    StartCoroutine(instance.CreatePlayer());
                }
            }
        }
    }

    void LateUpdate()
    {
        // Runs every frame after Update.
        DeletePrecedeInput();
    }

    private void OnDestroy()
    {
        // アイテム使用画面から戻った時等に、add指定のプールが残って
        // いたりすると見た目がおかしくなる件に対応
        PoolManager.Init();

        // Cleared only if this object still owns the static, so a newer stage instance is not
        // nulled.
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// When buffered input is off, finds the player's "attack" state and reads the pressed-flag
    /// IntVar for the first attack button type from its Blackboard. If the value equals 3 it is
    /// reset to 0 and the method returns true; in every other case it returns false.
    /// </summary>
    private bool DeletePrecedeInput()
    {
        if (!canPrecedeInput)
        {
            List<StateList> states = _playerOwn._PlayerEvents._StateList;
            foreach (StateList state in states)
            {
                if (state._stateName == PRECEDE_INPUT_MAIN_ATTACK_NAME)
                {
                    BehaviourMachine.Blackboard blackboard = state._childObj.GetComponent<BehaviourMachine.Blackboard>();
                    BehaviourMachine.IntVar inputProgress = blackboard.GetIntVar(BehaviourMachine.AttackButtonCheck._PressedFlagKey(BehaviourMachine.AttackButtonCheck.AttackButtonList[0].buttonType));
                    if (inputProgress.Value == PRECEDE_INPUT_NUMBER)
                    {
                        inputProgress.Value = 0;
                        return true;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// mute_appearance stays true only around the pool addition, for code that reads it during that
    /// call.
    /// </summary>
    public void AddPool(int enemyId, int count = 1)
    {
        mute_appearance = true;
        _Sm.AddPoolNoPhoton(enemyId, count);
        mute_appearance = false;
    }

    /// <summary>
    /// Every active pooled enemy that is not dead is killed through EnemyManager.TutorialDeath;
    /// dead or inactive entries are left alone.
    /// </summary>
    public void DisablePool()
    {
        foreach (int key in PoolManager._Pool.Keys)
        {
            if (PoolManager._Pool[key].IsActive)
            {
                if (!PoolManager._Pool[key].EnemyCharacter._isDead)
                {
                    SingletonMonoBehaviour<EnemyManager>.instance.TutorialDeath(PoolManager._Pool[key].EnemyCharacter);
                }
            }
        }
    }

    /// <summary>
    /// idが合致しているプール済み敵を返す
    /// 生きている敵のみ返す
    /// </summary>
    /// <param name="enemy_id"></param>
    /// <returns></returns>
    public EnemyCharacter SelectEnemy(int enemy_id)
    {
        // Returns the first active, living pooled enemy with this id met while iterating the pool
        // keys, or null if none match.
        foreach (int key in PoolManager._Pool.Keys)
        {
            if (PoolManager._Pool[key].IsActive)
            {
                if (!PoolManager._Pool[key].EnemyCharacter._isDead && PoolManager._Pool[key].EnemyId == enemy_id)
                {
                    return PoolManager._Pool[key].EnemyCharacter;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Scales both hp_max and hp of each active living enemy, so the hp ratio is kept; for example
    /// 0.5 turns 200/100 into 100/50.
    /// </summary>
    public void EnemyHpMultiply(float value)
    {
        foreach (int key in PoolManager._Pool.Keys)
        {
            if (PoolManager._Pool[key].IsActive)
            {
                if (!PoolManager._Pool[key].EnemyCharacter._isDead)
                {
                    PoolManager._Pool[key].EnemyCharacter._BattleParam.hp_max *= value;
                    PoolManager._Pool[key].EnemyCharacter._BattleParam.hp      *= value;
                }
            }
        }
    }

    /// <summary>
    /// enemy_no is 1-based, and values below 1 are ignored; enemy 3 clears index 2. The number must
    /// not exceed the list length.
    /// </summary>
    public void DeadEnemySet(int enemy_no)
    {
        if(enemy_no < 1)
        {
            return;
        }

        EnemyActiveList[enemy_no - 1] = false;
    }

    /// <summary>
    /// Counts entries still true; for example three spawns with one death gives 2.
    /// </summary>
    public int ActiveEnemyCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < EnemyActiveList.Count; ++i)
            {
                if (EnemyActiveList[i])
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Returns the enemy's "prefab_name" entry, or an empty string when there is no info row or no
    /// such key.
    /// </summary>
    string GetPrefabName(int enemy_id)
    {
        DataRow ownEnemyInfo = BattleModel.GetEnemyInfo( enemy_id );
        if (ownEnemyInfo != null && ownEnemyInfo.ContainsKey("prefab_name"))
        {
            return (string)ownEnemyInfo["prefab_name"];
        }
        return string.Empty;
    }

	/// <summary>
	/// キャラ出現チェック用
	/// </summary>
	/// <param name="enemyId"></param>
	/// <param name="position"></param>
	public void EnableEnemy(int enemyId, Vector3 position, bool AiDisable = false, int hp = -1)
	{
		// The entry is appended first so EnemyActiveList.Count is this enemy's number for
		// TutorialEnablePool; with two enemies already spawned it passes 3.
		EnemyActiveList.Add( true );

        string prefab_name = _Sm.GetPrefabName(enemyId);

        int view_id = PoolManager.FindPoolViewId(prefab_name, enemyId);

		if ( view_id != 0 )
		{
			PoolManager.TutorialEnablePool(EnemyActiveList.Count, view_id, enemyId, false, position);

            GameObject enemyObj = PoolManager._Pool[view_id].Enemyobj;
            EnemyCharacter enemy = enemyObj.GetComponent<EnemyCharacter>();

            // ※チュートリアル用に追加
            if (enemy != null)
            {
                enemy.AIDisable = AiDisable;

                // Only a positive hp overrides the pooled values; the default of -1 keeps them.
                if (hp > 0)
                {
                    enemy.Hp = hp;
                    enemy.HpMax = hp;
                }
            }
        }
        else
        {
            // No pooled object was found (view id 0). One is added, the provisional entry is
            // removed and the call recurses, so the list still grows by exactly one.
            AddPool(enemyId, 1);
            EnemyActiveList.RemoveAt(EnemyActiveList.Count - 1);
            EnableEnemy(enemyId, position, AiDisable, hp);
        }
    }

    /// <summary>
    /// チュートリアル用に変更
    /// </summary>
    void StageManagerInit()
    {
    }

	public void OnAttack(PlayerCharacter character, EnemyCharacter enemy)
	{

	}

    /// <summary>
    /// Frees this enemy's slot in EnemyActiveList by its enemy number.
    /// </summary>
    public void OnDeathEnemy(EnemyCharacter enemy)
    {
        DeadEnemySet(enemy.enemy_no);
    }

    /// <summary>
    /// After 1.5 seconds restores normal time scale. On the next frame it points the camera at the
    /// own player at size 5 and recentres the movable area.
    /// </summary>
    IEnumerator StartTimeScale()
    {
        yield return new WaitForSeconds(1.5f);
        Time.timeScale = 1.0f;
        yield return 0;
        cameraController.target = _playerOwn.gameObject; //協力プレイがステージ毎違うから微妙…
        cameraController._CameraSize = 5.0f;
        BackgroundInfo._CurMovableArea.center = new Vector3(0, -3.2f, -10);
    }

    /// <summary>
    /// Restarts the countdown and asks EnemyManager to re-check attackers.
    /// </summary>
    void OnIntervalSec()
    {
        limit_time = interval_time;
        SingletonMonoBehaviour<EnemyManager>.instance.AttackerCheck();
    }

    /// <summary>
    /// Freezes the own player, shows the wave UI with from/to numbers and a denominator of
    /// maxStageNum + 1 (2 gives 3), and starts a clear run for every player.
    /// </summary>
    public void StageWin(int fromNum, int toNum, int maxStageNum, System.Action nextStageAction = null)
    {
        _playerOwn.dontMove = true;

        waveUIController.gameObject.SetActive(true);

        waveUIController.fromNum = fromNum;
        waveUIController.toNum = toNum;

        waveUIController.bunboNum = maxStageNum + 1;

        if (nextStageAction != null)
        {
            waveUIController.nextStageAction = nextStageAction;
        }

        foreach (var character in BattleCharacterList.players)
        {
            StartCoroutine(StageClearMove(character));
        }
    }

    /// <summary>
    /// Shared by all StageClearMove loops. Curtain callbacks set it to end them, and StageOpen
    /// clears it for the local player so the next wave's loops can run.
    /// </summary>
    bool moveEndFlag = false;

    /// <summary>
    /// Runs the player right toward x = 60, keeping y and z. distance starts at 1 and grows 6 per
    /// second, so it passes 7 after about one second; then the local player starts the curtain, and
    /// other players register a curtain delegate. The wave UI delegate calls StageOpen for this
    /// player.
    /// </summary>
    IEnumerator StageClearMove(PlayerCharacter player)
    {
        Vector3 toPos = player.gameObject.transform.localPosition;
        Vector3 targetPos = new Vector3(60, player.transform.localPosition.y, player.transform.localPosition.z);

        player._fsm.SendEvent(EVENT_TO_DASH);
        player._direction = 1;
        player.isMoveOverwritted = true;

        waveUIController.SetDelegate(() =>
        {
            StageOpen(player);
        }, player);

        float distance = 1;

        bool curtainFlag = false;

        while (true)
        {
            if (moveEndFlag)
            {
                break;
            }

            distance += Time.deltaTime * 6;

            player.gameObject.transform.localPosition = Vector3.MoveTowards(toPos, targetPos, distance);

            // The local player's curtain end both stops the loops and starts the wave UI; other
            // players only stop.
            if (distance > 7.0f && player.isMe && !curtainFlag)
            {
                curtainFlag = true;
                curtainController.StartEffect(() =>
                {
                    moveEndFlag = true;
                    waveUIController.StartWaveUI();
                });
            }
            else if (distance > 7.0f && !player.isMe && !curtainFlag)
            {
                curtainFlag = true;
                //遅延で早送りの場合もあるので、StartWaveUIのしたでdelegateセットすること
                curtainController.SetOtherPlayerDelegate(() =>
                {
                    moveEndFlag = true;
                });
            }

            yield return 0;
        }
        distance = 1;
    }

    /// <summary>
    /// Only the local player's call ends the curtain effect and resets moveEndFlag; every player
    /// then runs StageOpenMove.
    /// </summary>
    void StageOpen(PlayerCharacter player)
    {
        if (player.isMe)
        {
            curtainController.EndEffect();
            moveEndFlag = false;
        }

        StartCoroutine(StageOpenMove(player));
    }

    /// <summary>
    /// Picks the wave start position by player number (any other number leaves the origin). It
    /// places the player 10 units to its left and dashes right until x reaches the target, using
    /// the same 1 plus 6 per second step as the clear run.
    /// </summary>
    IEnumerator StageOpenMove(PlayerCharacter player)
    {
        float distance = 1;

        Vector3 targetPos = new Vector3();

        if (player.playerNumber == 1)
        {
            targetPos = waveStartPos1;
        }
        else if (player.playerNumber == 2)
        {
            targetPos = waveStartPos2;
        }
        else if (player.playerNumber == 3)
        {
            targetPos = waveStartPos3;
        }
        else if (player.playerNumber == 4)
        {
            targetPos = waveStartPos4;
        }

        // Assigning a Vector2 sets z to 0.
        player.actualTransform.position = new Vector2(targetPos.x - 10, targetPos.y);

        Vector3 toPos = this.transform.TransformPoint(player.actualTransform.localPosition);
        player._fsm.SendEvent(EVENT_TO_DASH);
        player._direction = 1;
        player.isMoveOverwritted = true;

        while (player.actualTransform.position.x < targetPos.x)
        {
            distance += Time.deltaTime * 6;

            player.actualTransform.position = Vector3.MoveTowards(toPos, targetPos, distance);

            yield return 0;
        }
        // Afterwards the local player's movement is released and it gets the wait event, even when
        // this coroutine moved another player.
        _playerOwn.dontMove = false;
        player.isMoveOverwritted = false;
        (_playerOwn._fsm).SendEvent(EVENT_TO_WAIT);
    }

    /// <summary>
    /// Instantiates the PlayerSeed prefab under the stage and yields each frame until the seed has
    /// built its player. It then configures that player as the local one with view id 1 and hooks
    /// its death to the revive routine.
    /// </summary>
    public IEnumerator CreatePlayer()
    {
        Vector3 pos = new Vector3(0f, 0f, 0f);
        GameObject seedObj = Instantiate(Resources.Load<GameObject>("PlayerSeed"), pos, Quaternion.identity) as GameObject;
        PlayerSeed seed = seedObj.GetComponent<PlayerSeed>();
        seedObj.transform.parent = this.transform;

        while (seed._Player == null)
        {
            yield return null;
        }

        _playerOwn = seed._Player;
        _playerOwn.gameObject.tag = "Player";
        _playerOwn.Death += OnDeathLocalPlayer;

        _playerOwn.isMe = true;

        _playerOwn._direction = 1;
        _playerOwn._UserId = UserDataManager.instance._UserDataCur.t_user.id;
        _playerOwn.photonView.viewID = 1;

        float offset = -0.5f;

        // With xMin 0 and yMin 0 these give (2.5, 2), (1.5, 3), (1.5, 1) and (0.5, 2).
        waveStartPos1 = new Vector3(_playerOwn.movableRect.xMin + 3 + offset, _playerOwn.movableRect.yMin + 2);
        waveStartPos2 = new Vector3(_playerOwn.movableRect.xMin + 2 + offset, _playerOwn.movableRect.yMin + 3);
        waveStartPos3 = new Vector3(_playerOwn.movableRect.xMin + 2 + offset, _playerOwn.movableRect.yMin + 1);
        waveStartPos4 = new Vector3(_playerOwn.movableRect.xMin + 1 + offset, _playerOwn.movableRect.yMin + 2);

        // Each pass moves the own player, so it ends on the position for the last index; with one
        // player it stands at waveStartPos1.
        for (int i = 0; i < BattleCharacterList.players.Count; i++)
        {
            switch (i + 1)
            {
                case 1:
                    _playerOwn.actualTransform.position = waveStartPos1;
                    break;
                case 2:
                    _playerOwn.actualTransform.position = waveStartPos2;
                    break;
                case 3:
                    _playerOwn.actualTransform.position = waveStartPos3;
                    break;
                case 4:
                    _playerOwn.actualTransform.position = waveStartPos4;
                    break;
            }
        }

        // StageManagerの読み込み待ちが必要
		CoroutineExtensions.WaitThenCallbackRoutine( this, () => SingletonMonoBehaviour<TutorialSceneManager>.instance._step == TutorialSceneManager._STEP.RUNNING, () =>
		{
            // Runs once the tutorial scene step becomes RUNNING. It initialises and applies battle
            // parameters, rejoins area sync, enables movable-area limits, runs CallOnInit, and
            // calls SetStartPos 0.5 seconds later.
            isBattleStart = true;

			_playerOwn.InitBattleParam();
			UserDataManager.instance.ApplyBattleStatusToBattleParam( _playerOwn );
            _playerOwn.ChangeAreaSync( false );
			_playerOwn.ignoreMovable = false;
			_playerOwn._Intruded = true;

			// PlayerCharacter Awake実行時にPhotonNetworkで生成されたクラス変数が入らないので、このタイミングで初アクセスしてた時はInitさせておく
			CallOnInit( _playerOwn );

			CoroutineExtensions.WaitThenCallbackRoutine( this, 0.5f, SetStartPos );
		} );
    }

    /// <summary>
    /// Marks the seed position as set and makes the camera follow the own player.
    /// </summary>
    void SetStartPos()
    {
        _playerOwn.seed._PositionSet = true;
        SingletonExecInEditNoLateUpdate<CameraController>.instance.target = _playerOwn.gameObject;
    }

    void OnDeathLocalPlayer(CharacterComponent character)
    {
        StartCoroutine(RealivePlayer());
    }

    /// <summary>
    /// チュートリアル用に変更
    /// </summary>
    /// <returns></returns>
    IEnumerator RealivePlayer()
    {
        // Revives 3.5 seconds after death: clears the dead flag, sends the wake-up event and
        // refills hp through SetMaxHp.
        yield return new WaitForSeconds(3.5f);
        _playerOwn._isDead = false;
        _playerOwn._fsm.SendEvent(EVENT_TO_WAKEUP);
        SetMaxHp();
    }


    /// <summary>
    /// The local player always walks to slot 1. Others take slots 2, 3 and so on in list order,
    /// with network sync turned off for each. The clear effect plays, and ExitBattle shows the
    /// result 5 seconds later.
    /// </summary>
    void BattleClear()
    {
        SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUIWindow("BattleClear()");
        OnEnd();
        _playerOwn.dontMove = true;

        DialogManager.Close();
        int nextPlayerNumber = 2;

        for (int i = 0; i < BattleCharacterList.players.Count; i++)
        {
            BattleCharacterList.players[i].networkCharacter.noSynchro = true;

            if (BattleCharacterList.players[i].isMe)
            {
                StartCoroutine(PlayerMoveWin(BattleCharacterList.players[i], 1));
            }
            else
            {
                StartCoroutine(PlayerMoveWin(BattleCharacterList.players[i], nextPlayerNumber));
                nextPlayerNumber++;
            }
        }

        SingletonMonoBehaviour<StageEffectController>.instance.PlayEffect(
            "Battle_clear",
            null,
            1.0f,
            false,
            null,
            false
        );

        StartCoroutine(ExitBattle());
    }

    /// <summary>
    /// チュートリアル用変更
    /// </summary>
    /// <param name="player"></param>
    /// <param name="playerNumber"></param>
    /// <returns></returns>
    IEnumerator PlayerMoveWin(PlayerCharacter player, int playerNumber)
    {
        // Dead players do not move. The player faces left if at or past the slot's x and is
        // tweened over distance divided by 6 seconds, so 12 units take 2 seconds. On completion
        // the run-end event is sent and the player faces right again.
        if (!player._isDead)
        {
            player.StopBadStatusAll();

            float speed = 1.0f;

            Vector3 toPos = player.actualTransform.localPosition;

            Vector3 targetPos = new Vector3();

            if (playerNumber == 1)
            {
                targetPos = new Vector3(14.5f, -0.5f, -0.5f);
            }
            else if (playerNumber == 2)
            {
                targetPos = new Vector3(12.6f, -1.6f, -1.6f);
            }
            else if (playerNumber == 3)
            {
                targetPos = new Vector3(16.6f, -1.6f, -1.6f);
            }
            else if (playerNumber == 4)
            {
                targetPos = new Vector3(14.5f, -3.0f, -3.0f);
            }

            cameraController.battleEndFlag = true;

            player._fsm.SendEvent(EVENT_TO_DASH);

            if (player.actualTransform.localPosition.x >= targetPos.x)
            {
                player._direction = -1;
            }
            else
            {
                player._direction = 1;
            }
            speed = 6.0f;

            float time = Vector3.Distance(player.actualTransform.localPosition, targetPos) / speed;
            // The tween moves the seed object, while the duration is measured from
            // actualTransform.
            LeanTween.moveLocal(player.seed.gameObject, targetPos, time).setOnComplete(() =>
            {
                player._PlayerEvents.currentChildMachine.enabledState.SendEvent(EVENT_TO_RUN_END);
                player._direction = 1;
            });

            yield return 0;
        }
    }

	/// <summary>
	/// Targets the first active living pooled enemy found, or the own player when there is none.
	/// </summary>
	public void StressCameraProductionToEnemy()
	{
		GameObject	target = null;

		foreach( int key in PoolManager._Pool.Keys ) {
			if( PoolManager._Pool[ key ].IsActive && !PoolManager._Pool[ key ].EnemyCharacter._isDead ) {
				target = PoolManager._Pool[ key ].EnemyCharacter.gameObject;
				break;
			}
		}
		if( !target )
			target = _playerOwn.gameObject;

		StressCameraProduction( target );
	}
	public void StressCameraProduction( GameObject target )
	{
		// At 0.4 time scale the 1.5-second WaitForSeconds in EndStressCamera lasts about 3.75 real
		// seconds, because it counts scaled time.
		Time.timeScale = 0.4f;

		old_camera_target = cameraController.target;
		cameraController.target = target;
		cameraController._CameraSize = 4.0f;
		CameraFx.instance.StartFx_BossClear( 3.0f );

		// The restore coroutine runs on GameCoreRoot rather than this component.
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine( EndStressCamera() );
	}

	/// <summary>
	/// Camera target saved by StressCameraProduction and restored by EndStressCamera.
	/// </summary>
	private GameObject old_camera_target;
	IEnumerator EndStressCamera()
	{
		yield return new WaitForSeconds( 1.5f );
		Time.timeScale = 1.0f;
		cameraController.target = old_camera_target;
		cameraController._CameraSize = 5.0f;
	}

    /// <summary>
    /// Resets current hp to the base value; hp max is untouched.
    /// </summary>
    private void SetMaxHp()
    {
        _playerOwn._BattleParam.hp = _playerOwn._BattleParamBase.hp;
    }

    /// <summary>
    /// チュートリアル用に変更
    /// </summary>
    /// <param name="player"></param>
    void CallOnInit(PlayerCharacter player)
    {
        var parameter = new Dictionary<string, object>();
        player.seed.playerName = UserDataManagerBase.t_user.titleName;
        player.SetLv(UserDataManagerBase.t_user.level);
        // Refreshes battle params before _BattleParamBase is serialised into the dictionary.
        UserDataManager.instance.UpdateBattleParam(true);
        parameter["battle_param_base"] = UserDataManager.instance._BattleParamBase.ToJson();
        parameter["_UserId"] = player._UserId.ToString();
        parameter["name"] = UserDataManagerBase.t_user.title + @"\"+ UserDataManagerBase.t_user.name;
        parameter["lv"] = UserDataManagerBase.t_user.level;
        parameter["equip_main"] = UserDataManager.equipMain.equip_id;
        if (UserDataManager.equipSub.equip_id > 0) parameter["equip_sub"] = UserDataManager.equipSub.equip_id;
        parameter["equip_body"] = UserDataManager.equipBody.equip_id;
        parameter["equip_head"] = UserDataManager.equipHead.equip_id;
        parameter["equip_dress_body"] = UserDataManager.GetEquipDressBodyId();
        parameter["equip_dress_head"] = UserDataManager.GetEquipDressHeadId();
        parameter["hair"] = UserDataManager.hair;
        parameter["face"] = UserDataManager.face;
        parameter["voice"] = UserDataManager.voice;
        parameter["gender"] = UserDataManager.instance._UserDataCur.t_user_character.gender;


        player.networkCharacter.OnInit(parameter);
    }

    void ShowLoadingDialog(bool show)
    {
        if (loadingDialog)
        {
            // In offline mode the dialog is always hidden.
            loadingDialog.SetActive(show && !PhotonNetwork.offlineMode);
        }
    }

    void ShowMessageDialog( string message, EventDelegate.Callback onClick = null )
    {
        ShowLoadingDialog( false );
        if( messageDialog ) {
            messageDialog.Show( message, onClick );
        }
    }

    void LoadTitle()
    {
        SceneManager.LoadTitleScene();
    }

    void OnBattleResult()
    {
    }

    public void ShowMenuDialog()
    {
        _Menu.SetActive(true);
    }
    /// <summary>
    /// Delegate += and -= add or remove one subscription each, so passing true twice subscribes
    /// TutorialBattleEnd twice.
    /// </summary>
    public void ResetFinishAction( bool set_battleEnd )
    {
        if( set_battleEnd ) {
            TutorialSceneManager.finishAction += TutorialBattleEnd;
        } else {
            TutorialSceneManager.finishAction -= TutorialBattleEnd;
        }
    }

    public void OnEnd()
    {

    }

    /// <summary>
    /// Waits 5 seconds after the clear, activates the result panel, and one frame later switches it
    /// to result state 1.
    /// </summary>
    IEnumerator ExitBattle()
    {
        yield return new WaitForSeconds(5.0f);
        panelResultNewUI.SetActive(true);
        StartCoroutine( SetResult1State() );
    }

	IEnumerator SetResult1State()
	{
		yield return 0;
		panelResultNewUI.GetComponent< PanelNewResult >().SetResult1State();
	}

    public void LoadTownScene()
    {
        SceneManager.LoadTownScene();
    }

    void CheckTime()
    {

    }

}
