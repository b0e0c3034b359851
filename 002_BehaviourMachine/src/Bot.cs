/*
 * Sets a player's moves automatically. Init reads command-line arguments once, and each frame
 * Update watches the Player-tagged object and sets the shared static moveState toward an enemy
 * list that is refreshed every two seconds. When an enemy is near, it stops and presses the attack
 * buttons. The moveState setter and a stall counter work together so that a player left still for
 * over 20 frames in a moving state gets a random new state. A clock check returns to the title
 * scene, and MoveBattleMapScene chains the quest start and map start requests before loading the
 * battle map.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class Bot : MonoBehaviour
{
    /// <summary>
    /// Init turns this on when a -uuid argument is present, and nothing here turns it off again.
    /// </summary>
    public static bool isEnable = false;
    public static bool isBattle = false;
    /// <summary>
    /// Unix time that Init parses from -starttime; it stays 0 if that argument is absent.
    /// </summary>
    public static long startTime;
    public static bool isChatOff = false;

    /// <summary>
    /// サーバー選択
    /// dev=テスト環境,stg=ステージング環境,bld=ビルド環境
    /// </summary>
    public static string env = "dev";
    /// <summary>
    /// Only a real change resets the stall counter and re-arms the OnNotMove callback. Assigning
    /// the current value again does neither, so the counter keeps growing.
    /// </summary>
    public static int moveState{ 
        get{ 
            return _moveState;
        } 
        set {
            if(_moveState!=value){
                _moveState = value;
                _notMoveLimit = 0;
                _OnNotMove = OnNotMove;
            }
        }
    }
    public static int _moveState = 0;
    /// <summary>
    /// Null after a stall has fired; Update treats null as the sign to re-arm when no enemies are
    /// known.
    /// </summary>
    static Action _OnNotMove;
    public static Action _OnDamege;
    public static int _notMoveLimit = 0;

    /// <summary>
    /// The last started Bot; OnDamege and the near-enemy branch in Update act only when this is
    /// set.
    /// </summary>
    static Bot instance;
    static bool isInit = false;
    /// <summary>
    /// 初期ステートを変更した数
    /// </summary>
    int change_count = 0;

    GameObject player;
    GameObject[] enemys;

    void Start ()
    {
        _Debug.IsEnable = false;
        // Cancelling before scheduling keeps a restarted Bot from stacking pending MoveTitle or
        // ChangeBotState calls.
        CancelInvoke ("MoveTitle");
        CancelInvoke ("ChangeBotState");
        Invoke ("ChangeBotState", 5f);
        _NowMoveTitle = false;
        _OnNotMove = OnNotMove;
        instance = this;

        // Enemy polling starts only in battle scenes, two seconds after Start.
        if (SceneManager._isBattleScene) {
            Invoke ("FindEnemys", 2f);
        }
    }

    void Update ()
    {
        // This runs on every frame in which UnixTime.Now() is a multiple of 600, so it can fire on
        // several frames in a row; _NowMoveTitle in MoveTitle keeps it to one title load.
        if (UnixTime.Now () % 600 == 0) {
            MoveTitle ();
        }
        if(player!=null){
            // A frame counts as still only when x and y exactly equal last frame's values. The
            // counter resets only when moveState changes, not when the player moves, so 21 still
            // frames spread out over time still trigger OnNotMove.
            if(lastPlayerV2.x==player.transform.position.x){
                if(lastPlayerV2.y==player.transform.position.y){
                    if(moveState!=0){
                        _notMoveLimit++;
                        if(_OnNotMove!=null){
                            if(_notMoveLimit>20){
                                _OnNotMove();
                            }
                        }
                    }
                }
            }
            lastPlayerV2.x = player.transform.position.x;
            lastPlayerV2.y = player.transform.position.y;
        } else {
            // Until a Player is found, lastPlayerV2 is not updated and the enemy loop skips every
            // target.
            player = GameObject.FindWithTag("Player");
        }
        // Targets are skipped while the Player tag object is missing or once an enemy has been
        // destroyed before the next refresh.
        if(enemys!=null && enemys.Length!=0){
            foreach(GameObject target in enemys){
                if(player==null || target==null) continue;
                float distance = Vector3.Distance(player.transform.position,target.transform.position);
                // Within 3 units it stops and attacks. Range(0,10) gives 0 to 9, so 8 in 10 calls
                // use the main attack and 2 use the skill. The loop does not break here, so
                // several near enemies can each trigger an attack in one frame.
                if(distance<3f){
                    if(instance!=null){
                        moveState=0;
                        if(UnityEngine.Random.Range(0,10)>=2){
                            Attack();
                        } else {
                            AttackSp();
                        }
                    }
                } else {
                    float ydis = player.transform.position.y - target.transform.position.y;
                    float xdis =  player.transform.position.x - target.transform.position.x;
                    // A vertical gap over 1 unit wins over a horizontal one. With the player at
                    // y=5 and the target at y=3, ydis=2 gives state 8, and ydis=-2 gives 7.
                    // Otherwise a horizontal gap over 3 gives 5 (player to the right) or 6 (player
                    // to the left).
                    if(ydis>1f || ydis<-1f){
                        if(ydis>1f){
                            moveState = 8;
                        }
                        if(ydis<-1f){
                            moveState = 7;
                        }
                    } else {
                        if(xdis>3f){
                            moveState = 5;
                        }
                        if(xdis< -3f){
                            moveState = 6;
                        }
                    }
                    // Only the first out-of-range enemy sets the state; later enemies are not
                    // checked this frame.
                    break;
                }
            }
        } else {
            // With no enemies, this re-arms the callback and sets state 6 only after a stall has
            // cleared _OnNotMove.
            if(_OnNotMove==null){
                _OnNotMove = OnNotMove;
                moveState = 6;
            }
        }

    }

    void FindEnemys(){
        enemys = GameObject.FindGameObjectsWithTag("Enemy");
        // Reschedules itself, so once started it keeps refreshing the Enemy list every two
        // seconds.
        Invoke ("FindEnemys", 2f);
    }

    static void OnNotMove(){
        // Clears itself first so that it fires once. The setter re-arms it only if the random
        // state, 1 to 7 from Range(1,8), differs from the current one.
        _OnNotMove = null;
        moveState = UnityEngine.Random.Range(1,8);
    }

    public static void OnDamege(){
        // Static entry point for damage: it sets state 0 and presses the main attack through the
        // current instance, if there is one.
        moveState = 0;
        if (instance != null) {
            instance.Attack ();
        }
    }

    public void ChangeBotState ()
    {
    }

    void TownAction ()
    {
    }

    void SayAny ()
    {
        DateTime today = DateTime.Now;
        string now = today.ToString ("HH:mm:ss");
        string messText = string.Empty;
        // Range(1,11) picks one of ten messages, and the HH:mm:ss time is appended to it.
        // Range(1,10) then gives 1 to 9, so 6 in 9 go to SayAll and 3 in 9 go to SayArea. Nothing
        // is said when no ChatController instance exists.
        int messInt = UnityEngine.Random.Range (1, 11);
        if (messInt == 1) {
            messText = " こんにちは～"; 
        }
        if (messInt == 2) {
            messText = " ごきけんよう～"; 
        }
        if (messInt == 3) {
            messText = " さようなら～"; 
        }
        if (messInt == 4) {
            messText = " おはよう～"; 
        }
        if (messInt == 5) {
            messText = " m(_ _)mｽﾏﾝ";
        }
        if (messInt == 6) {
            messText = " 明日から本気出す"; 
        }
        if (messInt == 7) {
            messText = " 働いたら負けだと思っている"; 
        }
        if (messInt == 8) {
            messText = " ( ^-^)ﾉ(* ^-^)ﾉこんばんわぁ♪"; 
        }
        if (messInt == 9) {
            messText = " 安心して下さい、穿いてますよ";
        }
        if (messInt == 10) {
            messText = " 草食系じゃないよ美食家なんだ"; 
        }

        if (ChatController.instance != null) {
            int idx =  UnityEngine.Random.Range (1, 10);
            if(idx>=4){
                ChatController.instance.SayAll (messText+now);
            }
            if(idx<4){
                ChatController.instance.SayArea (messText+now);
            }
        }
    }

    void MapAction ()
    {
        TownAction ();
    }

    void BattleAction ()
    {
        // Picks a random state from 1 to 7 and schedules ChangeBotState six seconds later.
        moveState = UnityEngine.Random.Range (1, 8);
        Invoke ("ChangeBotState",6f);
    }

    bool isAttack = false;
    void Attack ()
    {
            // isAttack drops repeat presses until AttackAfter has released the button after the
            // next fixed update.
            if (isAttack) {
                return;
            }
            isAttack = true;
            BattleInput.instance.OnMainAtkButton (true);
            StartCoroutine (AttackAfter ());
    }

    IEnumerator AttackAfter ()
    {
        yield return new WaitForFixedUpdate ();
        BattleInput.instance.OnMainAtkButton (false);
        BattleInput.instance.OnMainAtkButton (false);
        isAttack = false;
        yield return 0;
    }

    void AttackSp ()
    {
        // No flag guards this, so each call presses the skill button and starts its own release
        // coroutine.
        BattleInput.instance.OnSkillButton (true);
        StartCoroutine (AttackAfterSp ());
    }

    IEnumerator AttackAfterSp ()
    {
        yield return new WaitForFixedUpdate ();
        BattleInput.instance.OnSkillButton (false);
        yield return 0;
    }

    Vector2 lastPlayerV2 = new Vector2(0,0);
    bool _NowMoveTitle = false;
    void MoveTitle(){
        // Only Start clears _NowMoveTitle, so there is at most one title load per Bot start.
        if (_NowMoveTitle) {
            return;
        }
        _NowMoveTitle = true;
        SceneManager.LoadTitleScene ();
    }

    /// <summary>
    /// プラグイン用クエスト移動
    /// </summary>
    public void MoveBattleMapScene (int areaId, int questId)
    {
            
        // The callbacks below read the ids back from UserDataManager, so they are stored first.
        UserDataManager._AreaId = areaId;
        UserDataManager._QuestId = questId;
            
        SoundManager.instance.PlaySE (1, 3);
        // The BGM id is saved before stopping so that the quest start failure path can play it
        // again.
        int bBgmId = SoundManager.instance.GetPlayBGMID ();
        SoundManager.instance.StopBGM ();
        SoundManager.instance.PlayJingle (1);
        Panel_NowLoad_Tips2.QuestStart ();
        FadeManager.FadeBlack (true, 0.5f, () => {
            TownUIManager.instance.SetBlocker (gameObject, true);
            // Event quests skip the request, so the screen fades back in and the blocker is removed.
            if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.eventQuest) {
                FadeManager.FadeBlack (false, 0.5f);
                TownUIManager.instance.SetBlocker (gameObject, false);
            } else {
                var api = new ApiQuestStart ();
                var grindPhase = 0;

                api.SendRequest (
                        UserDataManager._AreaId,
                        UserDataManager._QuestId, 
                        () => {
                            var mQuest = DatabaseHelper.GetQuest(UserDataManager._AreaId, UserDataManager._QuestId);
                            UserDataManager._MapPattern = mQuest.map_order_pattern;
                            QuestManager.QUEST_TIME = mQuest.time_limit;

                            EnemySymbol.gEntered = false;
                            BattleStage.WIN_LAST_BATTLE_FLAG = false;
                            GameApiManager.QUEST_API_FLAG = true;

                            QuestManager.Instance.Init (mQuest.quest_id);

                            // The entry whose map_id is 0 supplies the starting map; if several
                            // match, the last one wins.
                            var questMapList = DatabaseHelper.GetQuestMapOrder (UserDataManager._MapPattern);
                            foreach (var questMap in questMapList) {
                                if (questMap.map_id == 0) {
                                    UserDataManager._MapId = questMap.dest_map_id;
                                }
                            }


                            var apiMapStart = new ApiMapStart ();
                            apiMapStart.SendRequest (UserDataManager._MapId,
                                    () => {
                                        // 参加ボタンを押す前に落ちたら、エネミーの参加状態をリセットして起動した時に復帰できるようにする
                                        PlayerPrefs.SetString ("JOIN_BATTLE_SYMBOL_IDS", string.Empty);
                                        PlayerPrefs.Save ();

                                        SceneManager.LoadBattleMapScene ();
                                    },
                                    ()=>{
                                // Map start failure: both dialog buttons lead to
                                // LoadLoginBonusCheck, so this path always leaves the flow.
                                SoundManager.instance.PlaySE (1, 4);
                                TownUIManager.instance.SetBlocker (this.gameObject, false);
                                DialogManager.OpenDialogOneButton (
                                    "共闘マップに移動できません",
                                    "通信環境をご確認いただくか、\nしばらく時間を置いてから再度プレイして下さい。",
                                    "OK",
                                    () => { SceneManager.LoadLoginBonusCheck(null); },
                                    () => { SceneManager.LoadLoginBonusCheck(null); }
                                );
                                    }
                                );

                        }, () => {
                            // Quest start failure: the saved BGM resumes and the dialog shows the
                            // API error for GameApiManager.ERROR_CODE. Either button fades back in
                            // and closes the dialog.
                            SoundManager.instance.PlaySE (1, 4);
                            SoundManager.instance.PlayBGM (bBgmId);
                            TownUIManager.instance.SetBlocker (this.gameObject, false);
                            DialogManager.OpenDialogOneButton (
                                                "クエスト選択",
                                                SystemStrings.GetApiError ((GameApiManager.ERROR_CODE.ToInt ())),
                                                "OK",
                                                () => {
                                                    FadeManager.FadeBlack (false, 0.5f);
                                                    TownUIManager.instance.SetBlocker (this.gameObject, false);
                                                    DialogManager.Close ();
                                                },
                                                () => {
                                                    FadeManager.FadeBlack (false, 0.5f, () => {
                                                        TownUIManager.instance.SetBlocker (this.gameObject, false);
                                                    });
                                                    DialogManager.Close ();
                                                }
                                            );
                        },
                        grindPhase
                    );
            }
        });
    }

    public static void Init ()
    {
        // Runs once per process. Only arguments that split into exactly two parts on '=' count, so
        // -uuid=abc is read, while a bare flag or a value containing '=' is skipped.
        if (isInit) {
            return;
        }
        isInit = true;

        string[] args = System.Environment.GetCommandLineArgs ();
        foreach (string arg in args) {
            string[] keyValue = arg.Split ('=');

            if (keyValue.Length == 2) {
                if (keyValue [0] == "-uuid") {
                    SingletonExecInEditNoLateUpdate<UuIdManager>.instance.uuid = keyValue [1];
                    isEnable = true;
                }
                if (keyValue [0] == "-battle" && keyValue [1] == "true") {
                    isBattle = true;
                }
                if (keyValue [0] == "-env") {
                    env = keyValue [1];
                }
                if (keyValue [0] == "-starttime") {
                    // Every '-' becomes a space before parsing with yyyy/MM/dd HH:mm:ss in the
                    // invariant culture, so the value must use '-' between date and time. A value
                    // that does not match makes ParseExact throw.
                    string dateString = keyValue [1].Replace ('-', ' ');
                    DateTime time = DateTime.ParseExact (dateString, "yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    startTime = UnixTime.FromDateTime (time);
                }
                if (keyValue [0] == "-chatoff") {
                    // Any value other than true clears the flag.
                    if (keyValue [1] == "true") {
                        isChatOff = true;
                    } else {
                        isChatOff = false;
                    }
                }
            }       
        }
    }
}
