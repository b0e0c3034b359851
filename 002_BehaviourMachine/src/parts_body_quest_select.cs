/*
 * Builds and runs the quest list page that follows an area choice. It reads the quests for the
 * chosen area, keeps those listed in the user's opened-area data, and creates one scroll plate per
 * quest, using the plate kind set by parts_body_area_select.SELECT_QUEST_TYPE (event, arena or any
 * other type). OnUpdateFirstRun sets the init state, and UpdateRun then builds the list on its
 * next pass and selects the first plate. SetDescription fills the matching detail panel and
 * rebinds the shared exec button to GoQuest, GoArenaQuest or EventExecButton. Those send a start
 * request, fill static UserDataManager and QuestManager state, send a map-start request and load
 * the battle scene. Plates slide horizontally by 480 units in coroutines, and the gap between
 * plates is set by MoveDistanceTime; the three static plate lists are shared by every instance.
 */
#define _DEBUGLOGFATAL
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// エリアクエスト選択ページ
/// </summary>
public class parts_body_quest_select : UIParts2
{
    /// <summary>
    /// Read by UpdateRun. init makes the next pass rebuild the plates and then drops back to none.
    /// end takes no action in the shown code, just like none.
    /// </summary>
    private enum QuestSelectState { none, init, end }

    //　クエストパーツリスト
    public static List<parts_quest> partsQuestList = new List<parts_quest>();
    /// <summary>
    /// Static plate lists, one per plate kind. InitQuestButton clears all three before each rebuild
    /// and fills only the list for the current SELECT_QUEST_TYPE, so the other two stay empty.
    /// Element 0 is the default selection, and its x position is the column every plate slides back
    /// to.
    /// </summary>
    public static List<parts_event_quest> partsEventQuestList = new List<parts_event_quest>();
    public static List<parts_arena_quest> partsArenaQuestList = new List<parts_arena_quest>();

    /// <summary>
    /// Stays true until the first mission description is shown after each page open.
    /// OnUpdateFirstRun sets it back to true, so the mission panel fades in from transparent once
    /// per opening and not on every later plate tap.
    /// </summary>
    private bool firstFlag = true;

    /// <summary>
    /// Base gap in seconds between plate slide starts. It is also the back-button fade length, the
    /// wait before the area page is restored, and half of the delay before input is released after
    /// a slide-in (0.1 × 2 = 0.2 s).
    /// </summary>
    private const float MOVE_DISTANCE_TIME = 0.1f;
    /// <summary>
    /// Length of each plate's slide tween in seconds. It matches the 0.2 s unblock delay used after
    /// slide-ins.
    /// </summary>
    private float animationTime = 0.2f;
    /// <summary>
    /// Easing for the slide-out tweens only. The slide-in tweens set no easing.
    /// </summary>
    private LeanTweenType tweenType = LeanTweenType.easeOutCubic;
    /// <summary>
    /// Current gap between plate starts. MoveDistanceTime shrinks it on each call, and
    /// ResetDistanceTime restores it to MOVE_DISTANCE_TIME.
    /// </summary>
    private float moveDistanceTime = MOVE_DISTANCE_TIME;

    // 詳細画像
    private parts_quest_description quest_description;
    /// <summary>
    /// The detail panels, together with quest_description above, are looked up once by
    /// SetComponent. SetComponent hides all four on every rebuild, and SetDescription shows the
    /// panel for the current quest type.
    /// </summary>
    private parts_arena_description arena_description;
    private parts_mission_description mission_description;
    private parts_stamina_description stamina_description;

    /// <summary>
    /// Cached UIWidget of the mission panel. It is fetched on first use so its alpha can be
    /// tweened.
    /// </summary>
    private UIWidget mission_description_widget;

    // 選択されているクエストID
    private int selectQuestId;

    /// <summary>
    /// Prefab templates handed to the scroll controller before each plate is created, one per plate
    /// kind. parts_event_queust is the event template, under the field name as it stands.
    /// </summary>
    public GameObject parts_quest;
    public GameObject parts_event_queust;
    public GameObject parts_arena_quest;
    /// <summary>
    /// Panel whose alpha hides the plates while they are laid out in InPlateTransition. The back
    /// button also fades it to 0.
    /// </summary>
    public UIPanel uiPanel;

    /// <summary>
    /// Current step of the small state machine in UpdateRun.
    /// </summary>
    private QuestSelectState questSelectState;
    /// <summary>
    /// Button colliders of the dialog that is open at the moment. EventExecButton captures them
    /// before every SetBlocker call, so SetBlocker can switch them off during requests and on again
    /// afterwards.
    /// </summary>
    private BoxCollider[] eventDialogButtonCollider;
    /// <summary>
    /// Owning UIAreaQuestSelect, found two transforms above in OnUpdateFirstRun. SetBlocker and the
    /// event close-all handler depend on it being set.
    /// </summary>
    private UIAreaQuestSelect uiAreaQuestSelect;
    /// <summary>
    /// Local x of the first plate, read before all plates are pushed off to the right. Every plate
    /// slides back to this single value, so the plates end up in one column.
    /// </summary>
    private float buffPlatePositionX;
    /// <summary>
    /// Number of MoveDistanceTime calls since the last reset. It makes each successive gap shrink
    /// by a larger step.
    /// </summary>
    private int moveCount;

    /// <summary>
    /// クエスト詳細を設定
    /// </summary>
    public void SetDescription(MQuest mQuestArea)
    {
        // Records the quest of the tapped plate. Plates call this through the delegate passed to
        // SetLabel, and InitQuestButton calls it once for the first plate.
        this.selectQuestId = mQuestArea.quest_id;

        // A quest id of 0 leaves both the panels and the exec button unchanged.
        if (selectQuestId != 0)
        {
            // 詳細の設定
            if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.eventQuest) // イベントクエストのとき		
            {
                // Event quests turn on only the stamina panel. The panels hidden by SetComponent
                // during the build stay hidden.
                this.stamina_description.gameObject.SetActive(true);
                this.stamina_description.SetDescriotionLabel(mQuestArea.name, mQuestArea.about);
            }
            else if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.mission) // ミッションのとき
            {
                // Mission details come from the entrance and clear criteria lists, looked up by
                // the ids stored on the quest row.
                var entranceCriteriaList = DatabaseHelper.GetQuestEntranceCriteriaList(mQuestArea.entrance_criteria_id);
                var clearCriteriaList = DatabaseHelper.GetQuestClearCriteriaList(mQuestArea.clear_criteria_id);

                // Each entrance criterion becomes one condition line, in list order.
                string[] mission_condtion = new string[entranceCriteriaList.Count];
                for (int i = 0; i < entranceCriteriaList.Count; i++)
                {
                    mission_condtion[i] = entranceCriteriaList[i].description;
                }

                // The first clear criterion is passed on its own as the main objective, so the
                // array is one shorter than the list. For example, with 3 clear criteria, index 0
                // goes to the main label, and indexes 1 and 2 become mission_result[0] and
                // mission_result[1].
                string[] mission_result = new string[(clearCriteriaList.Count) - 1];
                for (int i = 1; i < clearCriteriaList.Count; i++)
                {
                    mission_result[i - 1] = clearCriteriaList[i].description;
                }

                this.mission_description.gameObject.SetActive(true);
                this.mission_description.SetDescriotionLabel(mQuestArea.name, mission_condtion, clearCriteriaList[0].description, mission_result, mQuestArea.about);

                // Only the first mission shown after a page open fades in. Later taps swap the
                // labels without any fade.
                if (firstFlag)
                {
                    firstFlag = false;
                    if (this.mission_description_widget == null)
                    {
                        this.mission_description_widget = this.mission_description.GetComponent<UIWidget>();
                    }
                    // Alpha is set to 0 before the tween starts, so the panel fades from fully
                    // transparent to opaque over 0.5 s.
                    this.mission_description_widget.alpha = 0;
                    LeanTween.value(this.mission_description_widget.gameObject, (float val) =>
                    {
                        this.mission_description_widget.alpha = val;
                    }, 0, 1, 0.5f);
                }
            }
            else if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.arena) //　対人戦のとき
            {
                // The arena and normal branches each show their own panel and hide the other.
                // Moving between those two types therefore leaves only one of them visible.
                this.quest_description.gameObject.SetActive(false);
                this.arena_description.gameObject.SetActive(true);
                this.arena_description.SetDescriotionLabel(mQuestArea.name, string.Empty, mQuestArea.about, true);
            }
            else // 通常クエストのとき
            {
                this.quest_description.gameObject.SetActive(true);
                this.arena_description.gameObject.SetActive(false);
                this.quest_description.SetDescriotionLabel(mQuestArea.name, mQuestArea.about);
            }

            // 出撃ボタンアクションの設定
            if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.eventQuest) // イベントクエストのとき		
            {
                // The exec button is rebound on every selection, so its closure always holds the
                // most recently tapped quest. Event quests go straight to EventExecButton, which
                // opens its own departure dialog.
                TownUIManager.instance.SetExecButton("決定", () =>
                {
                    EventExecButton(mQuestArea);
                });
            }
            else if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.arena) // 対人のとき		
            {
                TownUIManager.instance.SetExecButton("決定", () =>
                {
                    // チケット数が足りない場合
                    if ((UserDataManager.instance._UseArenaTicket) - mQuestArea.carry_item_num < 0)
                    {
                        SoundManager.instance.PlaySE(1, 4);
                        // The button action and the close action of the shortage dialog do the
                        // same thing: play a sound and close it.
                        DialogManager.OpenDialogOneButton("激闘チケットが足りません", "レアモンスターを討伐してチケットを入手しましょう", "OK", () =>
                        {
                            SoundManager.instance.PlaySE(1, 1);
                            DialogManager.Close();
                        }, () =>
                        {
                            SoundManager.instance.PlaySE(1, 1);
                            DialogManager.Close();
                        });
                    }
                    // チケット数が足りている場合
                    else
                        DialogManager.OpenArenaQuestSelectConfirm(UserDataManager.instance._UseArenaTicket, mQuestArea.carry_item_num,
                            parts_body_area_select.SELECT_AREA_NAME, mQuestArea.name, UserDataManager._SelectLocationId, () =>
                        {
                            DialogManager.Close();
                            SoundManager.instance.PlaySE(1, 1);
                            GoArenaQuest(mQuestArea);
                        }, () =>
                        {
                            DialogManager.Close();
                            SoundManager.instance.PlaySE(1, 2);
                        });
                });
            }
            else
            {
                // Mission quests and every other non-event, non-arena type share this confirm
                // dialog, which leads to GoQuest.
                TownUIManager.instance.SetExecButton("決定", () =>
                {
                    DialogManager.OpenQuestSelectConfirm(parts_body_area_select.SELECT_AREA_NAME, mQuestArea.name, UserDataManager._SelectLocationId,
                        () =>
                        {
                            DialogManager.Close();
                            SoundManager.instance.PlaySE(1, 1);
                            GoQuest(mQuestArea);
                        }, () =>
                        {
                            DialogManager.Close();
                            SoundManager.instance.PlaySE(1, 2);
                        });
                });
            }
        }
    }

    /// <summary>
    /// クエストをスタートする
    /// </summary>
    public static void GoQuest(MQuest selectMQuest)
    {
        // The playing BGM id is saved before the BGM stops, so a rejected start can restore it
        // after the jingle.
        int bBgmId = SoundManager.instance.GetPlayBGMID();
        SoundManager.instance.StopBGM();
        SoundManager.instance.PlayJingle(1);
        // The quest id is stored in shared user state. The start request and the lookups after it
        // read it back from there, not from the argument.
        UserDataManager._QuestId = selectMQuest.quest_id;

        Panel_NowLoad_Tips2.QuestStart();
        // Everything else runs once the screen is black. The blocker then keeps input off until a
        // failure handler releases it or the battle scene loads.
        FadeManager.FadeBlack(true, 0.5f, () =>
        {
            UiManager.instance.SetBlocker(true);

            // Event quests start through EventExecButton, so this path only sends the start
            // request for other quest types; for an event quest the screen fades back in and the
            // blocker is removed.
            if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.eventQuest)
            {
                FadeManager.FadeBlack(false, 0.5f);
                UiManager.instance.SetBlocker(false);
            }
            else
            {
                ApiQuestStart apiQuestStart = new ApiQuestStart();
                // preStamina is never changed, so the last argument passed to SendRequest is
                // always 0.
                int preStamina = 0;

                apiQuestStart.SendRequest(UserDataManager._AreaId, UserDataManager._QuestId, () =>
                {
                    // On success, the quest row is read again by area and quest id. It supplies
                    // the map-order pattern and the time limit that the quest session uses.
                    var targetMQuest = DatabaseHelper.GetQuest(UserDataManager._AreaId, UserDataManager._QuestId);

                    UserDataManager._MapPattern = targetMQuest.map_order_pattern;
                    QuestManager.QUEST_TIME = targetMQuest.time_limit;
                    // Per-run flags are cleared, so a new run does not carry over the entry state
                    // or last-battle result of an earlier run.
                    EnemySymbol.gEntered = false;
                    BattleStage.WIN_LAST_BATTLE_FLAG = false;
                    GameApiManager.QUEST_API_FLAG = true;

                    // A quest-start custom event carrying the quest and area ids is stacked, and
                    // then every stacked event is sent.
                    TapJoyEvent.QuestStart tapJoyEvent = new TapJoyEvent.QuestStart();
                    tapJoyEvent.SetQuestId(targetMQuest.quest_id);
                    tapJoyEvent.SetStart(targetMQuest.area_id);
                    TapJoyManager.StackCustomEvent(tapJoyEvent);
                    TapJoyManager.SendAllCustomEvent();

                    QuestManager.Instance.Init(targetMQuest.quest_id);
                    // The starting map is the dest_map_id of the map-order entry whose map_id is
                    // 0. If several entries match, the last one wins. If none match, _MapId keeps
                    // whatever value it held before.
                    var questMapOrderList = DatabaseHelper.GetQuestMapOrder(UserDataManager._MapPattern);

                    foreach (var questMapOrder in questMapOrderList)
                    {
                        if (questMapOrder.map_id == 0)
                            UserDataManager._MapId = questMapOrder.dest_map_id;
                    }

                    // A second request enters that map, and only its success loads the battle map
                    // scene.
                    ApiMapStart apiMapStart = new ApiMapStart();
                    apiMapStart.SendRequest(UserDataManager._MapId, () =>
                    {
                        // ダンジョン入場ときにバトル参加者の記憶を削除
                        PlayerPrefs.SetString("JOIN_BATTLE_SYMBOL_IDS", string.Empty);
                        // Save writes the cleared id list to storage at once, before the scene
                        // load.
                        PlayerPrefs.Save();
                        // 開始時はやり直し用にプレイヤーポジションをリセットする
                        PlayerPrefsX.SetVector3("playerPos", new Vector3(-2, -2, -2));
                        SceneManager.LoadBattleMapScene();
                    },
                    () =>
                    {
                            //通信失敗時
	                        SoundManager.instance.PlaySE(1, 4);
                            // When the map request fails, input is released and both dialog
                            // actions send the player to the login bonus check scene, not back to
                            // this page.
                            UiManager.instance.SetBlocker(false);
                            DialogManager.OpenDialogOneButton("共闘マップに移動できません", "通信環境をご確認いただくか、\nしばらく時間を置いてから再度プレイして下さい。", "OK", () =>
                            {
                                DialogManager.Close();
                                SoundManager.instance.PlaySE(1, 1);
	                            SceneManager.LoadLoginBonusCheck();
                            },
                            () =>
                            {
                                DialogManager.Close();
                                SoundManager.instance.PlaySE(1, 1);
	                            SceneManager.LoadLoginBonusCheck();
                            });
                    });
                },
                () =>
                {
	                SoundManager.instance.PlaySE(1, 4);
                    // A rejected start plays the error sound, restores the saved BGM and shows the
                    // API error text looked up from the numeric error code.
                    SoundManager.instance.PlayBGM(bBgmId);

                    UiManager.instance.SetBlocker(false);
                    DialogManager.OpenDialogOneButton("クエスト条件未達成", SystemStrings.GetApiError(GameApiManager.ERROR_CODE.ToInt()), "OK", () =>
                    {
                        SoundManager.instance.PlaySE(1, 1);
	                    // Both dialog actions fade back in from black. The OK action releases the
	                    // blocker at once, while the close action releases it only when the fade
	                    // completes.
	                    FadeManager.FadeBlack(false, 0.5f, null, false);
                        UiManager.instance.SetBlocker(false);
	                    DialogManager.Close();
                    },
                    () =>
                    {
                        SoundManager.instance.PlaySE(1, 1);
	                    FadeManager.FadeBlack(false, 0.5f, () => {
                            UiManager.instance.SetBlocker(false);
                        }, false);
	                    DialogManager.Close();
                    });
                }, preStamina != 0 ? preStamina : 0);
            }
        }, true);
    }

    // アリーナ専用のクエスト開始処理
    public static void GoArenaQuest(MQuest selectMQuest)
    {
        // Follows the same sequence as GoQuest but uses the arena start request. It runs that
        // request whatever the quest type and passes a literal 0 as the last argument.
        int bBgmId = SoundManager.instance.GetPlayBGMID();
        SoundManager.instance.StopBGM();
        SoundManager.instance.PlayJingle(1);
        UserDataManager._QuestId = selectMQuest.quest_id;

        Panel_NowLoad_Tips2.QuestStart();
        FadeManager.FadeBlack(true, 0.5f, () =>
        {
            UiManager.instance.SetBlocker(true);

            ApiArenaQuestStart apiQuestStart = new ApiArenaQuestStart();

            apiQuestStart.SendRequest(UserDataManager._AreaId, UserDataManager._QuestId, () =>
            {
                // The success path repeats GoQuest's session setup: map pattern, time limit, flag
                // resets, custom event, QuestManager init and the start-map lookup.
                var targetMQuest = DatabaseHelper.GetQuest(UserDataManager._AreaId, UserDataManager._QuestId);

                UserDataManager._MapPattern = targetMQuest.map_order_pattern;
                QuestManager.QUEST_TIME = targetMQuest.time_limit;
                EnemySymbol.gEntered = false;
                BattleStage.WIN_LAST_BATTLE_FLAG = false;
                GameApiManager.QUEST_API_FLAG = true;

                TapJoyEvent.QuestStart tapJoyEvent = new TapJoyEvent.QuestStart();
                tapJoyEvent.SetQuestId(targetMQuest.quest_id);
                tapJoyEvent.SetStart(targetMQuest.area_id);
                TapJoyManager.StackCustomEvent(tapJoyEvent);
                TapJoyManager.SendAllCustomEvent();

                QuestManager.Instance.Init(targetMQuest.quest_id);
                var questMapOrderList = DatabaseHelper.GetQuestMapOrder(UserDataManager._MapPattern);

                foreach (var questMapOrder in questMapOrderList)
                {
                    if (questMapOrder.map_id == 0)
                        UserDataManager._MapId = questMapOrder.dest_map_id;
                }

                ApiMapStart apiMapStart = new ApiMapStart();
                // The map request ends the same way as in GoQuest: success clears the stored
                // battle ids and the player position before the battle scene loads.
                apiMapStart.SendRequest(UserDataManager._MapId, () =>
                {
                    // ダンジョン入場ときにバトル参加者の記憶を削除
                    PlayerPrefs.SetString("JOIN_BATTLE_SYMBOL_IDS", string.Empty);
                    PlayerPrefs.Save();
                    // 開始時はやり直し用にプレイヤーポジションをリセットする
                    PlayerPrefsX.SetVector3("playerPos", new Vector3(-2, -2, -2));
                    SceneManager.LoadBattleMapScene();
                },
                () =>
                {
	                //通信失敗時
	                SoundManager.instance.PlaySE(1, 4);
                    // A map failure releases input, and either dialog action leads to the login
                    // bonus check scene.
                    UiManager.instance.SetBlocker(false);
                    DialogManager.OpenDialogOneButton("共闘マップに移動できません", "通信環境をご確認いただくか、\nしばらく時間を置いてから再度プレイして下さい。", "OK", () =>
                    {
	                    DialogManager.Close();
	                    SoundManager.instance.PlaySE(1, 1);
	                    SceneManager.LoadLoginBonusCheck();
	                },
                    () =>
                    {
	                    DialogManager.Close();
	                    SoundManager.instance.PlaySE(1, 1);
	                    SceneManager.LoadLoginBonusCheck();
	                });
                });
            },
            () =>
            {
	            SoundManager.instance.PlaySE(1, 4);
                // A rejected arena start restores the BGM saved before the jingle and shows the
                // API error under the arena title. The dialog actions then fade back in as
                // GoQuest's do.
                SoundManager.instance.PlayBGM(bBgmId);

                UiManager.instance.SetBlocker(false);
                DialogManager.OpenDialogOneButton("アリーナクエスト条件未達成", SystemStrings.GetApiError(GameApiManager.ERROR_CODE.ToInt()), "OK", () =>
                {
                    SoundManager.instance.PlaySE(1, 1);
                    FadeManager.FadeBlack(false, 0.5f, null, false);
                    UiManager.instance.SetBlocker(false);
                    DialogManager.Close();
                },
                () =>
                {
                    SoundManager.instance.PlaySE(1, 1);
                    FadeManager.FadeBlack(false, 0.5f, () => {
                        UiManager.instance.SetBlocker(false);
                    }, false);
                    DialogManager.Close();
                });
            }, 0);
            
        }, true);
    }

    // ボタンを押せなくする
    private void SetBlocker(bool enable)
    {
        // Blocks this page through the owner's blocker object and TownUIManager, and switches the
        // captured dialog colliders the opposite way, so enable=true turns them off. Every call in
        // this file comes after EventExecButton has captured those colliders for the dialog that
        // is open.
        this.uiAreaQuestSelect.blocker.SetActive(enable);
        TownUIManager.instance.SetBlocker(gameObject, enable);
        foreach (BoxCollider boxCollider in this.eventDialogButtonCollider)
        {
            if (boxCollider != null)
            {
                boxCollider.enabled = !enable;
            }
            else
            {
                Debug.LogError("ここは絶対通ってはいけない！！！！！！！");
            }
        }
    }

    // 体力消費でスタートするとき
    public void EventExecButton(MQuest mQuestArea)
    {
        // The departure dialog shows the stamina cost and the area and quest names. Its confirm
        // action runs the whole start sequence below; its cancel action only plays a sound.
        DialogManager.OpenEventDeparture(mQuestArea.stamina, parts_body_area_select.SELECT_AREA_NAME, mQuestArea.name,
            () =>
            {
                // スタートボタンを無効にする
                SoundManager.instance.PlaySE(1, 1);
                // Colliders are collected from two levels above the active departure dialog, so
                // the whole dialog's buttons can be disabled while the request runs.
                GameObject dialog = DialogManager.instance.GetActivePrefab("dialog_body_event_departure");
                this.eventDialogButtonCollider = dialog.transform.parent.parent.GetComponentsInChildren<BoxCollider>();
                this.SetBlocker(true);


                // The quest id is stored before the request, which reads it back from
                // UserDataManager.
                UserDataManager._QuestId = mQuestArea.quest_id;

                // スタミナアニメーション用
                int oldStamina = UserDataManager.instance._UserDataCur.t_user_event_stamina.stamina;
                dialog_body_event_departure.STAMINA_INFO.SetUpdateFlag(false);

                // イベントクエスト開始
                ApiEventQuestStart eventQuestStart = new ApiEventQuestStart();
                // スタミナ不足のとき
	            int preStamina = 0;

                // The BGM is saved and stopped before the request, so each failure path can
                // restore it.
                int bBgmId = SoundManager.instance.GetPlayBGMID();
                SoundManager.instance.StopBGM();
                SoundManager.instance.PlayJingle(1);
                // ゲームが渡すエラーコードをstringで初期化
	            GameApiManager.ERROR_CODE = string.Empty;
	            eventQuestStart.SendRequest(UserDataManager._AreaId, UserDataManager._QuestId,
                    () => // 成功時
                   {
                        // Success keeps input blocked, waits one second, and then plays the
                        // stamina animation from oldStamina. The dialog closes and the fade starts
                        // only when that animation ends.
                        this.SetBlocker(true);
                        base.StartCoroutine(Util.WaitSec(1.0f, () =>
                        {
                            dialog_body_event_departure.STAMINA_INFO.StartAnimationStamina(oldStamina, () =>
                            {

                                DialogManager.Close();
                                Panel_NowLoad_Tips2.QuestStart();

                                // 1秒待ってからフェード
                                FadeManager.FadeBlack(true, 0.5f, () =>
                                {
                                    // Once the screen is black, the same session setup as GoQuest
                                    // runs: quest row, flags, custom event, QuestManager init and
                                    // start map.
                                    var targetMQuest = DatabaseHelper.GetQuest(UserDataManager._AreaId, UserDataManager._QuestId);

                                    UserDataManager._MapPattern = targetMQuest.map_order_pattern;
                                    QuestManager.QUEST_TIME = targetMQuest.time_limit;
                                    EnemySymbol.gEntered = false;
                                    BattleStage.WIN_LAST_BATTLE_FLAG = false;
                                    GameApiManager.QUEST_API_FLAG = true;

                                    TapJoyEvent.QuestStart tapJoyEvent = new TapJoyEvent.QuestStart();
                                    tapJoyEvent.SetQuestId(targetMQuest.quest_id);
                                    tapJoyEvent.SetStart(targetMQuest.area_id);
                                    TapJoyManager.StackCustomEvent(tapJoyEvent);
                                    TapJoyManager.SendAllCustomEvent();

                                    QuestManager.Instance.Init(targetMQuest.quest_id);
                                    var questMapOrderList = DatabaseHelper.GetQuestMapOrder(UserDataManager._MapPattern);

                                    foreach (var questMapOrder in questMapOrderList)
                                    {
                                        if (questMapOrder.map_id == 0)
                                            UserDataManager._MapId = questMapOrder.dest_map_id;
                                    }

                                    ApiMapStart apiMapStart = new ApiMapStart();
                                    // Only success of the map request loads the battle scene. The
                                    // stored battle ids and the player position are cleared first.
                                    apiMapStart.SendRequest(UserDataManager._MapId, () =>
                                    {
                                        Debug.LogError("マップスタートAPI成功");
                        // ダンジョン入場ときにバトル参加者の記憶を削除
                        PlayerPrefs.SetString("JOIN_BATTLE_SYMBOL_IDS", string.Empty);
                                        PlayerPrefs.Save();
                        // 開始時はやり直し用にプレイヤーポジションをリセットする
                        PlayerPrefsX.SetVector3("playerPos", new Vector3(-2, -2, -2));
                                        SceneManager.LoadBattleMapScene();
                                    },
                                    () =>
                                    {
                            //通信失敗時
                            this.SetBlocker(false);
	                                        // When the map request fails, the BGM is restored. As
	                                        // on the other map-failure paths, either dialog action
	                                        // leads to the login bonus check scene.
	                                        SoundManager.instance.PlaySE(1, 4);
                                            SoundManager.instance.PlayBGM(bBgmId);
	 
                                            DialogManager.OpenDialogOneButton("共闘マップに移動できません", "通信環境をご確認いただくか、\nしばらく時間を置いてから再度プレイして下さい。", "OK", () =>
                                            {
                                                DialogManager.Close();
                                                SoundManager.instance.PlaySE(1, 1);
	                                            SceneManager.LoadLoginBonusCheck();
	                                        },
                                            () =>
                                            {
                                                DialogManager.Close();
                                                SoundManager.instance.PlaySE(1, 1);
	                                            SceneManager.LoadLoginBonusCheck();
	                                        });
                            });

                                }, true);
                            });
                        }));

                    },
                    () => // 失敗時
                   {
                        // Any start failure releases the block and restores the BGM before
                        // ERROR_CODE chooses which dialog to show.
                        this.SetBlocker(false);
	                    SoundManager.instance.PlaySE(1, 4);
                        SoundManager.instance.PlayBGM(bBgmId);

                        // This code opens the no-stamina dialog with three actions. The first
                        // cancels and fades back in. The second and third both open the recovery
                        // dialog, and they differ in the second argument of the recovery request:
                        // 0 in the first branch and 1 in the other.
                        if (GameApiManager.ERROR_CODE == 4190901.ToString())
                        {
                            // The departure dialog is closed first, so the no-stamina dialog
                            // replaces it.
                            DialogManager.Close();
                            DialogManager.OpenEventNoStamina(() =>
                            {
                                SoundManager.instance.PlaySE(1, 2);
                                DialogManager.Close();
                                FadeManager.FadeBlack(false, 0.5f);
                            },
                            () =>
                           {
                               DialogManager.Close();
                               SoundManager.instance.PlaySE(1, 1);
                                // Confirming the recovery dialog captures that dialog's colliders
                                // for SetBlocker, reads stamina for the animation, and sends the
                                // recovery request for the current event id.
                                DialogManager.OpenEventCureStamina(() =>
                               {
                                   SoundManager.instance.PlaySE(1, 1);
                                   GameObject dialog2 = DialogManager.instance.GetActivePrefab("dialog_body_cure_stamina");
                                   this.eventDialogButtonCollider = dialog2.transform.parent.parent.GetComponentsInChildren<BoxCollider>();
                                   this.SetBlocker(true);

                            // スタミナアニメーション用
                            int oldStamina2 = UserDataManager.instance._UserDataCur.t_user_event_stamina.stamina;
                                   dialog_body_cure_stamina.STAMINA_INFO.SetUpdateFlag(false);

                                   ApiEventQuestRecover apiEventQuestRecover = new ApiEventQuestRecover();
                                   apiEventQuestRecover.SendRequest(UserDataManager.gEventId, 0,
                                              () => // 除染薬API成功したとき
                                   {
                                       // After a one-second wait, the stamina animation runs. The
                                       // dialog then closes, the block lifts, the screen fades in,
                                       // and EventExecButton runs again so the departure dialog
                                       // reopens with the updated stamina.
                                       base.StartCoroutine(Util.WaitSec(1.0f, () =>
                                       {
                                           dialog_body_cure_stamina.STAMINA_INFO.StartAnimationStamina(oldStamina2, () =>
                                            {

                                                DialogManager.Close();
                                                this.SetBlocker(false);
                                                FadeManager.FadeBlack(false, 0.5f);
                                                this.EventExecButton(mQuestArea);

                                            });
                                        }));
                                   }, () => // 除染薬API失敗したとき
                            {
                                // When this recovery fails, stamina updates are switched back on
                                // and OpenCoreStoneNotEnough is called with 5. Its first action
                                // opens the item shop; its second closes only that dialog and
                                // fades back in.
                                DialogManager.Close();
                            SoundManager.instance.PlaySE(1, 4);
                                   this.SetBlocker(false);
                                   dialog_body_cure_stamina.STAMINA_INFO.SetUpdateFlag(true);
                                   DialogManager.OpenCoreStoneNotEnough(5, () =>
                                                   {
                                       SoundManager.instance.PlaySE(1, 1);
                                SingletonMonoBehaviour<ItemShop>.instance.OpenShop();
                                       DialogManager.Close("dialog_body_core_stone_not_enough", false);
                                   },
                                   () =>
                                   {
                                       DialogManager.Close("dialog_body_core_stone_not_enough", false);
                                       FadeManager.FadeBlack(false, 0.5f);
                                   });
                                   });
                               }, () =>
                               {
                                   // Cancelling the recovery dialog switches stamina updates back
                                   // on, closes the dialog and fades back in.
                                   SoundManager.instance.PlaySE(1, 2);
                                   dialog_body_cure_stamina.STAMINA_INFO.SetUpdateFlag(true);
                                   DialogManager.Close();
                                   FadeManager.FadeBlack(false, 0.5f);
                               }, true);
                           },
                            () => // 除染薬を使用しない
                           {
                               // This branch follows the same recovery flow but passes 1 to the
                               // request. On success it lifts the block before the animation, and
                               // it calls EventExecButton before the fade-in.
                               SoundManager.instance.PlaySE(1, 1);
                                DialogManager.Close();
                                DialogManager.OpenEventCureStamina(() =>
                               {
                                   SoundManager.instance.PlaySE(1, 1);
                                   GameObject dialog2 = DialogManager.instance.GetActivePrefab("dialog_body_cure_stamina");
                                   this.eventDialogButtonCollider = dialog2.transform.parent.parent.GetComponentsInChildren<BoxCollider>();
                                   this.SetBlocker(true);

                            // スタミナアニメーション用
                            int oldStamina2 = UserDataManager.instance._UserDataCur.t_user_event_stamina.stamina;
                                   dialog_body_cure_stamina.STAMINA_INFO.SetUpdateFlag(false);

                                   ApiEventQuestRecover apiEventQuestRecover = new ApiEventQuestRecover();
                                   apiEventQuestRecover.SendRequest(UserDataManager.gEventId, 1,
                                       () => // 除染の粉API成功したとき
                                   {
                                       base.StartCoroutine(Util.WaitSec(1.0f, () =>
                                       {
                                           // Here the block is lifted as soon as the wait ends,
                                           // before the stamina animation finishes.
                                           this.SetBlocker(false);
                                           dialog_body_cure_stamina.STAMINA_INFO.StartAnimationStamina(oldStamina2, () =>
                                           {

                                               DialogManager.Close();

                                               this.EventExecButton(mQuestArea);
                                               FadeManager.FadeBlack(false, 0.5f);

                                           });
                                       }));

                                       // ステータス回復見せるためステータスUIを最新情報にする
                                       this.stamina_description.gameObject.GetComponentInChildren<parts_stamina_info>().SetInfo();

                                   }, () => // 除染の粉API失敗したとき
                            {
                                // When this variant fails, a one-button dialog is shown, and both
                                // of its actions close it and fade back in.
                                DialogManager.Close();
                                       SoundManager.instance.PlaySE(1, 4);
                                       this.SetBlocker(false);
                                       dialog_body_cure_stamina.STAMINA_INFO.SetUpdateFlag(true);

                                       DialogManager.OpenDialogOneButton("除染薬が不足しています", "これ以上、抵抗力を回復できません。", "OK", () =>
                                                   {
                                           SoundManager.instance.PlaySE(1, 1);
                                           DialogManager.Close();
                                           FadeManager.FadeBlack(false, 0.5f);
                                       },
                                                   () =>
                                                   {
                                           SoundManager.instance.PlaySE(1, 1);
                                           DialogManager.Close();
                                           FadeManager.FadeBlack(false, 0.5f);
                                       });
                                   });
                               }, () =>
                               {
                                   // Cancelling this recovery dialog does the same as the other
                                   // cancel: switches updates back on, closes the dialog and fades
                                   // back in.
                                   SoundManager.instance.PlaySE(1, 2);
                                   dialog_body_cure_stamina.STAMINA_INFO.SetUpdateFlag(true);
                                   DialogManager.Close();
                                   FadeManager.FadeBlack(false, 0.5f);
                               },false);
                           });
                        }
                        else
                        {
                            // This code opens an end-of-event dialog whose actions close every
                            // dialog and the town UI. Any other code reaches the generic condition
                            // dialog, whose actions lead to the login bonus check scene.
                            if (GameApiManager.ERROR_CODE == 4370002.ToString())
                            {
                                DialogManager.OpenDialogOneButton("イベント終了", "イベントは終了しました。\nタウンに戻ります。", "OK", () =>
                                {
	                                SoundManager.instance.PlaySE(1, 1);
	                                DialogManager.CloseAll();
	                                TownUIManager.instance.Close();
	                            },
                                () =>
                                {
	                                SoundManager.instance.PlaySE(1, 1);
	                                DialogManager.CloseAll();
	                                TownUIManager.instance.Close();
	                            });
                            }
                            else
                            {
                                DialogManager.OpenDialogOneButton("クエスト条件未達成", SystemStrings.GetApiError(GameApiManager.ERROR_CODE.ToInt()), "OK", () =>
                                {
	                                DialogManager.Close();
	                                SoundManager.instance.PlaySE(1, 1);
	                                SceneManager.LoadLoginBonusCheck();
	                            },
                                () =>
                                {
	                                DialogManager.Close();
	                                SoundManager.instance.PlaySE(1, 1);
	                                SceneManager.LoadLoginBonusCheck();
	                            });
                            }
                        }
                    }, preStamina != 0 ? preStamina : 0);
            },
            () =>
            {
                // Cancelling the departure dialog only plays a sound. No request is sent and no
                // state changes.
                SoundManager.instance.PlaySE(1, 2);
            });
    }

    protected override void OnUpdateFirstRun()
    {
        // Runs when the page first updates. It installs the back button for non-event types,
        // schedules the list build, and for event quests hooks TownUIManager's close-all and marks
        // the selected location.
        base.OnUpdateFirstRun();

        if (parts_body_area_select.SELECT_QUEST_TYPE != QuestType.eventQuest)
        {
            // The back action fades the panel out over 0.1 s and pushes the plates 480 right. It
            // then reopens the area select body and, 0.1 s later, restores that body's description
            // and plate positions and slides its plates in. This page's blocker covers the whole
            // sequence.
            TownUIManager.instance.SetBackButton(() =>
            {
                TownUIManager.instance.SetBlocker(this.gameObject, true);

                LeanTween.value(base.gameObject, (float val) => { this.uiPanel.alpha = val; }, 1, 0, parts_body_quest_select.MOVE_DISTANCE_TIME)
                        .setOnComplete(() => {
                            this.ResetOutAreasPosition();
                            TownUIManager.instance.GetBodyManager("UIAreaQuestSelect")._UIBodyDic["parts_body_area_select"].Open(false);
                            // The delay coroutine is started on GameCoreRoot, not on this
                            // component.
                            GameCoreRoot.instance.StartCoroutine(Util.WaitSec(parts_body_quest_select.MOVE_DISTANCE_TIME, () => {
                                var uiBodyManager = TownUIManager.instance.GetBodyManager("UIAreaQuestSelect")._UIBodyDic["parts_body_area_select"].GetComponentInChildren<parts_body_area_select>();
                                uiBodyManager.SetDescription(parts_body_area_select.selectMQuestArea);
                                uiBodyManager.ResetAreasPosition();
                                uiBodyManager.InPlateTransition();
                                TownUIManager.instance.SetBlocker(this.gameObject, false);
                            }));
                        });
            });
        }
        // Setting init makes the next UpdateRun build the plates; they are not built here.
        this.questSelectState = QuestSelectState.init;

        // スクロールビューを一度消す
        this._ScrollControllerDic["scr_quest"].Clear();
        this._ScrollControllerDic["scr_quest"].noResetPosition = true;
        this._ScrollControllerDic["scr_quest"].noUIPanelAlphaControll = true;
        // Resetting the flag lets the first mission description of this opening fade in again.
        this.firstFlag = true;

        // The owner is resolved only once and is reused for later openings.
        if (this.uiAreaQuestSelect == null)
        {
            this.uiAreaQuestSelect = base.transform.parent.parent.GetComponent<UIAreaQuestSelect>();
        }

        if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.eventQuest)
        {
            // イベント画面削除するときワールドマップに入りなおす
            TownUIManager.instance.SetOnCloseAll(() =>
           {
               parts_body_area_select.AREA_SELECT_FIRST_FLAG = false;
               this.uiAreaQuestSelect.CloseWorldMapRoot();
               this.uiAreaQuestSelect.ResetIconScale();

               TownUIManager.instance.HideExecButton();
           });

            // When a stored Body_QuestSelect exists, it becomes the default body of the area quest
            // select manager. Unity's implicit bool conversion treats a destroyed object as false
            // here.
            if (Body_QuestSelect.gBody_QuestSelect)
                TownUIManager.instance.GetBodyManager("UIAreaQuestSelect")._UIBodyDef = Body_QuestSelect.gBody_QuestSelect;

            // The symbol for the selected location is marked on the owner, with false passed as
            // the second argument.
            this.uiAreaQuestSelect.SetSelectAreaSymbol(UserDataManager._SelectLocationId, false);
        }
    }

    protected override void OnEnableRun()
    {
        base.OnEnableRun();
    }

    protected override void OnDestroyRun()
    {
        base.OnDestroyRun();

        // Releases this page's TownUIManager blocker only while the manager still exists, so
        // destroying the page does not leave town input held by it.
        if (TownUIManager.hasInstance)
            TownUIManager.instance.SetBlocker(this.gameObject, false);
    }

    protected override void UpdateRun()
    {
        base.UpdateRun();

        // Only the init state does any work. The state is switched to none before the build, so
        // each init produces exactly one build.
        switch (questSelectState)
        {
            case QuestSelectState.none:
                break;
            case QuestSelectState.init:
                this.questSelectState = QuestSelectState.none;
                // The exec button is hidden before the build. SetDescription on the first plate
                // binds it again, and an empty list leaves it hidden.
                TownUIManager.instance.HideExecButton();
                this.InitQuestButton();
                break;
            case QuestSelectState.end:
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// コンポーネント取得
    /// </summary>
    private void SetComponent()
    {
        // Each panel is looked up among the children only while its field is still null. The
        // stamina info is refreshed only on that first lookup.
        if (this.quest_description == null)
        {
            this.quest_description = base.GetComponentInChildren<parts_quest_description>();
        }
        if (this.arena_description == null)
        {
            this.arena_description = base.GetComponentInChildren<parts_arena_description>();
        }
        if (this.mission_description == null)
        {
            this.mission_description = base.GetComponentInChildren<parts_mission_description>();
        }
        if (this.stamina_description == null)
        {
            this.stamina_description = base.GetComponentInChildren<parts_stamina_description>();
            this.stamina_description.gameObject.GetComponentInChildren<parts_stamina_info>().SetInfo();
        }
        // All four panels are hidden on every build, so SetDescription alone decides which one
        // appears.
        this.quest_description.gameObject.SetActive(false);
        this.arena_description.gameObject.SetActive(false);
        this.mission_description.gameObject.SetActive(false);
        this.stamina_description.gameObject.SetActive(false);
    }

    /// <summary>
    /// エリア一覧を初期化する
    /// </summary>
    private void InitQuestButton()
    {
        // The lists are static, so they are cleared before new plates are added; otherwise plates
        // from an earlier build would remain in them.
        partsQuestList.Clear();
        partsEventQuestList.Clear();
        partsArenaQuestList.Clear();

        this.SetComponent();

        // Quests are fetched by UserDataManager._AreaId, while the opened-area filter below
        // matches parts_body_area_select.selectAreaId.
        var selectMQuestList = DatabaseHelper.GetQuestsByAreaId(UserDataManager._AreaId.ToString());

        var areas = new List<Areas>();

        areas.AddRange(UserDataManager.instance._QuestOpened.area_list.areas);

        var selectMQuestArea = new List<MQuest>();

        // エリアと見比べて
        foreach (var area in areas)
        {
            // A quest is kept only if it appears both in the fetched rows and in the opened-area
            // entry for the selected area. Order follows the opened-area entries, and the break
            // adds at most one row per entry.
            if (area.area_id == parts_body_area_select.selectAreaId)
            {
                foreach (var mhoge in area.area)
                {
                    foreach (var quest in selectMQuestList)
                    {
                        if (mhoge.data.quest_id == quest.quest_id)
                        {
                            selectMQuestArea.Add(quest);
                            break;
                        }
                    }
                }
            }
        }

        // 種別によってロケの位置を変える
        if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.eventQuest)
        {
            // Row height depends on the plate kind: 190 for event plates, 180 for arena plates,
            // and 158 for all others.
            this._UIGridDic["scr_quest"].cellHeight = 190;
        }
        else if(parts_body_area_select.SELECT_QUEST_TYPE == QuestType.arena)
        {
            this._UIGridDic["scr_quest"].cellHeight = 180;
        }
        else
        {
            this._UIGridDic["scr_quest"].cellHeight = 158;
        }

        foreach (var mQuest in selectMQuestArea)
        {
            // クリアアイコン
            int userQuestIconKind = 0;
            // Icon kind is 0 when there is no matching user record, 1 when the quest has been
            // cleared at least once, and 2 when it has been played but never cleared. For example,
            // clears 0 and plays 3 gives 2. A matching record with clears 0 and plays 0 does not
            // stop the search, so later records are still checked.
            foreach (var user_quest in UserDataManager.instance._UserDataCur.t_user_quest)
            {
                if (user_quest.quest_id == mQuest.quest_id && user_quest.clears >= 1)
                {
                    userQuestIconKind = 1;
                    break;
                }
                else if (user_quest.quest_id == mQuest.quest_id && user_quest.clears == 0 && user_quest.plays >= 1)
                {
                    userQuestIconKind = 2;
                    break;
                }
            }

            // イベントクエストのボタン生成
            if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.eventQuest)
            {
                // The template is set before each creation, so CreateScrollElement builds a plate
                // from the right prefab.
                this._ScrollControllerDic["scr_quest"].SetScrollElement(this.parts_event_queust);
                var part = this._ScrollControllerDic["scr_quest"].CreateScrollElement().GetComponent<parts_event_quest>();
                partsEventQuestList.Add(part);
                // SetLabel receives SetDescription as the plate's tap callback, together with the
                // icon kind and the quest row.
                part.SetLabel(this.SetDescription, userQuestIconKind, mQuest);
                part.gameObject.SetActive(true);
            }
            //　対人のクエストのボタン生成
            else if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.arena)
            {
                this._ScrollControllerDic["scr_quest"].SetScrollElement(this.parts_arena_quest);
                var part = this._ScrollControllerDic["scr_quest"].CreateScrollElement().GetComponent<parts_arena_quest>();
                partsArenaQuestList.Add(part);
                part.SetLabel(this.SetDescription, userQuestIconKind, mQuest);
                part.gameObject.SetActive(true);
            }
            // 通常クエストのボタン生成
            else
            {
                this._ScrollControllerDic["scr_quest"].SetScrollElement(this.parts_quest);
                var part = this._ScrollControllerDic["scr_quest"].CreateScrollElement().GetComponent<parts_quest>();
                partsQuestList.Add(part);
                part.SetLabel(this.SetDescription, userQuestIconKind, mQuest);
                part.gameObject.SetActive(true);
            }
        }

        // The slide-in is scheduled before the first plate is selected. Its frame waits mean the
        // selection below happens while the panel is still hidden.
        this.InPlateTransition();

        // The first plate of the current kind is selected by default, which also binds the exec
        // button. An empty list selects nothing.
        if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.eventQuest)
        {
            if (partsEventQuestList != null && partsEventQuestList.Count != 0)
            {
                this.SetDescription(partsEventQuestList[0].mQuest);
                partsEventQuestList[0].SetYesSelectBg();
            }
        }
        else if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.arena)
        {
            if (partsArenaQuestList != null && partsArenaQuestList.Count != 0)
            {
                this.SetDescription(partsArenaQuestList[0].mQuest);
                partsArenaQuestList[0].SetYesSelectBg();
            }
        }
        else
        {
            if (partsQuestList.Count != 0)
            {
                this.SetDescription(parts_body_quest_select.partsQuestList[0].mQuest);
                parts_body_quest_select.partsQuestList[0].SetYesSelectBg();
            }
        }
    }

    public void InPlateTransition(Action action = null)
    {
        // Alpha 0 hides the plates while the scroll view lays them out. After 3 frames the scroll
        // position resets; after 4 the panel is shown and the slide-in starts, so the slide begins
        // from the reset layout.
        this.uiPanel.alpha = 0.0f;

        // 3フレ待ってから再配置
        SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(3, () =>
        {
            this._ScrollControllerDic["scr_quest"].ResetPosition();
        });

        // 4フレ待ってから表示
        SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(4, () =>
        {
            this.uiPanel.alpha = 1.0f;
            SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(this.InPlatePositionX(action));
        });
    }

    private void OutPlateTransition(Action action = null)
    {
        // The slide-out coroutine runs on GameCoreRoot, so its lifetime does not depend on this
        // component's coroutines.
        SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(this.OutPlatePositionX(action));
    }

    /// <summary>
    /// 右から出現する
    /// </summary>
    private IEnumerator InPlatePositionX(Action action = null)
    {
        // Input is blocked for the whole slide; it is released only after the last plate has
        // moved, or at once when the list is empty.
        UiManager.instance.SetBlocker(true);
        
        // Waits one frame before reading plate positions.
        yield return null;
        if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.eventQuest)
        {
            if (partsEventQuestList != null && partsEventQuestList.Count != 0)
            {

                // The first plate's x becomes the resting column before every plate is pushed 480
                // to the right.
                this.buffPlatePositionX = partsEventQuestList[0].gameObject.transform.localPosition.x;

                foreach (var eventQuest in partsEventQuestList)
                {
                    eventQuest.gameObject.transform.localPosition = new Vector3(
                                eventQuest.gameObject.transform.localPosition.x + 480, eventQuest.gameObject.transform.localPosition.y, eventQuest.gameObject.transform.localPosition.z);
                }
                // Plates slide back one after another. Only the last tween gets the completion
                // action, and the gap between starts comes from MoveDistanceTime.
                for (int i = 0; i < partsEventQuestList.Count; i++)
                {
                    if (i == partsEventQuestList.Count - 1)
                    {
                        // ソート時ボタンを動かせないように
                        LeanTween.moveLocalX(partsEventQuestList[i].gameObject,
                        this.buffPlatePositionX, animationTime).setOnComplete(action);
                    }
                    else
                    {
                        // ソート時ボタンを動かせないように
                        LeanTween.moveLocalX(partsEventQuestList[i].gameObject,
                        this.buffPlatePositionX, animationTime);
                    }
                    // Each call shrinks the next gap, so later plates follow one another faster.
                    yield return new WaitForSeconds(this.MoveDistanceTime());
                }
                // The gap is restored here, and ResetDistanceTime also sets the call counter back
                // to zero.
                this.moveDistanceTime = MOVE_DISTANCE_TIME;
                this.ResetDistanceTime();
            }
            else
            {
                // An empty list releases only the UiManager blocker and skips the action. This
                // page's TownUIManager blocker is left as it was.
                UiManager.instance.SetBlocker(false);
                yield break;
            }
                    // 動かせるように
            SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(parts_body_quest_select.MOVE_DISTANCE_TIME*2.0f, () =>
            {
                // Both blockers are released 0.2 s after the last plate starts, which is when its
                // 0.2 s tween ends.
                UiManager.instance.SetBlocker(false);
                TownUIManager.instance.SetBlocker(this.gameObject, false);
            });
        }
        else if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.arena)
        {
            if (partsArenaQuestList != null && partsArenaQuestList.Count != 0)
            {

                // The arena branch does the same as the event branch, using the arena plate list.
                this.buffPlatePositionX = partsArenaQuestList[0].gameObject.transform.localPosition.x;

                foreach (var arenaQuest in partsArenaQuestList)
                {
                    arenaQuest.gameObject.transform.localPosition = new Vector3(
                                arenaQuest.gameObject.transform.localPosition.x + 480, arenaQuest.gameObject.transform.localPosition.y, arenaQuest.gameObject.transform.localPosition.z);
                }
                for (int i = 0; i < partsArenaQuestList.Count; i++)
                {
                    if (i == partsArenaQuestList.Count - 1)
                    {
                        // ソート時ボタンを動かせないように
                        LeanTween.moveLocalX(partsArenaQuestList[i].gameObject,
                        this.buffPlatePositionX, animationTime).setOnComplete(action);
                    }
                    else
                    {
                        // ソート時ボタンを動かせないように
                        LeanTween.moveLocalX(partsArenaQuestList[i].gameObject,
                        this.buffPlatePositionX, animationTime);
                    }
                    yield return new WaitForSeconds(this.MoveDistanceTime());
                }
                this.moveDistanceTime = MOVE_DISTANCE_TIME;
                this.ResetDistanceTime();
            }
            else
            {
                // An empty arena list releases the UiManager blocker, skips the action and ends
                // the coroutine.
                UiManager.instance.SetBlocker(false);
                yield break;
            }
                    // 動かせるように
            SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(parts_body_quest_select.MOVE_DISTANCE_TIME*2.0f, () =>
            {
                UiManager.instance.SetBlocker(false);
                TownUIManager.instance.SetBlocker(this.gameObject, false);
            });
        }
        else
        {
            if (partsQuestList != null && partsQuestList.Count != 0)
            {
                // The branch for all other types does the same, except that it restores the gap
                // only through ResetDistanceTime.
                this.buffPlatePositionX = partsQuestList[0].gameObject.transform.localPosition.x;

                foreach (var quest in partsQuestList)
                {
                    quest.gameObject.transform.localPosition = new Vector3(
                                quest.gameObject.transform.localPosition.x + 480, quest.gameObject.transform.localPosition.y, quest.gameObject.transform.localPosition.z);
                }

                for (int i = 0; i < partsQuestList.Count; i++)
                {
                    if (i == partsQuestList.Count - 1)
                    {
                        // ソート時ボタンを動かせないように
                        LeanTween.moveLocalX(partsQuestList[i].gameObject,
                            this.buffPlatePositionX, animationTime).setOnComplete(action);
                    }
                    else
                    {
                        LeanTween.moveLocalX(partsQuestList[i].gameObject,
                        this.buffPlatePositionX, animationTime);
                    }
                    yield return new WaitForSeconds(this.MoveDistanceTime());
                }
                // ResetDistanceTime restores both the gap and the counter before the delayed
                // unblock is scheduled.
                this.ResetDistanceTime();
                // 動かせるように
                SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(parts_body_quest_select.MOVE_DISTANCE_TIME*2.0f, () =>
                {
                    UiManager.instance.SetBlocker(false);
                    TownUIManager.instance.SetBlocker(this.gameObject, false);
                });
            }
            else
            {
                // An empty list for these types also releases only the UiManager blocker.
                UiManager.instance.SetBlocker(false);
                yield break;
            }
        }
    }

    private IEnumerator OutPlatePositionX(Action action = null)
    {
        // Waits one frame before the plates start moving out.
        yield return null;
        if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.eventQuest)
        {
            if (partsEventQuestList != null && partsEventQuestList.Count != 0)
            {
                foreach (var area in partsEventQuestList)
                {
                    // Each plate tweens 480 right from its current x with the tweenType easing,
                    // and the next plate starts after the shrinking gap.
                    LeanTween.moveLocalX(area.gameObject, area.gameObject.transform.localPosition.x + 480, this.animationTime).setEase(this.tweenType);
                    yield return new WaitForSeconds(this.MoveDistanceTime());
                }

                if (action != null)
                {
                    // The action runs right after the last tween starts, not when it ends. With no
                    // plates, the action is never called.
                    action();
                }
                this.ResetDistanceTime();
            }
            else
            {
                yield break;
            }
        }
        else if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.arena)
        {

            if (partsArenaQuestList != null && partsArenaQuestList.Count != 0)
            {
                foreach (var area in partsArenaQuestList)
                {
                    LeanTween.moveLocalX(area.gameObject, area.gameObject.transform.localPosition.x + 480, this.animationTime).setEase(this.tweenType);
                    yield return new WaitForSeconds(this.MoveDistanceTime());
                }

                if (action != null)
                {
                    action();
                }
                this.ResetDistanceTime();
            }
            else
            {
                yield break;
            }
        }
        else
        {
            if (partsQuestList != null && partsQuestList.Count != 0)
            {
                foreach (var area in partsQuestList)
                {
                    LeanTween.moveLocalX(area.gameObject, area.gameObject.transform.localPosition.x + 480, this.animationTime).setEase(this.tweenType);
                    yield return new WaitForSeconds(this.MoveDistanceTime());
                }

                if (action != null)
                {
                    action();
                }
                this.ResetDistanceTime();
            }
            else
            {
                yield break;
            }
        }
    }

    /// <summary>
    /// エリアの再表示時間を減らす
    /// </summary>
    /// <returns></returns>
    private float MoveDistanceTime()
    {
        // The counter goes up first, so the steps grow: 0.1 becomes about 0.09, then 0.07, then
        // 0.04, then near 0. Once the value is below 0.01 it is set to 0.01 and stays there until
        // ResetDistanceTime.
        this.moveCount++;
        if (this.moveDistanceTime >= 0.01f)
        {
            this.moveDistanceTime -= 0.01f * this.moveCount;
        }
        else
        {
            this.moveDistanceTime = 0.01f;
        }
        return this.moveDistanceTime;
    }

    /// <summary>
    /// エリアの再表示時間をリセット
    /// </summary>
    private void ResetDistanceTime()
    {
        // Restores the starting gap and the step counter, so the next slide starts from the same
        // timing.
        this.moveDistanceTime = MOVE_DISTANCE_TIME;
        this.moveCount = 0;
    }

    /// <summary>
    /// 表示座標を初期座標にする
    /// </summary>
    public void ResetAreasPosition()
    {
        // クリックできるように
        if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.eventQuest)
        {
            // Puts every plate of the current kind at local x 0, keeping its y and z. The resting
            // x is a fixed 0 here, not buffPlatePositionX.
            foreach (var eventQuest in partsEventQuestList)
            {
                eventQuest.gameObject.transform.localPosition = new Vector3(0, eventQuest.gameObject.transform.localPosition.y, eventQuest.gameObject.transform.localPosition.z);
            }
        }
        else if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.arena)
        {
            // Arena plates are returned to local x 0 in the same way.
            foreach (var arenaQuest in partsArenaQuestList)
            {
                arenaQuest.gameObject.transform.localPosition = new Vector3(0, arenaQuest.gameObject.transform.localPosition.y, arenaQuest.gameObject.transform.localPosition.z);
            }
        }
        else
        {
            // Plates of all other types are returned to local x 0 in the same way.
            foreach (var quest in partsQuestList)
            {
                quest.gameObject.transform.localPosition = new Vector3(0, quest.gameObject.transform.localPosition.y, quest.gameObject.transform.localPosition.z);
            }
        }
    }

    public void ResetOutAreasPosition()
    {
        // クリックできないように
        if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.eventQuest)
        {
            // Moves every plate of the current kind 480 right of its current x, the same offset
            // the slide-in starts from. Each call adds 480 again, so two calls move the plates
            // 960.
            foreach (var eventQuest in partsEventQuestList)
            {
                eventQuest.gameObject.transform.localPosition = new Vector3(eventQuest.gameObject.transform.localPosition.x + 480, eventQuest.gameObject.transform.localPosition.y, eventQuest.gameObject.transform.localPosition.z);
            }
        }
        else if (parts_body_area_select.SELECT_QUEST_TYPE == QuestType.arena)
        {
            // Arena plates are shifted by the same 480.
            foreach (var arenaQuest in partsArenaQuestList)
            {
                arenaQuest.gameObject.transform.localPosition = new Vector3(arenaQuest.gameObject.transform.localPosition.x + 480, arenaQuest.gameObject.transform.localPosition.y, arenaQuest.gameObject.transform.localPosition.z);
            }
        }
        else
        {
            // Plates of all other types are shifted by the same 480.
            foreach (var quest in partsQuestList)
            {
                quest.gameObject.transform.localPosition = new Vector3(quest.gameObject.transform.localPosition.x + 480, quest.gameObject.transform.localPosition.y, quest.gameObject.transform.localPosition.z);
            }
        }
    }
}
