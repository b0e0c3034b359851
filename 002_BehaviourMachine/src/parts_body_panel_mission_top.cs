/*
 * Runs a panel-mission screen as a one-shot state machine: each update runs at most one queued
 * step and clears the state first, so steps chain by queueing the next. Init loads the master
 * tables, finds the selected panel set and calls the index API; PanelSelectInit then matches the
 * user's nine panels to master rows and builds them in the grid. When a panel reward is pending,
 * ReceiveEffect posts it and plays stamps one panel at a time by position, then the set
 * completion, each resumed from its dialog's close button. Most failures end in ErrorPanelMission,
 * which returns to the title.
 */
#define _DEBUGLOGFATAL //ログ(Fatal)を表示
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


using System.Linq; //LINQ

/// <summary>
/// パーツ ボディ パネルミッショントップ.
/// </summary>
public class parts_body_panel_mission_top : UIParts2
{

    #region 定数宣言.

    /// <summary> スタンプ演出の時間. </summary>
    private const float StampEffectTime = 2.0f;

    #endregion

    #region インスペクタアタッチ.

    /// <summary> ６方陣取ったときのエフェクト. </summary>
    public GameObject completeEffectObject;
    /// <summary> ６方陣取った後の状態. </summary>
    public GameObject afterCompleteStampObject;
    /// <summary> ビックイメージ. </summary>
    public DownloadImage completeDownloadImage;
    /// <summary> パネルプレハブ. </summary>
    public parts_panel partsPanelModel;
    /// <summary> グリッド. </summary>
    public UIGrid uiGrid;

    #endregion

    #region 変数宣言.

    /// <summary> ステート. </summary>
    private PanelMissionTopState panelMissionTopState = PanelMissionTopState.none;

    /// <summary> コンプリート 報酬. </summary>
    public panel_mission_top_complete_reward missionTopCompleteReward;

    /// <summary> パネルセットクエリ. </summary>
    private MPanelSet selectMPanelSet;

    #endregion

    #region データベースクエリ.

    /// <summary> パネル報酬テーブル. </summary>
    private List<MPanelReward> mPanelRewardList = new List<MPanelReward>();
    /// <summary> パネルセットテーブル. </summary>
    private List<MPanelSet> mPanelSetList = new List<MPanelSet>();
    /// <summary> パネルテーブル. </summary>
    private List<MPanel> mPanelList = new List<MPanel>();

    #endregion

    #region プロパティ

    /// <summary> 初回起動は入っていないので、入れておく. </summary>
    public int selectPanelSetId = 10001;

    /// <summary> パネル一覧. </summary>
    private List<parts_panel> partsPanelList = new List<parts_panel>();

    #endregion

    #region Unityルーチン.

    /// <summary>
    /// 初回のみアップデート.
    /// </summary>
    protected override void OnUpdateFirstRun()
    {

        //一つ上の処理（setuped == true の処理）.
        base.OnUpdateFirstRun();

        //最初の一個目の処理を立てる.
        panelMissionTopState = PanelMissionTopState.init;
    }


    /// <summary>
    /// アップデート.
    /// </summary>
    protected override void UpdateRun()
    {

        //一つ上の処理（setuped == true の処理）.
        base.UpdateRun();

        //処理開始.
        switch (panelMissionTopState)
        {
            case PanelMissionTopState.none:
                break;

            case PanelMissionTopState.init:
                // The state is reset before the step runs, so a state that the step or its API
                // callback queues is not overwritten here and is picked up on a later update
                // instead of repeating this step.
                panelMissionTopState = PanelMissionTopState.none;
                Init();
                break;

            case PanelMissionTopState.topSelectInit:
                panelMissionTopState = PanelMissionTopState.none;
                TopSelectInit();
                break;

            case PanelMissionTopState.panelSelectInit:
                panelMissionTopState = PanelMissionTopState.none;
                PanelSelectInit();
                break;

            case PanelMissionTopState.receiveEffect:
                panelMissionTopState = PanelMissionTopState.none;
                ReceiveEffect();
                break;
        }
    }

    #endregion

    /// <summary>
    /// State 初期化センター.
    /// </summary>
    private enum PanelMissionTopState
    {
        /// <summary> 動きの含まない状態. </summary>
        none,
        ///<summary> 初期化. </summary>
        init,
        ///<summary> セレクトパネル初期化. </summary>
        topSelectInit,
        ///<summary> 決定パネル初期化. </summary>
        panelSelectInit,
        ///<summary> ReceiveMissionReward. </summary>
        receiveEffect,
    }

    /// <summary>
    /// Loads the reward, panel set and panel master lists, resolves the panel set for
    /// selectPanelSetId, starts its big image loading while hidden, then waits on the index API
    /// before queueing the next step.
    /// </summary>
    private void Init()
    {
        mPanelRewardList = DatabaseHelper.GetMPanelRewardList();
        mPanelSetList = DatabaseHelper.GetMPanelSetList();
        mPanelList = DatabaseHelper.GetMPanelList();

        // FirstOrDefault yields null when no set row has this id, which is the only case treated
        // as an error; if several rows share the id, the first one is used.
        selectMPanelSet = mPanelSetList.Where(a => a.id == selectPanelSetId).FirstOrDefault();
        if (selectMPanelSet == null)
        {
            Debug.LogError("mPanelSetが取得できなかった 取得しようとしたset_id =  + " + selectPanelSetId);
            ErrorPanelMission();
            return;
        }

        //ビックイメージ.
        completeDownloadImage.transform.localScale = new Vector3(0f, 0f, 0f);
        // The image was just shrunk to zero scale, so it loads out of sight and only appears once
        // PanelSelectInit finishes building the panels and sets its scale back to one.
        completeDownloadImage.SetImagePath(selectMPanelSet.img_path);
        completeDownloadImage.LoadStart();




        // The callbacks only queue a state or raise the error dialog, so the follow-up work runs
        // from UpdateRun rather than inside the API response.
        ApiPanelMissionIndex api = new ApiPanelMissionIndex();
        api.SendRequest(() =>
        {
            panelMissionTopState = PanelMissionTopState.topSelectInit;
        },
        () =>
        {
            ErrorPanelMission();
        });

    }

    /// <summary>
    /// セレクトパネルの設置.
    /// </summary>
    private void TopSelectInit()
    {
        // Does no work of its own and only queues panelSelectInit, so panel building starts on the
        // following update.
        panelMissionTopState = PanelMissionTopState.panelSelectInit;
    }

    /// <summary>
    /// SetID選択初期化.
    /// </summary>
    private void PanelSelectInit()
    {
        //TUserPanelSetに当たって、適応したいパネルリストを拾う.

        //リスト化.
        List<TUserPanelSet> tUserPanelSetList = new List<TUserPanelSet>(UserDataManager.instance._TUserPanelSet);

        //適応したいパネルリストを取得.
        TUserPanelSet selectTUserPanelSet;
        // A missing user row for this set is only logged and does not stop setup; when the row
        // exists and reward_boxed is 1, the completed-set stamp is shown straight away.
        selectTUserPanelSet = tUserPanelSetList.Where(a => a.panel_set_id == selectPanelSetId).FirstOrDefault();
        if (selectTUserPanelSet == null)
        {
            Debug.LogError("PanelSelectInit selectTUserPanelSet is null");
        }
        else
        {
            //6マス取った後ならaterCompleteStampObjectをアクティブに.
            if (selectTUserPanelSet.reward_boxed == 1)
            {
                //アクティブにする.
                afterCompleteStampObject.SetActive(true);
            }
        }

        //TUserPanelの中にあるselectPanelSetIdに含まれる配列のTUserPanelを取得する.
        List<TUserPanel> tUserPanelList = new List<TUserPanel>(UserDataManager.instance._TUserPanel);
        // Keeps only the user panels of the selected set; anything other than exactly nine,
        // whether fewer or more, is treated as an error.
        tUserPanelList = tUserPanelList.Where(a => a.panel_set_id == selectPanelSetId).ToList();
        if (tUserPanelList.Count != 9)
        {
            Debug.LogError("Tパネルの数が9個未満だった");
            ErrorPanelMission();
            return;
        }

        List<MPanel> displayMPanelList = new List<MPanel>();

        //mパネルを補完.
        foreach (TUserPanel tUserPanel in tUserPanelList)
        {
            MPanel mPanel;
            // Each user panel must match a master panel by panel_id, and one miss aborts the whole
            // setup.
            mPanel = mPanelList.Where(a => a.id == tUserPanel.panel_id).FirstOrDefault();
            if (mPanel == null)
            {
                Debug.LogError("mPanelが取り出せなかった TUserPanel.panel_id = " + tUserPanel.panel_id + " が見つからなかった");
                ErrorPanelMission();
                return;
            }
            // The user's reward_boxed flag is copied onto the master row, so InitPanelPlate can
            // hide panels whose reward was already taken.
            mPanel.reward_boxed = tUserPanel.reward_boxed;
            displayMPanelList.Add(mPanel);
        }
        if (displayMPanelList.Count != 9)
        {
            Debug.LogError("Mパネルの数が9個未満だった");
            ErrorPanelMission();
            return;
        }

        //パネルプレートの初期化.
        InitPanelPlate(displayMPanelList);

        // 報酬アイコン初期化.
        List<MPanelReward> vMPanelReward = mPanelRewardList.Where(a => a.id == selectPanelSetId).ToList();
        if (vMPanelReward == null)
        {
            Debug.LogError("mPanelReward がNULL");
            ErrorPanelMission();
            return;
        }
        // Reward rows are matched on their id against the selected panel set id, and the list is
        // handed over with this component.
        missionTopCompleteReward.SetRewardIcon(vMPanelReward, this);

        // Restoring the scale shows the big image only after every panel and reward icon was set
        // up without an early return.
        completeDownloadImage.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// パネルセットのプレートを初期化.
    /// </summary>
    /// <param name="displayMPanelList">パネルリスト.</param>
    public void InitPanelPlate(List<MPanel> displayMPanelList)
    {
        // Always builds nine panels and looks each one up by position, which starts at 1; for
        // example, i = 0 takes the row with position 1 and i = 8 the row with position 9.
        for (int i = 0; i < 9; i++)
        {
            var go = Instantiate(partsPanelModel.gameObject);
            parts_panel partsPanel = go.GetComponent<parts_panel>();

            //子供を保存.
            partsPanelList.Add(partsPanel);

            if (partsPanel != null)
            {
                //パネルに設定を適応させていく（positionは1始まりなので+1).
                MPanel mPanel = displayMPanelList.Where(a => a.position == i + 1).FirstOrDefault();
                if (mPanel == null)
                {
                    Debug.LogError("mPanelが取り出せなかった position = " + (i + 1) + " が見つからなかった");
                    ErrorPanelMission();
                    return;
                }

                //パネルの文言を適応.
                partsPanel.SetText(mPanel);

                //クリア条件を精査してボタンのアクションを設定する.
                switch (mPanel.ui_info)
                {
                    // ui_info "0" opens an information dialog with one close button, and "1" opens
                    // a two-button dialog whose first button leads to the quest; any other value
                    // aborts setup.
                    case "0":
                        //ユーザが押したパネルに反応してダイアログを出す.
                        partsPanel.SetButtonAction(() =>
                        {
                            //UIの指示を変えておく.
                            PanelMissionDialogState panelMissionDialogState = PanelMissionDialogState.panelSelectOneButton;

                            //iPhone回避バイブ + サウンド.
                            SoundManager.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);

                            // The closure captures this iteration's mPanel, so each button opens
                            // the dialog for its own panel.
                            DialogManager.OpenPanelMissionPanelSelectOneButtonDialog(() =>
                            {
                                DialogManager.Close();
                                //iPhone回避バイブ + サウンド.
                                SoundManager.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
                            }, panelMissionDialogState, selectMPanelSet, mPanel);
                        });
                        break;
                    case "1":
                        //ユーザが押したパネルに反応してダイアログを出す.
                        partsPanel.SetButtonAction(() =>
                        {
                            //UIの指示を変えておく.
                            PanelMissionDialogState panelMissionDialogState = PanelMissionDialogState.panelSelectTwoButton;

                            //iPhone回避バイブ + サウンド.
                            SoundManager.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);

                            DialogManager.OpenPanelMissionPanelSelectTwoButtonDialog(()=>
                            {
                                //クエストエリアに移動させる処理.
                                MQuest mQuest = DatabaseHelper.GetQuest(mPanel.clear_sub_type);
                                MQuestArea mQuestArea = DatabaseHelper.GetQuestAreaById(mQuest.area_id.ToString());
                                UserDataManager._SelectLocationId = mQuestArea.location_id;
                                UserDataManager._AreaId = mQuest.area_id;
                                parts_body_quest_select.GoQuest(mQuest);
                                DialogManager.Close();
                                //iPhone回避バイブ + サウンド.
                                SoundManager.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
                            }, () =>
                            {
                                DialogManager.Close();
                                //iPhone回避バイブ + サウンド.
                                SoundManager.instance.PlaySE(1, 2, 0.0f, false, -1, 0.05f);
                            }, panelMissionDialogState, selectMPanelSet, mPanel);
                        });
                        break;
                    default:
                        // The instance that was just created has already been added to
                        // partsPanelList but is never parented to the grid, because this return
                        // leaves the loop.
                        Debug.LogError("規定外のui_info mPanel.id = " + mPanel.id + " ui_info = " + mPanel.ui_info);
                        ErrorPanelMission();
                        return;
                }

                //既にクリア済みで押下済みであればここでアクション拒否しておく.
                if (mPanel.reward_boxed == 1)
                {
                    //押下不可能にしておく.
                    partsPanel.gameObject.SetActive(false);
                }

            }
            else
            {
                // The instance is still added to partsPanelList before this check, so the list can
                // hold a null entry when setup fails here.
                Debug.LogError("partsPanel is NULL");
                ErrorPanelMission();
                return;
            }

            // Setting transform.parent keeps the world scale, so the local scale is reset to one
            // to match the grid's layout.
            go.transform.parent = uiGrid.transform;
            go.transform.localScale = Vector3.one;


            uiGrid.Reposition();

            //クリア報酬があったら再生処理に飛ばす.
            if (UserDataManager.instance._PanelReward != null)
            {
                // Queued inside the loop, so it is set again on each pass, but it only takes
                // effect on a later update; an early error return resets it through
                // ErrorPanelMission.
                panelMissionTopState = PanelMissionTopState.receiveEffect;
            }
        }
    }

    /// <summary>
    /// 受信エフェクト.
    /// </summary>
    public void ReceiveEffect()
    {
        //一般ブロッカー.
        SingletonExecInEdit<UiManager>.instance.SetBlocker(true,false);


        //一旦Listで取る（本当は関数が生きているうちに処理を潰しておきたい、、、）.
        List<int> panelSetIds = new List<int>(UserDataManager.instance._PanelReward.set_ids);
        // Works on copies of the pending reward's set ids and panel ids, cut down to the current
        // panel set before anything is sent.
        List<PanelIds> panelIds = new List<PanelIds>(UserDataManager.instance._PanelReward.panel_ids);

        //今回のパネルセイドIdをのみで.
        panelSetIds = panelSetIds.Where(a => a == selectMPanelSet.id).ToList();
        panelIds = panelIds.Where(a => a.panel_set_id == selectMPanelSet.id).ToList();

        // Returns early only when both lists are empty; EndReceiveEffect then releases the blocker
        // that was just set and clears the pending reward.
        if(panelSetIds == null || panelSetIds.Count == 0)
        {
            if (panelIds == null || panelIds.Count == 0)
            {
                EndReceiveEffect();
                return;
            }
        }


        List<int> panelIdList = new List<int>();
        foreach (PanelIds id in panelIds)
        {
            panelIdList.Add(id.panel_id);
        }

        // On success, the filtered lists are passed on and shared by the whole effect sequence,
        // which removes one entry per step.
        ApiPanelMissionReward apiRunIds = new ApiPanelMissionReward();
        apiRunIds.SendRequest(panelSetIds.ToArray(), panelIdList.ToArray(),() =>
        {
            ReceiveEffectStart(panelIds, panelSetIds);
        },() =>
        {
            Debug.LogError("ApiPanelMissionReward 失敗");
            ErrorPanelMission();
        });
    }

    
    /// <summary>
    /// 受信エフェクトスタート.
    /// </summary>
    /// <param name="panelIdList">スタンプが必要なパネル.</param>
    /// <param name="panelSetIdList">コンプリートしたパネルセット.</param>
    private void ReceiveEffectStart(List<PanelIds> panelIdList,List<int> panelSetIdList)
    {
        // Each dialog's close button comes back here with the shortened lists, so the sequence
        // stops only when both lists are empty and EndReceiveEffect runs.
        if(panelIdList.Count != 0 || panelSetIdList.Count != 0)
        {
            StartCoroutine(ReceiveEffectPlayRoutine(panelIdList, panelSetIdList));
        }
        else
        {
            EndReceiveEffect();
        }
        
    }

    private IEnumerator ReceiveEffectPlayRoutine(List<PanelIds> panelIdList,List<int> panelSetIdList)
    {
        if (panelIdList.Count != 0)
        {
            // Stamps the panel with the lowest position first; for example, positions 5, 2 and 7
            // play in the order 2, 5, 7, since each played entry is removed.
            int minNumber = panelIdList.Select(a => a.position).Min();
            PanelIds runIds = panelIdList.Where(a => a.position == minNumber).FirstOrDefault();
            if(runIds == null)
            {
                Debug.LogError("runIds is null");
                ErrorPanelMission();
                yield break;
            }
            // Only panels that are still active can match, because panels with a reward already
            // taken were deactivated in InitPanelPlate.
            parts_panel runPanel = partsPanelList.Where(a => a.gameObject.activeSelf && a.mPanel.id == runIds.panel_id).FirstOrDefault();
            if(runPanel == null)
            {
                Debug.LogError("runPanel is null");
                ErrorPanelMission();
                yield break;
            }
            panelIdList.Remove(runIds);

            //スタンプ演出後にダイアログを開く.
            runPanel.StampRun(0.6f, () => {
                PanelMissionDialogState panelMissionDialogState = PanelMissionDialogState.panelClear;

                SoundManager.instance.StopJingle();
                SoundManager.instance.PlayJingle(6, null, -1f, false);
                DialogManager.OpenPanelMissionPanelSelectOneButtonDialog(() =>
                 {
                     DialogManager.Close("dialog_body_panelmission_info");
                     //iPhone回避バイブ + サウンド.
                     SoundManager.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
                     //戻るボタンで必要な処理.
                     GameCoreRoot.instance.WaitThenCallbackRoutine(0.5f, () =>
                     {
                         ReceiveEffectStart(panelIdList, panelSetIdList);
                     });
                 }, panelMissionDialogState, selectMPanelSet, runPanel.mPanel);
            });

            // The coroutine ends here, and the next step continues only from the dialog callback.
            yield break;
        }
        else if (panelSetIdList.Count != 0)
        {
            // FirstOrDefault on ints gives 0 when there is no match, so the zero check below is
            // how a missing set id is detected.
            int panelSetId = panelSetIdList.Where(a => a == selectMPanelSet.id).FirstOrDefault();

            //全報酬を独り占めした時の演出 + ダイアログ開く.

            if (panelSetId == 0)
            {
                Debug.LogError("ReceiveEffectPlayRoutine panelSetId = 0 selectMPanelSet.id = " + selectMPanelSet.id);
                ErrorPanelMission();
                yield break;
            }

            SoundManager.instance.StopJingle();
            SoundManager.instance.PlayJingle(12, null, -1f, false);
            // The sound effect is scheduled 0.25 seconds after the jingle starts, while the
            // completion effect is switched on right away.
            GameCoreRoot.instance.WaitThenCallbackRoutine(0.25f, () =>
            {
                SoundManager.instance.PlaySE(1, 16, 0.0f, false, -1, 0.05f);
            });

            //コンプリートエフェクト再生.
            completeEffectObject.SetActive(true);

            // The set id is removed before the dialog opens, so returning to ReceiveEffectStart
            // does not play the completion a second time.
            panelSetIdList.Remove(panelSetId);
            //3秒後にダイアログ表示.
            GameCoreRoot.instance.WaitThenCallbackRoutine(3f, () =>
            {
                // Runs three seconds after the effect starts; the dialog opens right away, and the
                // stamp and received reward icons are shown 0.5 seconds later behind it.
                PanelMissionDialogState panelMissionDialogState = PanelMissionDialogState.panelFullComplete;


                //スタンプ表示 + 獲得報酬オープン
                GameCoreRoot.instance.WaitThenCallbackRoutine(0.5f, () =>
                {
                    afterCompleteStampObject.SetActive(true);
                    missionTopCompleteReward.SetReceivedRewardIcon();
                });

                DialogManager.OpenPanelMissionPanelSelectOneButtonDialog(() =>
                {
                    DialogManager.Close("dialog_body_panelmission_info");
                    //iPhone回避バイブ + サウンド.
                    SoundManager.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);

                    //戻るボタンで必要な処理.
                    GameCoreRoot.instance.WaitThenCallbackRoutine(0.5f, () =>
                    {
                        ReceiveEffectStart(panelIdList, panelSetIdList);
                    });
                }, panelMissionDialogState, selectMPanelSet, null);
            });
        }
    }

    /// <summary>
    /// 受信エフェクト終了.
    /// </summary>
    private void EndReceiveEffect()
    {
        //一般ブロッカー解除.
        SingletonExecInEdit<UiManager>.instance.SetBlocker(false, false);
        // Clearing the pending reward keeps InitPanelPlate from queueing the receive effect again,
        // and the blocker set at the start of ReceiveEffect is released here.
        UserDataManager.instance._PanelReward = null;
    }


    #region API異常

    public void ErrorPanelMission()
    {
        // Resetting the state drops any queued step, so the machine stays idle while the error
        // dialog is showing.
        panelMissionTopState = PanelMissionTopState.none;

        //iPhone回避バイブ + サウンド.
        SoundManager.instance.PlaySE(1, 4, 0.0f, false, -1, 0.05f);

        // Both callbacks play the same sound and load the initial scene, so this screen is left
        // however the dialog is dismissed.
        DialogManager.OpenDialogOneButton("パネルミッションエラー", "エラーが発生しました。タイトルへ戻ります。", "OK", () =>
        {
            //iPhone回避バイブ + サウンド.
            SoundManager.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
            //タイトルシーンへ.
            SceneManager.LoadInitScene();
        }, () =>
        {
            //iPhone回避バイブ + サウンド.
            SoundManager.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
            //タイトルシーンへ.
            SceneManager.LoadInitScene();
        });
    }

    #endregion

}
