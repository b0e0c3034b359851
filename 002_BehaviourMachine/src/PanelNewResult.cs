/*
 * Drives the end-of-battle result flow. A first result panel is followed by a third one and, under
 * the damage contest rule, by a damage contest panel. Each panel slides in from a parked X and
 * leaves when its button is pressed or a countdown runs out. Update acts as a one-shot state
 * machine: a state set by a button or API callback triggers one tween on the next frame, then
 * falls back to none. Leaving the third panel reports a cleared quest to the server before loading
 * the next scene. pushButtonFlag tells a running countdown that a press already happened.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#region CLASS

public class PanelNewResult : MonoBehaviour
{
    #region CONST

    /// <summary>
    /// Countdown length in seconds; the timer label is also reset to this value.
    /// </summary>
    public const int TIME_NUM = 6;

    #endregion

    public GameObject panelResult1, panelResult3, panelDamageContest, timer;
    public UILabel timerLabel;
    /// <summary>
    /// Local X of the first panel, captured on enable; all three panels slide in to this same X.
    /// </summary>
    private float panelPositionX;
    public UIWidget panel1Widget;
    public UIPanel panel1Panel, panel3Panel, panelDamageContestPanel;

    enum PanelResultState
    {
        none,
        initSetPosition,
        result1,
        result3,
        damageContest,
    }
    /// <summary>
    /// Update handles each non-none state once and resets it to none, so setting a state again
    /// replays its tween.
    /// </summary>
    PanelResultState resultState;

    public PanelResult01 panelResult1Class;

    /// <summary>
    /// Each button handler sets this flag, and it is cleared when that panel's exit finishes.
    /// StartTimer sees it in the meantime and stops instead of pressing the button again.
    /// </summary>
    public bool pushButtonFlag;

    /// <summary>
    /// Panels start invisible and the state is set to initSetPosition, so the next Update parks
    /// them at X 1200 before making them visible. The first panel's widget is destroyed here and
    /// added back only when its slide-in completes.
    /// </summary>
    void OnEnable()
    {
        panel1Panel.alpha = 0.0f;
        panel3Panel.alpha = 0.0f;
        panelDamageContestPanel.alpha = 0.0f;

        panelPositionX = panelResult1.transform.localPosition.x;

        Destroy(panel1Widget);
        panel1Widget = null;

        resultState = PanelResultState.initSetPosition;

        timer.SetActive(false);
        timerLabel.text = TIME_NUM.ToString();
    }

    void Update()
    {
        switch (resultState)
        {
            case PanelResultState.none:
                break;


                //初期位置セット
            case PanelResultState.initSetPosition:
                // 1200 is the parked X that entry tweens start from and exit tweens return to.
                panelResult1.transform.localPosition = new Vector3(1200f, panelResult1.transform.localPosition.y, panelResult1.transform.localPosition.z);
                panelResult3.transform.localPosition = new Vector3(1200f, panelResult3.transform.localPosition.y, panelResult3.transform.localPosition.z);
                panelDamageContest.transform.localPosition = new Vector3(1200f, panelDamageContest.transform.localPosition.y, panelDamageContest.transform.localPosition.z);

                panel1Panel.alpha = 1.0f;
                panel3Panel.alpha = 1.0f;
                panelDamageContestPanel.alpha = 1.0f;

                // PushResult1Button returns early while this collider is disabled.
                panelResult1.GetComponent<BoxCollider>().enabled = false;
                resultState = PanelResultState.none;
                break;





                //パネル1を表示
            case PanelResultState.result1:
                // Slides in over 0.3 s. Only after the panel arrives is the widget re-added and
                // SetGoldExp called.
                LeanTween.moveLocalX(panelResult1, panelPositionX, 0.3f)
                    .setEase(LeanTweenType.easeInQuad)
                    .setOnComplete(() =>
                    {
                        panelResult1.AddComponent<UIWidget>();
                        panelResult1Class.SetGoldExp();
                    });
                resultState = PanelResultState.none;
                break;



                //パネル3を表示
            case PanelResultState.result3:

                // SetPanelResult03 runs as the slide starts, while the slider start flag is set
                // only when the slide finishes.
                LeanTween.moveLocalX(panelResult3, panelPositionX, 0.3f)
                    .setEase(LeanTweenType.easeInQuad)
                    .setOnComplete(() =>
                    {
                        panelResult3.GetComponent<PanelResult03>().setPointSliderStartFlag = true;
                    });
                panelResult3.GetComponent<PanelResult03>().SetPanelResult03();
                resultState = PanelResultState.none;
                break;




                //パネルダメージ見合い
            case PanelResultState.damageContest:
                LeanTween.moveLocalX(panelDamageContest, panelPositionX, 0.3f)
                    .setEase(LeanTweenType.easeInQuad)
                    .setOnComplete(() =>
                    {
                        panelDamageContest.GetComponent<PanelResultDamageContest>().SetInit();
                    });
                resultState = PanelResultState.none;
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Entry point of the flow; the slide itself happens on the next Update.
    /// </summary>
    public void SetResult1State()
    {
        resultState = PanelResultState.result1;
    }

    void SetResultDamageContestState()
    {
        resultState = PanelResultState.damageContest;
    }

    /// <summary>
    /// The collider is disabled further down, so a second press, or a timer press after a manual
    /// one, does nothing. Running tweens on the panel are cancelled before it slides out, and the
    /// third panel is requested only once the exit completes.
    /// </summary>
    public void PushResult1Button()
    {
        if (!panelResult1.GetComponent<BoxCollider>().enabled)
        {
            return;
        }

        AchievementHelper.instance.Report(UserDataManager.instance._AchievementResult);

        pushButtonFlag = true;

        //SE
        SoundManager.instance.PlaySE(1, 1);

        timer.SetActive(false);
        timerLabel.text = TIME_NUM.ToString();
        panelResult1.GetComponent<BoxCollider>().enabled = false;
        LeanTween.cancel(panelResult1);
        LeanTween.moveLocalX(panelResult1, 1200, 0.3f)
            .setEase(LeanTweenType.easeInQuad)
            .setOnComplete(() =>
             {
                 resultState = PanelResultState.result3;
                 pushButtonFlag = false;
             });

        // The ranking is skipped only for non-tutorial users.
        if (!UserDataManager.t_user.isTutorialUser)
        {
            BattleResultRanking.instance.SkipRanking();
        }
    }

    /// <summary>
    /// Under the damage contest rule, the third panel slides back to the parked X so the contest
    /// panel can follow. Otherwise it only fades out in place. Both paths call PushResult3Action
    /// only when their tween completes.
    /// </summary>
    public void PushResult3Button()
    {
        if (!panelResult3.GetComponent<BoxCollider>().enabled)
        {
            return;
        }

        pushButtonFlag = true;

        timer.SetActive(false);
        timerLabel.text = TIME_NUM.ToString();
        panelResult3.GetComponent<BoxCollider>().enabled = false;
        LeanTween.cancel(panelResult3);


        if (SingletonPhotonMonoBehaviour<BattleStage>.instance.battleRule ==
            BattleRule.damageContest)
        {
            LeanTween.moveLocalX(panelResult3, 1200, 0.3f)
                .setEase(LeanTweenType.easeInQuad)
                .setOnComplete(() =>
                {
                    pushButtonFlag = false;
                    PushResult3Action();
                });
        }
        else
        {
            LeanTween.value(panelResult3, val =>
            {
                panel3Panel.alpha = val;
            }, 1f, 0f, 0.3f).setOnComplete(() =>
            {
                PushResult3Action();
            });
        }
    }

    /// <summary>
    /// With a BattleStage present, a cleared quest is reported through one of three end requests:
    /// the event request when event_id is nonzero, the arena request for ArenaBattle quests, and
    /// the plain request otherwise. Each success copies any new equipment record for the quest
    /// result screen, then shows the damage contest panel or loads the battle map. An uncleared
    /// quest skips the request. Without a BattleStage, this loads the tutorial scenario when a
    /// TutorialBattleStage exists, or else the title.
    /// </summary>
    private void PushResult3Action()
    {
        pushButtonFlag = false;

        if (SingletonPhotonMonoBehaviour<BattleStage>.hasInstance)
        {
            SingletonMonoBehaviour<GameApiManager>.instance.QueueClear();
            DialogManager.Close();

            //クリア判定
            if (UserDataManager.instance._QuestActive.quest_clear)
            {
                Debug.LogError("UserDataManager.instance._QuestActive.quest_clear = true");

                //イベントならApiEventQuestEnd
                if (UserDataManager.instance._QuestActive.event_id != 0)
                {
                    var apiEventQuestEnd = new ApiEventQuestEnd();
                    apiEventQuestEnd.SendRequest(UserDataManager._AreaId, UserDataManager._QuestId,
                        () =>
                        {
                            //1回目クリアでドロップした装備の取得情報を任務結果画面に渡す
                            if (UserDataManager.instance._UserDataAdd != null &&
                                UserDataManager.instance._UserDataAdd.t_user_equip_record != null)
                            {
                                Panel_QuestNewResult2.TUserEquipRecordAdd =
                                    UserDataManager.instance._UserDataAdd.t_user_equip_record;
                            }

                            //対戦の場合
                            if (SingletonPhotonMonoBehaviour<BattleStage>.instance.battleRule ==
                                BattleRule.damageContest)
                            {
                                SetResultDamageContestState();
                            }
                            else
                            {
                                SceneManager.LoadBattleMapScene();
                            }
                        }, ApiQuestEndErrorDialog);
                }
                else
                {
                    MQuest mQuest = DatabaseHelper.GetQuest(UserDataManager._AreaId, UserDataManager._QuestId);
                    // A missing quest definition is handled like a failed request and opens the
                    // error dialog.
                    if (mQuest == null)
                    {
                        Debug.LogError("PanelNewResult mQuest is NULL");
                        ApiQuestEndErrorDialog();
                    }

                    //タイプ6確認(特殊)
                    else if (mQuest.type == (int)QuestType.ArenaBattle)
                    {
                        var apiArenaQuestEnd = new ApiArenaQuestEnd();
                        apiArenaQuestEnd.SendRequest(UserDataManager._AreaId, UserDataManager._QuestId,
                            () =>
                            {
                                //1回目クリアでドロップした装備の取得情報を任務結果画面に渡す
                                if (UserDataManager.instance._UserDataAdd != null &&
                                    UserDataManager.instance._UserDataAdd.t_user_equip_record != null)
                                {
                                    Panel_QuestNewResult2.TUserEquipRecordAdd =
                                        UserDataManager.instance._UserDataAdd.t_user_equip_record;
                                }

                                //対戦の場合
                                if (SingletonPhotonMonoBehaviour<BattleStage>.instance.battleRule ==
                                    BattleRule.damageContest)
                                {
                                    SetResultDamageContestState();
                                }
                                else
                                {
                                    SceneManager.LoadBattleMapScene();
                                }
                            }, ApiQuestEndErrorDialog);
                    }
                    else
                    {
                        var apiQuestEnd = new ApiQuestEnd();
                        apiQuestEnd.SendRequest(UserDataManager._AreaId, UserDataManager._QuestId,
                            () =>
                            {
                                //1回目クリアでドロップした装備の取得情報を任務結果画面に渡す
                                if (UserDataManager.instance._UserDataAdd != null &&
                                    UserDataManager.instance._UserDataAdd.t_user_equip_record != null)
                                {
                                    Panel_QuestNewResult2.TUserEquipRecordAdd =
                                        UserDataManager.instance._UserDataAdd.t_user_equip_record;
                                }

                                //対戦の場合
                                if (SingletonPhotonMonoBehaviour<BattleStage>.instance.battleRule ==
                                    BattleRule.damageContest)
                                {
                                    SetResultDamageContestState();
                                }
                                else
                                {
                                    SceneManager.LoadBattleMapScene();
                                }
                            }, ApiQuestEndErrorDialog);
                    }
                }
            }
            //クリアしていない場合
            else
            {
                Debug.LogError("UserDataManager.instance._QuestActive.quest_clear = false");

                //対戦の場合
                if (SingletonPhotonMonoBehaviour<BattleStage>.instance.battleRule ==
                    BattleRule.damageContest)
                {
                    SetResultDamageContestState();
                }
                else
                {
                    SceneManager.LoadBattleMapScene();
                }
            }
        }
        else if (TutorialBattleStage.instance != null)
        {
            SceneManager.LoadTutorialScenarioScene();
        }
        else
        {
            DialogManager.Close();
            SceneManager.LoadTitleScene();
        }

        // The ranking is hidden half a second later, whichever branch above was taken.
        if (BattleResultRanking.instance != null)
        {
            this.WaitThenCallbackRoutine(0.5f, BattleResultRanking.instance.HideRanking);
        }
    }

    /// <summary>
    /// Ends the damage contest panel by loading the battle map directly, with no exit tween.
    /// </summary>
    public void PushResultDamageContest()
    {
        if (!panelDamageContest.GetComponent<BoxCollider>().enabled)
        {
            return;
        }

        pushButtonFlag = true;

        timer.SetActive(false);
        timerLabel.text = TIME_NUM.ToString();
        panelDamageContest.GetComponent<BoxCollider>().enabled = false;
        LeanTween.cancel(panelDamageContest);
        SceneManager.LoadBattleMapScene();
    }

    //ApiQuestEndでエラー
    void ApiQuestEndErrorDialog()
    {
        SoundManager.instance.PlaySE(1, 4);

        DialogManager.OpenDialogOneButton("クエスト失敗",
            "クリア処理が正常に行われませんでした。\nタイトル画面に戻ります。", "タイトルに戻る",
            () =>
            {
                SceneManager.LoadTitleScene();
            }, () =>
            {
                SceneManager.LoadTitleScene();
            });
    }

    //panelResultNumber = リザルトパネル番号
    public void StartActiveTimer(int panelResultNumber)
    {
        StartCoroutine(StartTimer(panelResultNumber));
    }

    /// <summary>
    /// Counts down by frame time and shows the truncated whole seconds. Starting from 6, the label
    /// reads 5 once any time passes and 0 during the last second. The loop ends when time drops
    /// below zero, about six seconds in, and then presses the panel's button as if the player had.
    /// </summary>
    IEnumerator StartTimer(int resultNumber)
    {
        float time = TIME_NUM;
        timerLabel.text = time.ToString();
        timer.SetActive(true);
        while (time >= 0)
        {
            // A manual press already happened, so the label is reset and the countdown ends
            // without pressing again.
            if (pushButtonFlag)
            {
                time = TIME_NUM;
                timerLabel.text = time.ToString();
                yield break;
            }

            time -= Time.deltaTime;
            int intTime = (int)time;
            timerLabel.text = intTime.ToString();

            yield return 0;
        }

        timerLabel.text = "0";

        switch (resultNumber)
        {
            case 1:
                PushResult1Button();
                break;
            case 3:
                PushResult3Button();
                break;
            case 4:
                PushResultDamageContest();
                break;
            default:
                Debug.LogError("PanelNewResult StartTimer Error");
                break;
        }

        // The timer is hidden and reset after the automatic press, as the press handlers also do.
        timer.SetActive(false);
        timerLabel.text = TIME_NUM.ToString();

        yield return 0;
    }
}

#endregion
