/*
 * Runs the town scene. Awake picks the background and hooks Photon events, and Start either
 * connects to Photon or, for a tutorial user, joins a random offline room, then checks for daily
 * news or a scenario. Photon's callbacks drive room joining. A lobby join tries a random room
 * filtered by city, build and password, a failed random join creates a hidden room, and failed
 * creates or joins retry after two seconds, with PhotonJoinRetryCount choosing a "_re" room name.
 * The local player is made only once ObderelPhotonMonoBehaviour._IsJoinRoom is true: on first
 * entry through PlayAfterTutorial, on later joins through OnJoinedRoom. ScenarioFlag hides NPCs
 * and players while a scenario scene plays.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TownScene : SingletonPhotonMonoBehaviour<TownScene>
{
    #region フィールドとプロパティ

    #region String

    /// <summary>
    /// Filled in OnJoinedLobby as a readable line with the room name and build. It is not sent to
    /// Photon: the ps value sent there comes from UserDataManager.RoomPassword.
    /// </summary>
    public string roomProperties = string.Empty;

    #endregion

    #region Boolean

    /// <summary>
    /// Stays true until CreateMyPlayer has finished its setup once. Only after that does
    /// OnJoinedRoom recreate the player on a later join.
    /// </summary>
    public bool                     isCreateFirst = true;
    /// <summary>
    /// Cleared by the first OnJoinedRoom, so the first join leaves player creation to
    /// PlayAfterTutorial and only later joins create the player from OnJoinedRoom.
    /// </summary>
    public bool                     isJoinFirst = true;
    private bool                    _scenario_flag = false;

    #endregion

    #region Object

    public MessageDialog            messageDialog;

    #endregion

    #region Component

    /// <summary>
    /// Spawn areas that GetPlayerStartPos picks from according to gTownStartPos. OnDrawGizmos reads
    /// all four, so each must be assigned in the scene.
    /// </summary>
    public PlayerStartPos           _PlayerStartPos;
    public PlayerStartPos           _PlayerStartPosEvent;
    public PlayerStartPos           _PlayerStartPosQuestCounter;
    public PlayerStartPos           _PlayerStartPosTutorial;

    #endregion

    #region Vector

    /// <summary>
    /// Chosen once in Start. CreateMyPlayer moves every newly made player seed here, so a player
    /// re-created after a rejoin appears at the same spot.
    /// </summary>
    private UnityEngine.Vector2     _StartPos;

    #endregion

    #region Int

    /// <summary>
    /// Drives the room name in OnJoinedLobby. Each failed create or join adds 1, a join timeout
    /// adds 5, and a successful join resets it to 0.
    /// </summary>
    public int                      PhotonJoinRetryCount;
    private int                     rpctest = 0;

    #endregion

    #region static

    /// <summary>
    /// Static, so the value chosen before the scene loads survives into it. GetPlayerStartPos
    /// overwrites it with tutorial whenever TutorialManager.GetTutorialExit() is true.
    /// </summary>
    public static TownStartPos      gTownStartPos = 0;
    public static bool              gOpenCharaMakeWhenLoad;
    /// <summary>
    /// Static across scene loads. OnJoinedRoom sets it after showing the lock dialog, so that
    /// dialog appears once per exclusive room, and every branch that drops the exclusive password
    /// clears it.
    /// </summary>
    public static bool              _isRockMsg = false;

    #endregion

    #region List

    /// <summary>
    /// Cleared on each join that passes the player-count check in OnJoinedRoom.
    /// </summary>
    private      List<string>       _TryJoinRooms = new List<string>();
    private      List<MTown_scenery> _TownSceneryList = new List<MTown_scenery>();

    #endregion

    #region Enum

    public enum TownStartPos
    {
        login = 0, 
        quest_counter, 
        event_counter, 
        tutorial, 
    }

    #endregion

    #region Other

    /// <summary>
    /// Photon settings row read in Awake. city_join_limit is both the random-join filter's player
    /// limit and the created room's cap, and city_join_check is compared in the lock move check.
    /// </summary>
    private MPhoton                 _Photon;
    public  fukidashi_root          fukidashiRoot;
    private PlayerCharacter         _MyPlayer;
    /// <summary>
    /// Timeout component for the current join attempt. OnJoinedLobby cancels the old one before
    /// adding a new one, so only the latest attempt can call ReConnectPhoton.
    /// </summary>
    private TaskEvent               JoinTimeout;

    #endregion

    #region Property
    /// <summary>
    /// Setting true deactivates the NPCs in fukidashiRoot and every player in BattleCharacterList;
    /// setting false activates them again. Objects already in the wanted state are left untouched.
    /// </summary>
    public bool ScenarioFlag
    {
        get
        {
            return this._scenario_flag;
        }

        set
        {
            foreach (NpcCharacter npc in this.fukidashiRoot.townNpcCharacterList)
            {
                if (npc.gameObject.activeSelf != !value)
                {
                    npc.gameObject.SetActive(!value);
                }
            }
            foreach (PlayerCharacter player_char in BattleCharacterList.instance._players)
            {
                if (player_char.gameObject.activeSelf != !value)
                {
                    player_char.gameObject.SetActive(!value);
                }
            }

            this._scenario_flag = value;
        }
    }
    #endregion


    #endregion

    #region MonoBehaviourメソッド
    protected override void Awake()
    {
        base.Awake();

        // Multi-touch stays off while the town scene lives, and OnDestroy turns it back on.
        DialogManager.instance.uiCamera.allowMultiTouch = false;
        if (SceneManager.hasInstance)
        {
            SceneManager.instance.execloadflg = false;
        }
        this._Photon = DatabaseHelper.GetPhotonSetting();

        this._scenario_flag = false;
        // This is a plain assignment, so any handler set earlier is replaced by this scene's
        // OnEventCall.
        PhotonNetwork.OnEventCall = this.OnEventCall;

        TapJoyManager.visitTown();
        LocalPush.Init();

        PlayerSkeletonPool.showSkeletonMode = PlayerSkeletonPool.ShowSkeletonMode.show_all;

        if (!UserDataManagerBase.t_user.isTutorialUser)
        {
            UserDataManager.instance.GetFriends(null);
        }

        this._TownSceneryList.Clear();
        this._TownSceneryList = new List<MTown_scenery>(DatabaseHelper.GetTownScenery());
        if (this._TownSceneryList.Count != 0)
        {
            // Keeps the highest-priority scenery. The strict comparison keeps the first of equal
            // ones, so priorities 1, 3, 3 select the second entry. With no entries, or a null
            // name, the normal town background is used.
            var sortedlist = this._TownSceneryList[0];
            for (int i = 1; i < this._TownSceneryList.Count; i++)
            {
                if (sortedlist.priority < this._TownSceneryList[i].priority)
                {
                    sortedlist = this._TownSceneryList[i];
                }
            }
            string asset_name = sortedlist.name;
            if (asset_name != null)
            {
                BackgroundManager.instance.SwitchBg(asset_name, 2);
            }
            else
            {
                BackgroundManager.instance.SwitchBg("bg_town_normal", 2);
            }
        }
        else
        {
            BackgroundManager.instance.SwitchBg("bg_town_normal", 2);
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        DialogManager.instance.uiCamera.allowMultiTouch = true;

        PlayerSkeletonPool.showSkeletonMode = PlayerSkeletonPool.ShowSkeletonMode.show_all;
        // Clears the pending image downloads and the database cache, so nothing queued or cached
        // by the town carries into the next scene.
        ResourceManager.instance.nowDownloadStackImages.Clear();
        DatabaseManager.ClearCacheData();
    }

    private void Start()
    {
        SoundManager.instance.PlayBGMAfterFadeOut(1);

        /// GCで重くなるのを回避する為に最初にバイト配列をインスタンス化させておく
        var list = new byte[5120][];
        // 5120 arrays of 1024 bytes, 5 MiB in all, are made up front and released together by
        // dropping the only reference to them.
        for (int i = 0, max = list.Length; i < max; ++i)
        {
            list[i] = new byte[1024];
        }
        list = null;

        UserDataManager.instance.UpdateStat();

        // 最初のタウンの位置をリセット
        PlayerPrefsX.SetVector3("playerPos", new Vector3(-1, -1, -1));

        if (!UserDataManagerBase.t_user.isTutorialUser)
        {
            PhotonManager.Connect();
            // Falls back to ReconnectToPhoton after 3 seconds. OnConnectedToPhoton cancels this
            // Invoke, so it runs only when the connection has not come up by then.
            Invoke("ReconnectToPhoton", 3);
        }
        else
        {
            // A tutorial user's town stays offline until the tutorial ends (OnTutorialEnd): its own room holds the player.
            PhotonNetwork.offlineMode = true;
            // Random.Range with int bounds excludes the upper one, so the room is named offline1
            // to offline9999.
            PhotonNetwork.JoinRoom("offline" + UnityEngine.Random.Range(1, 10000));
        }
        // CheckSenario runs before _StartPos is set. This works because the player is made later,
        // by coroutines that wait for a joined room.
        this.CheckSenario();
        this._StartPos = this.GetPlayerStartPos();

        // Until the player exists, the camera follows this empty object at the spawn point.
        // CreateMyPlayer or Update later switch the target.
        GameObject obj = new GameObject("dummy_target");
        obj.transform.position = this._StartPos;
        CameraController.instance.target = obj;

        var chatLogger = ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME);
        chatLogger.DeleteLog(); //全ての履歴削除

        // この時点では見えない状態でいて下さい。
        Banner.instance._BannerImage2.gameObject.GetComponent<UIWidget>().alpha = 0f;
    }

    private void OnDrawGizmos()
    {
        this._PlayerStartPos.DrawGizmo();
        this._PlayerStartPosEvent.DrawGizmo();
        this._PlayerStartPosQuestCounter.DrawGizmo();
        this._PlayerStartPosTutorial.DrawGizmo();
    }

    protected override void Update()
    {
        base.Update();

        // Outside scenarios, a camera left on anything but the local player, the dummy target
        // included, is pointed back at the local player on the next frame.
        if (CameraController.instance.target != null && PlayerCharacter.LocalPlayer != null &&
           CameraController.instance.target != PlayerCharacter.LocalPlayer.gameObject && !ScenarioSceneManager.isRunning)
        {
            CameraController.instance.target = PlayerCharacter.LocalPlayer.gameObject;
            Debug.LogError("プレイヤーを見失ったのでローカルプレイヤーをセットし直し");
        }
    }
    #endregion

    #region privateメソッド

    /// <summary>
    /// 自分のプレイヤーの生成
    /// </summary>
    private IEnumerator CreateMyPlayer()
    {
        // Any earlier local player is destroyed first. A PlayerSeed is then instantiated over the
        // network, and the routine yields frame by frame until the seed has built its
        // PlayerCharacter.
        if (this._MyPlayer != null)
        {
            PhotonNetwork.Destroy(this._MyPlayer.photonView);
        }
        var seedObj = PhotonNetwork.Instantiate("PlayerSeed", UnityEngine.Vector3.zero, Quaternion.identity, 0);
        var seed = seedObj.GetComponent<PlayerSeed>();
        while (seed._Player == null)
        {
            yield return null;
        }
        var playerObj = seed._Player.gameObject;
        playerObj.tag = "Player";
        this._MyPlayer = seed._Player;

        this._MyPlayer.isMe = true;

        this._MyPlayer.ignoreMovable = true; // スタート時はプレイヤーを動けないようにする

        // The seed is moved to _StartPos and marked as placed only after its character exists.
        seedObj.transform.position = this._StartPos;
        seed._PositionSet = true;
        if (!ScenarioSceneManager.isRunning)
        {
            CameraController.instance.target = playerObj;
        }

        // Movement stays locked until the player reports IsReady. The rest of this method carries
        // on without waiting for that.
        CoroutineExtensions.WaitThenCallbackRoutine(this,
            delegate()
            {
                return this._MyPlayer.IsReady == true;
            },
            delegate()
            {
                this._MyPlayer.ignoreMovable = false;
            }
        );

        this._MyPlayer._V3LastPos = this._MyPlayer.actualTransform.position;
        this._MyPlayer._UserId = UserDataManager.instance._UserDataCur.t_user.id;
        // OnInit is broadcast before isCreateFirst is cleared. Clearing it is what lets
        // OnJoinedRoom recreate the player on later joins.
        this.CallOnInit(this._MyPlayer);
        this.isCreateFirst = false;

        if (PlayerArrow.instance && !Panel_GachaFx.isInGachaScene)
        {
            PlayerArrow.instance.SetPlayerSeed();
        }

        this._MyPlayer.dontMove = false;
    }

    /// <summary>
    /// プレイヤースポーン位置の取得
    /// </summary>
    private UnityEngine.Vector2 GetPlayerStartPos()
    {
        Vector2 startPos = Vector2.zero;

        // A finished tutorial overrides whatever start position was chosen. A value not covered by
        // the switch leaves the position at zero.
        if (TutorialManager.GetTutorialExit())
        {
            gTownStartPos = TownStartPos.tutorial;
        }

        switch (gTownStartPos)
        {
            case TownScene.TownStartPos.login:
                startPos = this._PlayerStartPos.GetRandomPos();
                break;

            case TownScene.TownStartPos.quest_counter:
                startPos = this._PlayerStartPosQuestCounter.GetRandomPos();
                break;

            case TownScene.TownStartPos.event_counter:
                startPos = this._PlayerStartPosEvent.GetRandomPos();
                break;

            case TownScene.TownStartPos.tutorial:
                startPos = this._PlayerStartPosTutorial.GetRandomPos();
                break;
        }

        return startPos;
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    public void CallOnInitChangeDress(bool showDress)
    {
        // Sets the flag on the character and on its network copy, then resends OnInit through
        // CallOnInit.
        PlayerCharacter.LocalPlayer.showDress = showDress;
        PlayerCharacter.LocalPlayer.networkCharacter.showDress = showDress;
        this.CallOnInit(PlayerCharacter.LocalPlayer);
    }

    /// <summary>
    /// 初期化処理
    /// </summary>
    /// <param name="character"></param>
    public void CallOnInit(PlayerCharacter character)
    {
        // Sends the user's name, equipment, dress, hair, face and gender to every client as
        // OnInit. UpdateBattleParam(true) runs before the equip fields are read.
        TUser user = UserDataManagerBase.t_user;
        character.seed.playerName = user.titleName;

        var data = new Dictionary<string, object>();
        UserDataManager.instance.UpdateBattleParam(true);
        data["name"] = UserDataManagerBase.t_user.titleName;
        data["equip_main"] = UserDataManager.equipMain.equip_id;
        data["equip_sub"] = UserDataManager.equipSub.equip_id;
        data["equip_body"] = UserDataManager.equipBody.equip_id;
        data["equip_head"] = UserDataManager.equipHead.equip_id;
        data["equip_dress_body"] = UserDataManager.GetEquipDressBodyId();
        data["equip_dress_head"] = UserDataManager.GetEquipDressHeadId();
        data["hair"] = UserDataManager.hair;
        data["face"] = UserDataManager.face;
        data["gender"] = UserDataManager.instance._UserDataCur.t_user_character.gender;
        data["_UserId"] = character._UserId.ToString();

        // The view's earlier buffered RPCs are removed first. The AllBuffered OnInit then leaves a
        // single buffered copy, which players joining later receive.
        PhotonNetwork.RemoveRPCs(character.photonView);
        character.photonView.RPC("OnInit", PhotonTargets.AllBuffered, data);
    }

    /// <summary>
    /// メッセージダイアログの表示
    /// </summary>
    private void ShowMessageDialog(string message, EventDelegate.Callback onClick = null)
    {
        if (this.messageDialog)
        {
            this.messageDialog.Show(message, onClick);
        }
    }

    /// <summary>
    /// タイトルシーンのロード
    /// </summary>
    private void LoadTitle()
    {
        SceneManager.LoadTitleScene();
    }

    /// <summary>
    /// シナリオチェック
    /// </summary>
    public void CheckSenario()
    {
        // Dates become yyyyMMdd integers, which grow with the calendar, so any later day gives a
        // positive difference, even across a month or year end. With no saved value the default is
        // one less than today, so the first visit counts as a new day.
        long unixTime = UnixTime.Now();
        DateTime date = UnixTime.FromUnixTime(unixTime);
        int nowTimeInt = date.ToString("yyyyMMdd").ToInt();
        int lastTimeInt = PlayerPrefs.GetInt("DAYLY_NEWS", nowTimeInt - 1);

        // 日付変わっていたら表示
        bool isNews = ((nowTimeInt - lastTimeInt) > 0) ? true : false;

        // The screen goes black first, and every branch below fades it back in.
        FadeManager.FadeBlack(true, 0.1f, null, false, false);

        if (!UserDataManagerBase.t_user.isTutorialUser && isNews)
        {
            // 回線エラー中に入って欲しくないのでロードが完了してからに変更
            CoroutineExtensions.WaitThenCallbackRoutine(this,
                delegate()
                {
                    return ObderelPhotonMonoBehaviour._IsJoinRoom == true;
                },
                delegate()
                {
                    //少し遅延させる。
                    CoroutineExtensions.WaitThenCallbackRoutine(this, 1.5f, () =>
                    {
                        FadeManager.FadeBlack(false, 0.5f, null, false, false);
                    });
                    // News opens only after the room join. The scenario and the talk bubbles
                    // follow from OnCloseDailyNews once the page is closed.
                    this.ShowNews(nowTimeInt);
                }
            );
        }
        else
        {
            FadeManager.FadeBlack(false, 0.1f, null, false, false);
            // TutorialScenarioSelector returns whether it started an intro. If it did, the player
            // is set up from its callback; otherwise the player is set up right away, and
            // TutorialSelector is shown too.
            bool isIntro = TutorialTownUIManager.instance.TutorialScenarioSelector(() =>
            {
                this.PlayAfterTutorial();
                this.fukidashiRoot.gameObject.SetActive(true);
            });
            if (!isIntro)
            {
                this.PlayAfterTutorial();
                this.fukidashiRoot.gameObject.SetActive(true);
                TutorialTownUIManager.instance.TutorialSelector(true);
            }
        }
    }

    /// <summary>
    /// シナリオを再生
    /// </summary>
    private void PlaySenario()
    {
        // ScenarioFlag becomes true only when a scenario scene is found and loaded. Otherwise
        // PlayAfterTutorial runs at once; after a scenario, ScenarioEnd runs it instead.
        MTownScenario scenario = DatabaseHelper.GetTownScenarioPlay((int)MTownScenarioTerm.TOWNSCENARIO_BOOT_ID.IN_TO_TOWN);

        if (scenario != null && !string.IsNullOrEmpty(scenario.scene))
        {
            this.ScenarioFlag = true;
            ScenarioSceneManager.ScenarioId = scenario.id;
            SceneManager.LoadAddScenarioScene(scenario.scene, scenario.scene_title, () =>
            {
                this.ScenarioEnd();
            }, true);
        }
        if (!this.ScenarioFlag)
        {
            this.PlayAfterTutorial();
        }
    }

    /// <summary>
    /// シナリオ終了
    /// </summary>
    private void ScenarioEnd()
    {
        // ScenarioExitEvent returns true when it has queued PlayAfterTutorial itself. When it
        // returns false, PlayAfterTutorial is called here, so it runs on both paths.
        if (!this.ScenarioExitEvent(this.PlayAfterTutorial))
        {
            this.PlayAfterTutorial();
        }
    }

    /// <summary>
    /// シナリオ終了処理
    /// </summary>
    private bool ScenarioExitEvent(Action onFinish = null)
    {
        // Players and NPCs are shown again first. When ScenarioSceneManager.OnExit() returns true,
        // onFinish waits 0.5 seconds and then until no dialog is open, and the true result tells
        // the caller not to call onFinish itself.
        this.ScenarioFlag = false;
        if (ScenarioSceneManager.OnExit())
        {
            CoroutineExtensions.WaitThenCallbackRoutine(this, 0.5f, () =>
            {
                CoroutineExtensions.WaitThenCallbackRoutine(this,
                    () => DialogManager.instance._DialogList.Count <= 0,
                    onFinish
                );
            });
            return true;
        }
        return false;
    }

    /// <summary>
    /// プレイヤー生成
    /// </summary>
    private void PlayAfterTutorial()
    {
        // after_tutorial
        bool isTutorial = TutorialManager.GetAfterTutorialFlag();
        // The after-tutorial dialog opens one second later and the flag is cleared at the same
        // moment, so the dialog appears only once.
        if (isTutorial)
        {
            CoroutineExtensions.WaitThenCallbackRoutine(this, 1.0f, () =>
            {
                DialogManager.OpenAfterTutorial(10.0f, true);
                TutorialManager.SetAfterTutorialFlag(false);
            });
        }

        // Player creation and the town dialog check both wait until the room is joined. The dialog
        // check also waits for fukidashiRoot's quest result setup.
        Action callBack = delegate
        {
            this.StartCoroutine(this.CreateMyPlayer());

            CoroutineExtensions.WaitThenCallbackRoutine(this, () => this.fukidashiRoot.AlreadyQuestResultInit, () =>
            {
                this.fukidashiRoot.TownDialogCheck();
            });
        };
        CoroutineExtensions.WaitThenCallbackRoutine(this, () => ObderelPhotonMonoBehaviour._IsJoinRoom, callBack);
        FadeManager.FadeBlack(false, 0.5f, null, false, false);
    }

    /// <summary>
    /// NPCシナリオ再生
    /// </summary>
    public void NpcSenarioCheck(int npcNumber, Action onFinish)
    {
        // Works like PlaySenario for one NPC: with a scene, onFinish runs after the scenario's
        // exit handling; otherwise it runs right away. ScenarioFlag is set after the load call,
        // and the check below reads it to tell the two cases apart.
        MTownScenario scenario = DatabaseHelper.GetTownScenarioPlay((int)MTownScenarioTerm.TOWNSCENARIO_BOOT_ID.NPC_CHECK_ID, npcNumber);
        if (scenario != null && !string.IsNullOrEmpty(scenario.scene))
        {
            ScenarioSceneManager.ScenarioId = scenario.id;
            SceneManager.LoadAddScenarioScene(scenario.scene, scenario.scene_title, () =>
            {
                this.ScenarioExitEvent(() =>
                {
                    if (onFinish != null)
                    {
                        onFinish();
                    }
                });
            }, true);
            this.ScenarioFlag = true;
        }
        if (!this.ScenarioFlag && onFinish != null)
        {
            onFinish();
        }
    }

    /// <summary>
    /// ニュース表示
    /// </summary>
    private void ShowNews(int now)
    {
        // Today is saved first, which keeps CheckSenario from showing the news again on the same
        // day.
        PlayerPrefs.SetInt("DAYLY_NEWS", now);
        SoundManager.instance.PlaySE(1, 1);
        // Removing before adding keeps a single subscription when the news page opens more than
        // once.
        WebView.instance.OnClose -= this.OnCloseDailyNews;
        WebView.instance.OnClose += this.OnCloseDailyNews;
        WebView.instance.OpenPage("/information");
    }

    /// <summary>
    /// ニュースを閉じた時の処理
    /// </summary>
    public void OnCloseDailyNews()
    {
        Debug.LogError("OnCloseDailyNews");
        // Clears every OnClose handler, not just this one, before the town scenario plays.
        WebView.instance.OnClose = null;
        this.PlaySenario();
        this.fukidashiRoot.gameObject.SetActive(true);
    }

    /// <summary>
    /// フィールド上にいるNPC
    ///  非表示と表示切り替え
    /// </summary>
    public void AllSetShowNPC(bool value)
    {
        // Only the NPCs made by TownCreateNpc are switched. Nothing happens when it has no
        // instance.
        if (TownCreateNpc.instance != null)
        {
            foreach (GameObject obj in TownCreateNpc.instance.npcCharacters)
            {
                obj.SetActive(value);
            }
        }
    }

    /// <summary>
    /// 再接続
    /// </summary>
    private void ReconnectToPhoton()
    {
        // Gives up at once when PhotonManager.IsTownLockRockClear() is false. Otherwise it shows
        // the connecting dialog and retries through CallReConnect with a deadline of 300 past
        // UnixTime.Now(); the failure callback sends the player to the title.
        if (!PhotonManager.IsTownLockRockClear())
        {
            return;
        }

        DialogManager.OpenConectingNow();
        this.CallReConnect(() =>
        {
            DialogManager.OpenDialogOneButton("通信失敗", "通信に失敗しました。\nタイトルに戻ります。", "OK", () =>
            {
                SceneManager.LoadTitleScene();
            }, null);
        }, 300 + UnixTime.Now());
    }

    /// <summary>
    /// チュートリアル終了
    /// </summary>
    public void OnTutorialEnd()
    {
        PhotonManager.Connect();
    }

    /// <summary>
    /// Photonの再接続
    /// </summary>
    private void ReConnectPhoton()
    {
        // JoinTimeout calls this when a join has not completed. It disconnects, connects again and
        // adds 5 to the retry count, so the next lobby join targets the next _re room: from a
        // count of 0, that is normal_re1.
        instance.SelfPhotonDisconnect();
        PhotonManager.Connect();
        this.PhotonJoinRetryCount += 5;
    }

    /// <summary>
    /// ロビー入室時の処理
    /// </summary>
    private void OnJoinedLobby()
    {
        // Being in a room already means there is nothing to join. This also covers the 2-second
        // retries Invoked after failures.
        if (PhotonNetwork.inRoom)
        {
            return;
        }

        if (this.JoinTimeout != null)
        {
            this.JoinTimeout.Cancel();
        }
        // Each attempt gets a fresh TaskEvent set to 10 that calls ReConnectPhoton, unless
        // OnJoinedRoom cancels it first.
        this.JoinTimeout = gameObject.AddComponent<TaskEvent>();
        this.JoinTimeout.Init(10, ReConnectPhoton);

        var roomName = "normal";
        // A count of 5 gives normal_re1 and 10 gives normal_re2, while 0, 3 or 7 keep plain
        // normal. Failures that add 1 therefore change the room name only at each fifth.
        if (this.PhotonJoinRetryCount > 0 && this.PhotonJoinRetryCount % 5 == 0)
        {
            roomName += "_re" + (this.PhotonJoinRetryCount / 5);
        }

        // The random join matches only rooms whose city, build and ps lobby properties equal
        // these, so players with a different build or password are never placed together.
        ExitGames.Client.Photon.Hashtable expectedCustomRoomProperties = new ExitGames.Client.Photon.Hashtable()
        {
            { "city", roomName },
            { "build", BuildEnvironment.Buildname },
            { "ps", UserDataManager.RoomPassword },
        };
        this.roomProperties = "RoomProperties : " + roomName + " " + BuildEnvironment.Buildname + " 5090";

        if (!string.IsNullOrEmpty(UserDataManager._ExclusivePassword))
        {
            // With an exclusive password, the server check comes first. On success, the random
            // join uses the same properties and the lock UI is shown.
            GameApiManager.instance.ExclusiveRoomTryJoin(UserDataManager._ExclusivePassword, (string res) =>
            {
                Panel_NowLoad_Tips2.RoomChange();
                PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, (byte)this._Photon.city_join_limit);
                TownRock.ShowTownRockUI();
            }, (string res) =>
            {
                IDictionary resDic = MiniJSON.Json.Deserialize(res) as IDictionary;
                string error_code = resDic["error_code"].ToString();
                // Error 4600203 still joins and shows the lock UI. 4600201 and 4600202 are handled
                // alike: the saved password is dropped, a dialog is shown, and after OK the join
                // runs with ps set to 5090. Any other error drops the password and joins at once.
                if (error_code == "4600203")
                {
                    PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, (byte)this._Photon.city_join_limit);
                    TownRock.ShowTownRockUI();
                }
                else if (error_code == "4600201")
                {
                    UserDataManager._ExclusivePassword = string.Empty;
                    expectedCustomRoomProperties["ps"] = "5090";
                    _isRockMsg = false;
                    PlayerPrefsEx.SetString("EXCLUSIVE_ROOM", string.Empty);

                    SoundManager.instance.PlaySE(1, 4);
                    DialogManager.OpenDialogOneButton(
                        "ロックされたタウンに入れません",
                        "このロックされたタウンは\n定員オーバー、または存在しないタウンです。",
                        "OK",
                        () =>
                        {
                            SoundManager.instance.PlaySE(1, 1);
                            PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, (byte)this._Photon.city_join_limit);
                        }
                    );
                }
                else if (error_code == "4600202")
                {
                    UserDataManager._ExclusivePassword = string.Empty;
                    expectedCustomRoomProperties["ps"] = "5090";
                    _isRockMsg = false;
                    PlayerPrefsEx.SetString("EXCLUSIVE_ROOM", string.Empty);

                    SoundManager.instance.PlaySE(1, 4);
                    DialogManager.OpenDialogOneButton(
                        "ロックされたタウンに入れません",
                        "このロックされたタウンは\n定員オーバー、または存在しないタウンです。",
                        "OK",
                        () =>
                        {
                            SoundManager.instance.PlaySE(1, 1);
                            PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, (byte)this._Photon.city_join_limit);
                        }
                    );
                }
                else
                {
                    UserDataManager._ExclusivePassword = string.Empty;
                    expectedCustomRoomProperties["ps"] = "5090";
                    _isRockMsg = false;
                    PlayerPrefsEx.SetString("EXCLUSIVE_ROOM", string.Empty);
                    PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, (byte)this._Photon.city_join_limit);
                }
            });
        }
        else
        {
            PhotonNetwork.JoinRandomRoom(expectedCustomRoomProperties, (byte)this._Photon.city_join_limit);

            // Lockを利用せずにタウンへJoinする場合は非表示にしましょう
            TownRock.HideTownRockUI();
        }

        // Cleared as soon as the join is requested, while the server check and the join itself
        // finish later.
        ObderelPhotonMonoBehaviour._IsTryJoin = false;
    }

    /// <summary>
    /// ランダムでのルーム入室に失敗した時の処理
    /// </summary>
    private void OnPhotonRandomJoinFailed()
    {
        var roomName = "normal";
        if (this.PhotonJoinRetryCount > 0 && this.PhotonJoinRetryCount % 5 == 0)
        {
            roomName += "_re" + (this.PhotonJoinRetryCount / 5);
        }

        // Only these three properties are exposed in the lobby, and that is what lets later
        // JoinRandomRoom calls match on them.
        String[] roomPropsInLobby = { "city", "build", "ps" };
        ExitGames.Client.Photon.Hashtable newCustomRoomProperties = new ExitGames.Client.Photon.Hashtable()
        {
            { "city", roomName },
            { "build", BuildEnvironment.Buildname },
            { "ps", UserDataManager.RoomPassword }
        };
        // The new room starts hidden and closed. OnJoinedRoom opens it and makes it visible when
        // this client is master, so others can find it only after creation has gone through.
        RoomOptions roomOptions = new RoomOptions()
        {
            isVisible = false,
            isOpen = false,
            maxPlayers = (byte)this._Photon.city_join_limit,
            customRoomProperties = newCustomRoomProperties,
            customRoomPropertiesForLobby = roomPropsInLobby
        };
        // An empty name leaves naming the room to Photon.
        PhotonNetwork.CreateRoom(string.Empty, roomOptions, TypedLobby.Default);
    }

    /// <summary>
    /// ルーム生成に失敗した時の処理
    /// </summary>
    private void OnPhotonCreateRoomFailed()
    {
        // Both join and create failures retry the lobby join after 2 seconds and add 1 to the
        // retry count.
        this.Invoke("OnJoinedLobby", 2.0f);
        this.PhotonJoinRetryCount++;
    }

    /// <summary>
    /// ルーム入室に失敗した時の処理
    /// </summary>
    private void OnPhotonJoinRoomFailed()
    {
        this.Invoke("OnJoinedLobby", 2.0f);
        this.PhotonJoinRetryCount++;
    }

    /// <summary>
    /// 接続成功
    /// </summary>
    private void OnConnectedToPhoton()
    {
        CancelInvoke("ReconnectToPhoton");
    }

    public void OnReceivedRoomListUpdateEx(int room_nm)
    {
    }

    /// <summary>
    /// ルーム入室時の処理
    /// </summary>
    private void OnJoinedRoom()
    {
        // A successful join resets the retry count, so the next failure starts again from plain
        // normal.
        this.PhotonJoinRetryCount = 0;
        this.ReportStatus();
        this.CheckPlayersObject();
        DialogManager.Close("dialog_body_ConectingNow", true);

        // The lock dialog shows once per exclusive room. Its message depends on whether this
        // client made the lock, and the owner flag is then cleared, so a rejoin reads as a visit.
        // The dialog's button copies the password to the clipboard.
        if (!string.IsNullOrEmpty(UserDataManager._ExclusivePassword) && !_isRockMsg)
        {
            _isRockMsg = true;
            var message = "タウンをロックしました";
            if (!UserDataManager._IsExclusiveOwner)
            {
                message = "ロックされたタウンへ来ました";
            }

            UserDataManager._IsExclusiveOwner = false;

            DialogManager.OpenRoomChangeCofirm(UserDataManager._ExclusivePassword, message, () =>
            {
                SoundManager.instance.PlaySE(1, 1);
                UniClipboard.value = UserDataManager._ExclusivePassword;
                DialogManager.Close();
            });
        }

        UserDataManager._LastJoinTownName = PhotonNetwork.room.name;

        // A value of -1 means no room change was pending. When the room reached differs from the
        // one tried, the player is told the tried room was full.
        if (parts_body_room_change._TryInstanceCount != -1 && parts_body_room_change._TryInstanceCount != UserDataManager._CityRoomInstanceCount)
        {
            DialogManager.OpenDialogOneButton(
                string.Empty,
                "ルーム" + parts_body_room_change._TryInstanceCount.ToString() + "が満員の為\nルーム" + UserDataManager._CityRoomInstanceCount.ToString() + "に移動しました。");
        }
        parts_body_room_change._TryInstanceCount = -1;

        PlayerPrefs.SetInt("_CityRoomInstanceCount", UserDataManager._CityRoomInstanceCount);
        PlayerPrefs.Save();

        // When CheckPlayerCount returns false, the rest of the join handling is skipped.
        if (!this.CheckPlayerCount(this._Photon.city_join_limit))
        {
            return;
        }

        this._TryJoinRooms.Clear();

        QuestManager.Instance.Init((int)QuestType.normal);

        // The first join leaves player creation to PlayAfterTutorial. Later joins recreate the
        // player, but only once CreateMyPlayer has run before.
        if (this.isJoinFirst)
        {
            this.isJoinFirst = false;
        }
        else if (!this.isJoinFirst && !this.isCreateFirst)
        {
            CoroutineExtensions.WaitThenCallbackRoutine(this,
                delegate()
                {
                    return ObderelPhotonMonoBehaviour._IsJoinRoom == true;
                },
                delegate()
                {
                    this.StartCoroutine(this.CreateMyPlayer());
                }
            );
        }

        // これをやると接続先のタウンによってツイートが変わって、
        // 地味に不具合になる
        // タウン情報の取得をしています
        this.GetTownInfo();

        // The master client opens and shows rooms such as the one created hidden and closed in
        // OnPhotonRandomJoinFailed.
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.room.visible = true;
            PhotonNetwork.room.open = true;
        }

        this.JoinTimeout.Cancel();
    }

    /// <summary>
    /// Photonプレイヤー切断
    /// </summary>
    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        // Only the master client clears a leaving player's buffered RPCs and objects, so this is
        // done once per departure.
        if (PhotonNetwork.isMasterClient)
        {
            PhotonNetwork.RemoveRPCs(player);
            PhotonNetwork.DestroyPlayerObjects(player);
        }
    }

    /// <summary>
    /// イベント呼び出し
    /// </summary>
    private void OnEventCall(byte eventCode, object content, int senderId)
    {
        // A maintenance event disconnects every user except allowed ones and sends them to the
        // title. Both dialog callbacks do the same thing.
        if (eventCode == (byte)PhotonEventCodes.Mentenance)
        {
            if (UserDataManager._Allowed)
            {
                return;
            }
            this.SelfPhotonDisconnect();
            DialogManager.Close();

            DialogManager.OpenDialog(
                "メンテナンス",
                "現在メンテナンス中です。\nしばらく時間を置いてから、\n再度ソウルアームズをプレイして下さい。",
                "OK",
                string.Empty,
                () =>
                {
                    SoundManager.instance.PlaySE(1, 1);
                    SceneManager.LoadTitleScene();
                },
                null,
                () =>
                {
                    SoundManager.instance.PlaySE(1, 1);
                    SceneManager.LoadTitleScene();
                });
        }
        else if (eventCode == (byte)PhotonEventCodes.ChatMessageEvent)
        {
            if (!ChatController.instance._Enable)
            {
                // チャットが無効ならスルー
                return;
            }

            // Chat content arrives as a Photon Hashtable of strings. User ids come as text and are
            // parsed with ToInt.
            ExitGames.Client.Photon.Hashtable contentHash = (ExitGames.Client.Photon.Hashtable)content;
            string type = (string)contentHash["type"];
            string message = (string)contentHash["message"];
            string from_user_id = (string)contentHash["from_user_id"];
            string from_user_name = (string)contentHash["from_user_name"];
            string to_user_id = (string)contentHash["to_user_id"];

            // The sender is on the NG list when GetUser returns an entry carrying the sender's id.
            // Such messages are dropped before any display or logging.
            NgUser.userinfo userInfo = NgUser.GetUser(from_user_id.ToInt());
            if (userInfo.userid == from_user_id.ToInt())
            {
                // NGユーザーなので処理しない
                return;
            }

            if (parts_chat_new_ui.instance)
            {
                // The message goes into the open window only when the area channel, user id -1, is
                // showing. The area channel is marked unread in every case.
                if (parts_chat_new_ui.instance.hasOpened && parts_chat_new_ui.instance.currentChannel != null)
                {
                    if (parts_chat_new_ui.instance.currentChannel.userId == -1)
                    {
                        ChatLogData data = new ChatLogData();
                        data.from_user_id = from_user_id.ToInt();
                        data.from_user_name = from_user_name;
                        data.message = message;
                        parts_chat_new_ui.instance.AddChatMsg(data);
                    }
                }

                // エリアチャットはずっと固定でおく
                parts_chat_new_ui.instance.chatChannels[-1].hasRead = false;
                parts_chat_new_ui.instance.updateBadge.Invoke();
            }

            VisiblePlayerList.ShowMessage(from_user_id.ToInt(), message, Constants.CHAT_AREA_COLOR);
            var chatLogger = ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME);
            chatLogger.Addlog(ChatController.CHAT_AREA, message, from_user_id.ToInt(), from_user_name, string.Empty, 0, string.Empty);
        }
        else if (eventCode == (byte)PhotonEventCodes.LockTownRockMoveCheck)
        {
            // The event carries an int. The town reloads when the local city_join_check is at
            // least that value; otherwise the room move is refused.
            int city_join_check = (int)content;
            if (this._Photon.city_join_check >= city_join_check)
            {
                // 比較させる
                SceneManager.LoadTownScene();
            }
            else
            {
                parts_body_room_change.OnMoveNg();
            }
        }
    }

    /// <summary>
    /// Photonプレイヤー接続
    /// </summary>
    private void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        // A newcomer whose name equals this user's id sends this client back to the title.
        if (player.name == UserDataManagerBase.t_user.id.ToString())
        {
            DialogManager.Close();
            SceneManager.LoadTitleScene();
            return;
        }

        // When two or more players share the newcomer's name, the master client removes only the
        // first of them, in OrderByNum order on ID.
        int cnt = 0;
        var pname = player.name;
        foreach (var pl in PhotonNetwork.playerList.OrderByNum(x => x.ID))
        {
            if (pl.name == pname)
            {
                cnt++;
            }
        }

        if (cnt > 1)
        {
            foreach (var pl in PhotonNetwork.playerList.OrderByNum(x => x.ID))
            {
                if (pl.name == pname && PhotonNetwork.isMasterClient)
                {
                    PhotonNetwork.RemoveRPCs(pl);
                    PhotonNetwork.DestroyPlayerObjects(pl);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Photon切断
    /// </summary>
    private void OnDisconnectedFromPhoton()
    {
        // An unexpected disconnect, one this client did not cause and has not yet retried, opens
        // the connecting dialog and starts a reconnect. Because _IsReConnected is set true below,
        // later disconnects skip this for as long as the flag stays true.
        ObderelPhotonMonoBehaviour._IsJoinRoom = false;

        if (!ObderelPhotonMonoBehaviour._IsReConnected && !PhotonManager._IsSelfDisconnect)
        {
            DialogManager.OpenConectingNow();
            this.CallReConnect(() =>
            {
                DialogManager.OpenDialogOneButton("通信タイムアウト", "通信を試みましたがタイムアウトになりました。\nタイトル画面に戻ります。", "OK", () => {
                    SceneManager.LoadTitleScene();
                    SoundManager.instance.PlaySE(1, 1);
                }, () => {
                    SceneManager.LoadTitleScene();
                    SoundManager.instance.PlaySE(1, 1);
                });
            }, 300 + UnixTime.Now());
        }
        ObderelPhotonMonoBehaviour._IsReConnected = true;
    }

    /// <summary>
    /// RpcTest
    /// </summary>
    [PunRPC]
    private void RpcTest(Dictionary<string, string> data)
    {
        var test = CollectionUtils.GetString(data, "test");

        this.rpctest++;
    }

    /// <summary>
    /// RpcTest
    /// </summary>
    public IEnumerator CallRpcTest()
    {
        // Sends 1000 buffered RPCs through the server, one per frame, each carrying 100 characters
        // of text plus the current time. RpcTest counts the arrivals in rpctest.
        int i = 0;
        while (i < 1000)
        {
            var data = new Dictionary<string, string>();
            data["test"] = "0123456789012345678901234567890123456789012345678901234567890123456789012345678901234567890123456789" + UnixTime.Now();

            var _pv = transform.gameObject.GetComponent<PhotonView>();
            _pv.RPC("RpcTest", PhotonTargets.AllBufferedViaServer, data);
            yield return null;
            i++;
        }
    }

    /// <summary>
    /// クライアントの切替時
    /// </summary>
    private void OnMasterClientSwitched(PhotonPlayer newMasterClient)
    {
        // The new master destroys remote player views that are left without an owner.
        if (PhotonNetwork.player.ID == newMasterClient.ID)
        {
            GameObject[] remotePlayerObjs = GameObject.FindGameObjectsWithTag("RemotePlayer");
            foreach (var remotePlayerObj in remotePlayerObjs)
            {
                var remotePlayerView = remotePlayerObj.GetComponent<PhotonView>();
                if (remotePlayerView != null && remotePlayerView.owner == null)
                {
                    PhotonNetwork.Destroy(remotePlayerView);
                }
            }
        }
    }

    /// <summary>
    /// アプリケーションポーズ
    /// </summary>
    private void OnApplicationPause(bool pauseStatus)
    {
        // Offline rooms have no master to hand over. pauseStatus is not read, so a master client
        // calls SwitchMasterClient both when pausing and when resuming.
        if (PhotonNetwork.offlineMode)
        {
            return;
        }

        if (PhotonNetwork.isMasterClient)
        {
            this.SwitchMasterClient();
        }
    }

    /// <summary>
    /// タウンの情報取得
    /// </summary>
    private void GetTownInfo()
    {
        // The first assignment replaces any earlier callbacks before the banner setter is added,
        // so repeated joins do not stack handlers.
        TownInfo.ReceiveCallBack = parts_chat_new_ui.instance.PollAnnounce;
        TownInfo.ReceiveCallBack += Banner.instance.SetBannerPath;
        GameApiManager.instance.GetTownInfo((string json) => {
            // On success, only the parsed reply is stored. A failed request sends the player to
            // the title.
            TownInfo.receiver = LitJson.JsonMapper.ToObject<ApiTownInfoReceiver>(json);
        }, (string json) => {
            SoundManager.instance.PlaySE(1, 4);
            DialogManager.OpenDialogOneButton("通信エラー",
                                              "バナーの取得に失敗しました。タイトルに戻ります。",
                                              "OK",
                                              () =>
                                              {
                                                  SoundManager.instance.PlaySE(1, 1);
                                                  DialogManager.Close();
                                                  SceneManager.LoadTitleScene();
                                              },
                                              () =>
                                              {
                                                  SoundManager.instance.PlaySE(1, 1);
                                                  DialogManager.Close();
                                                  SceneManager.LoadTitleScene();
                                              });
        });
    }

    /// <summary>
    /// チュートリアルステップ追加
    /// </summary>
    public void OnAddTutorialStep()
    {
        // Advances the tutorial step: a step past 15 jumps to 999, and a step past 999 wraps to 1.
        // For example, 4 becomes 5, 15 becomes 999, and 999 becomes 1.
        int step = (int)TutorialManager.GetTutorialStep();
        step++;

        if (step > 999)
        {
            step = 1;
        }
        else if (step > 15)
        {
            step = 999;
        }
        TutorialManager.SetTutorialStep(step);
        this.tuButtonLabel.text = TutorialManager.GetTuStepToString();
        TutorialTownUIManager.instance.TutorialSelector(true);
    }

    public UILabel tuButtonLabel;

    #endregion
}
