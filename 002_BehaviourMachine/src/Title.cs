/*
 * Drives the title screen from first display to the scene change. Awake sets up download state,
 * clears the image cache once per process and hides the title UI. Start fades in and launches
 * StartAction, which animates the logo and, unless the service is closed, gates input behind the
 * agreement dialog before setting _step to start_active. A tap goes through PushScreen, which
 * needs start_active and ready user data, pings the server and then calls GoToGame. GoToGame
 * resolves a locked town, and FinalGoToGame picks tutorial, town or quest resume. Each destination
 * then runs DownloadPhase, then PrepareGameData, then loads its scene.
 */
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System.IO;
using UnityEngine;
using System;
using com.adjust.sdk;

/// <summary>
/// PUSHスタート画面
/// </summary>
public class Title : LordaVik
{
    /// <summary>
    /// Cleared whenever an interrupted quest is retired here; no code in this class sets it to
    /// true.
    /// </summary>
    public static bool QUEST_RESUME_FLAG;
    /// <summary>
    /// Set in Awake and cleared in OnDestroy only while it still refers to this object, so
    /// destroying an older title object never nulls a newer one.
    /// </summary>
    public static Title instance = null;
    /// <summary>
    /// Static, so it survives scene reloads; the image cache is wiped only on the first title Awake
    /// in the process, not when returning to the title later.
    /// </summary>
    private static bool firstTitleFlag;

    /// <summary>
    /// ステップ
    /// </summary>
    [ReadOnly]
    [SerializeField]
    protected Title.Step _step = Title.Step.none;

    /// <summary>
    /// タイトルルート
    /// </summary>
    [SerializeField]
    private bool _IsTransition;
    /// <summary>
    /// When unassigned, StartAction skips the BGM, the logo tween and the agreement check, so
    /// StartAction never moves _step to start_active.
    /// </summary>
    [SerializeField]
    private GameObject _TitleRoot = null;
    /// <summary>
    /// Its local position is captured into sp in Awake, and that position is the target the logo
    /// and both blur layers tween toward.
    /// </summary>
    [SerializeField]
    private GameObject _TitleLogo = null;
    [SerializeField]
    private GameObject _TitleLogoBlur1 = null;
    [SerializeField]
    private GameObject _TitleLogoBlur2 = null;
    [SerializeField]
    private GameObject _TitleLogoRoot;
    [SerializeField]
    private UILabel _lbl_version = null;

    /// <summary>
    /// Both buttons are hidden when the service is closed or when BuildEnvironment.GGSEnable is
    /// false.
    /// </summary>
    [SerializeField]
    private UIButton _btn_login = null;
    [SerializeField]
    private UIButton _btn_achievement = null;

    /// <summary>
    /// Hidden as soon as DownloadPhase starts, so the touch prompt disappears once loading begins.
    /// </summary>
    [SerializeField]
    private GameObject _TouchStartRoot = null;


    // 移動時間とイージングタイプ
    [SerializeField] float moveTime_logo = 1f;
    [SerializeField] float moveTime_blur1 = 1f;
    [SerializeField] float moveTime_blur2 = 1f;

    /// <summary>
    /// One easing type shared by all three logo tweens.
    /// </summary>
    [SerializeField] LeanTweenType easeType;

    // 何秒後に移動するか
    [SerializeField] float delayTime_blur1 = 0.25f;
    /// <summary>
    /// With the defaults, the logo starts at 0s, blur 1 at 0.25s and blur 2 at 0.5s, so the blur
    /// layers trail the logo.
    /// </summary>
    [SerializeField] float delayTime_blur2 = 0.5f;

    /// <summary>
    /// Hidden in Awake; nothing in this class shows it again.
    /// </summary>
    [SerializeField] UISprite btn_url;

    /// <summary>
    /// The logo's design-time local position, read in Awake before any tween moves it.
    /// </summary>
    Vector3 sp;



    /// <summary>
    /// Awake this instance.
    /// </summary>
    private void Awake()
    {
        instance = this;

        // isInitDownload is static, so download conditions are initialised once per process, while
        // WaitToStartDownload runs on every title load.
        TownScene._isRockMsg = false;
        if (!DownloadManager.isInitDownload)
        {
            DownloadManager.isInitDownload = true;
            DownloadManager.instance.InitDownloadConditions(false);
        }
        DownloadManager.instance.WaitToStartDownload();

        // The same null check guards reading _TitleLogo, since sp is only used when the title
        // animation runs.
        if (this._TitleRoot != null)
        {
            this._TitleRoot.SetActive(false);
            this.sp = this._TitleLogo.transform.localPosition;
        }

        SplashManager.CloseSplash();
        Screen.autorotateToLandscapeRight = true;

        string cachePath = Application.temporaryCachePath + "/" + ResourceManager.imageCachesPath;
        if (!Title.firstTitleFlag)
        {
            Title.firstTitleFlag = true;
            if (Directory.Exists(cachePath))
            {
                ResourceManager.DeleteDirectory(cachePath);
            }
        }

        // Back-button delegates registered by earlier screens are cleared on entering the title.
        SingletonMonoBehaviour<InputManager>.instance.AndroidBackButtonDelegateClear();

        if (this.btn_url != null)
        {
            this.btn_url.gameObject.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    /// <summary>
    /// 開始時処理
    /// </summary>
    private void Start()
    {
        // Hides the buttons at once when the service is closed, before StartAction's 0.1s wait
        // would get to them.
        if (GameApiManager.instance.isClose == true)
        {
            this._btn_login.gameObject.SetActive(false);
            this._btn_achievement.gameObject.SetActive(false);
        }

        FadeManager.FadeBlack(false, 0.5f);
        StartCoroutine(this.StartAction());
        // Set after StartCoroutine returns; StartAction yields on its first line, so it cannot
        // already have set start_active here.
        this._step = Title.Step.init;
    }

    private IEnumerator StartAction()
    {
        yield return new WaitForSeconds(0.1f);
        if (GameApiManager.instance.isClose == false)
        {
            if (BuildEnvironment.GSEnable == true)
            {
                SocialHelper.CheckAchevementLogin();
            }

            if (BuildEnvironment.GGSEnable == false)
            {
                this._btn_login.gameObject.SetActive(false);
                this._btn_achievement.gameObject.SetActive(false);
            }
        }
        else
        {
            this._btn_login.gameObject.SetActive(false);
            this._btn_achievement.gameObject.SetActive(false);

            // The ping's success callback does nothing; only its failure callback acts, by
            // lowering the UI blocker.
            ApiPing api_ping = new ApiPing();
            api_ping.SendRequest(() =>
            {
            }, () =>
            {
                SingletonExecInEdit<UiManager>.instance.SetBlocker(false, false);
            });
        }

        if (this._lbl_version != null)
        {
            // Shows, for example, "Version: X (N)", with a "\nUserID: <id>" line added only when
            // the user id is above 0, whether or not the service is closed.
            this._lbl_version.text = "Version: " + BuildEnvironment.BUNDLE_VERSION + " (" + BuildEnvironment.BUILD_NO + ")";
            if (GameApiManager.instance.isClose == false)
            {
                if (UserDataManagerBase.t_user.id > 0)
                {
                    this._lbl_version.text += "\nUserID: " + UserDataManagerBase.t_user.id;
                }
            }
            else
            {
                if (UserDataManagerBase.t_user.id > 0)
                {
                    this._lbl_version.text += "\nUserID: " + UserDataManagerBase.t_user.id;
                }
            }
        }

        if (this._TitleRoot != null)
        {
            if (SingletonMonoBehaviour<SoundManager>.instance != null && !SingletonMonoBehaviour<SoundManager>.instance.isPlayingBGMID(3))
            {
                SingletonMonoBehaviour<SoundManager>.instance.PlayBGM(3);
            }

            this._TitleRoot.SetActive(true);


            // Each logo layer is snapped to the world origin and then tweened back to sp in local
            // space, so it appears to slide in from the centre.
            var _move_position = sp;
            _TitleLogo.transform.position = Vector3.zero;
            _TitleLogoBlur1.transform.position = Vector3.zero;
            _TitleLogoBlur2.transform.position = Vector3.zero;

            //  移動処理
            LeanTween.moveLocal(_TitleLogo, _move_position, moveTime_logo).setEase(easeType);
            LeanTween.moveLocal(_TitleLogoBlur1, _move_position, moveTime_blur1).setEase(easeType).setDelay(delayTime_blur1);
            LeanTween.moveLocal(_TitleLogoBlur2, _move_position, moveTime_blur2).setEase(easeType).setDelay(delayTime_blur2);

            //アグリーメントコンファームチェック
            if (GameApiManager.instance.isClose == false)
            {
                // An absent or 0 "agreement_confirm" pref means the agreement is not yet accepted.
                // A blocker is held for 0.5s, then the dialog opens. _step becomes start_active
                // only in the dialog's callback, which also opens the Wi-Fi confirm. When the
                // service is closed, this branch is skipped and _step stays at init.
                if (PlayerPrefs.GetInt("agreement_confirm", 0) == 0)
                {
                    SingletonExecInEdit<UiManager>.instance.SetBlocker(true, false);
                    yield return new WaitForSeconds(.5f);
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
                    SingletonExecInEdit<UiManager>.instance.SetBlocker(false, false);
                    DialogManager.OpenAgreementConfirm(() =>
                    {
                        DialogManager.OpenWifiConfirm(4f);
                        this._step = Title.Step.start_active;
                    });
                }
                else
                {
                    // The agreement is already accepted, so input is enabled after a 1s wait while
                    // the logo animates.
                    yield return new WaitForSeconds(1f);
                    this._step = Title.Step.start_active;
                }
            }
        }
    }

    /// <summary>
    /// 画面操作
    /// </summary>
    public void PushScreen()
    {
        // While closed, every tap shows the closure popup, whatever _step is.
        if (GameApiManager.instance.isClose == true)
        {
            GameApiManager.instance.PopUpGameClose();
            return;
        }
        else
        {
            // Taps during none, init or loading are ignored, as are taps before user data is
            // ready.
            if (!UserDataManager.ready)
            {
                return;
            }
            if (this._step != Title.Step.start_active)
            {
                return;
            }
        }


        // The blocker goes up before the ping, and GoToGame lowers it once the ping succeeds.
        GameApiManager.instance.SetBlockerActive(true);
        ApiPing api_ping = new ApiPing();

        if (GameApiManager.instance.isClose == false)
        {
            // On failure, both callbacks of the one-button dialog play a sound and reload the
            // title scene.
            api_ping.SendRequest(this.GoToGame, () =>
            {
                DialogManager.OpenDialogOneButton("タイトル", "通信に失敗しました。タイトルに戻ります。", "OK", () =>
                {
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
                    //通信切れの時は再起動を行わないように
                    SceneManager.LoadTitleScene();
                }, () =>
                {
                    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
                    //通信切れの時は再起動を行わないように
                    SceneManager.LoadTitleScene();
                });
            });
        }
        else
        {
            api_ping.SendRequest(this.GoToGame, () =>
            {
            });
        }
    }

    /// <summary>
    /// Repeats StartAction's service and agreement checks without the logo animation or version
    /// label, as a public way to re-run the gate that leads to start_active.
    /// </summary>
    public void CheckAgreementConfirm()
    {
        StartCoroutine(CheckAgreementConfirmCoroutine());
    }

    public IEnumerator CheckAgreementConfirmCoroutine()
    {
        // While closed, only the buttons are hidden and _step is left unchanged.
        if (GameApiManager.instance.isClose == true)
        {

            this._btn_login.gameObject.SetActive(false);
            this._btn_achievement.gameObject.SetActive(false);

            yield break;
        }
        else
        {
            if (BuildEnvironment.GSEnable == true)
            {
                SocialHelper.CheckAchevementLogin();
            }

            if (BuildEnvironment.GGSEnable == false)
            {
                this._btn_login.gameObject.SetActive(false);
                this._btn_achievement.gameObject.SetActive(false);
            }

            // Same gate as in StartAction: accept the agreement, or wait 1s if it was already
            // accepted, and then set start_active.
            if (PlayerPrefs.GetInt("agreement_confirm", 0) == 0)
            {
                SingletonExecInEdit<UiManager>.instance.SetBlocker(true, false);
                yield return new WaitForSeconds(.5f);
                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
                SingletonExecInEdit<UiManager>.instance.SetBlocker(false, false);
                DialogManager.OpenAgreementConfirm(() =>
                {
                    DialogManager.OpenWifiConfirm(4f);
                    this._step = Title.Step.start_active;
                });
            }
            else
            {
                yield return new WaitForSeconds(1f);
                this._step = Title.Step.start_active;
            }
        }

    }

    /// <summary>
    /// ゲーム開始要求
    /// </summary>
    private void GoToGame()
    {
        // Moving to loading makes PushScreen and OnContact ignore further taps.
        this._step = Title.Step.loading;

        GameApiManager.instance.SetBlockerActive(false, true);

        // (-1,-1,-1) is the default returned when no "playerPos" is saved; only then is the
        // exclusive-room password checked.
        Vector3 playerPos = PlayerPrefsX.GetVector3("playerPos", new Vector3(-1f, -1f, -1f));

        if (playerPos == new Vector3(-1f, -1f, -1f))
        {
            UserDataManager._ExclusivePassword = PlayerPrefsEx.GetString("EXCLUSIVE_ROOM");

            // A stored password means the town was locked. "Yes" keeps the lock and proceeds, and
            // "no" asks the server to leave the room first.
            if (!string.IsNullOrEmpty(UserDataManager._ExclusivePassword))
            {
                DialogManager.OpenDialog("タウンロック中です",
                                      "ロックされたタウンに戻りますか？\n『いいえ』をタップするとタウンロックは解除され、\n通常のタウンでのプレイに戻ります。",
                                      "はい",
                                      "いいえ",
                                      () =>
                                      {
                                          SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
                                          FinalGoToGame();
                                      },
                                      () =>
                                      {
                                          SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
                                          GameApiManager.instance.ExclusiveRoomTryLeave(UserDataManager._ExclusivePassword, delegate (string res)
                                          {
                                              // After leaving the room, the password, the lock
                                              // message flag and the saved "EXCLUSIVE_ROOM" are
                                              // all cleared before continuing.
                                              UserDataManager._ExclusivePassword = string.Empty;
                                              TownScene._isRockMsg = false;
                                              PlayerPrefsEx.SetString("EXCLUSIVE_ROOM", string.Empty);
                                              FinalGoToGame();
                                          }, delegate (string err)
                                          {
                                              // The error body is parsed as JSON. An error_code of
                                              // 4600303 is handled exactly like a successful
                                              // leave. Any other code returns _step to
                                              // start_active, so the player can tap again; the
                                              // blocker was already lowered at entry.
                                              IDictionary iDic = Json.Deserialize(err) as IDictionary;
                                              string err_code = iDic["error_code"].ToString();
                                              if (err_code == "4600303")
                                              {
                                                  UserDataManager._ExclusivePassword = string.Empty;
                                                  TownScene._isRockMsg = false;
                                                  PlayerPrefsEx.SetString("EXCLUSIVE_ROOM", string.Empty);
                                                  FinalGoToGame();
                                              }
                                              else
                                              {
                                                  this._step = Title.Step.start_active;
                                              }
                                          });
                                      }
                                      );
            }
            else
            {
                FinalGoToGame();
            }
        }
        else
        {
            FinalGoToGame();
        }
    }


    public void FinalGoToGame()
    {
        GameApiManager.instance.isPlay = true;

        TapJoyManager.InitTapjoy();


        // The Adjust event is tracked only when CheckReactiveTutorialUser returns false.
        if (TutorialManager.CheckReactiveTutorialUser() == false)
        {
            AdjustEvent adjustEvent = new AdjustEvent("ADJUST_EVENT_TOKEN");
            Adjust.trackEvent(adjustEvent);
        }

        //SE
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 14, 0.0f, false, -1, 0.05f);
        this._TitleLogoRoot.SetActive(false);

        // Tutorial users go straight to the download and do not pass the _IsTransition guard.
        if (UserDataManagerBase.t_user.isTutorialUser == true)
        {
            this.DownloadToTutorialScene();
        }
        else
        {
            // _IsTransition is never reset in this class, so later calls on the same instance do
            // nothing for non-tutorial users.
            if (!_IsTransition)
            {
                _IsTransition = true;

                Vector3 playerPos = PlayerPrefsX.GetVector3("playerPos", new Vector3(-1f, -1f, -1f));
                // Without a saved position or an existing local database, the quest check is
                // skipped and the town is loaded.
                if (
                    (playerPos == new Vector3(-1f, -1f, -1f) || !DatabaseManager.IsExists())
                )
                {
                    this.DownloadToTownScene();
                    return;
                }
                ApiQuestActive api_quest_active = new ApiQuestActive();
                api_quest_active.SendRequest(() =>
                {
                    // From here on, _QuestActive decides where the player goes. end_flag false
                    // means a quest is still open.
                    GameApiManager.QUEST_API_FLAG = true;
                    if (!UserDataManager.instance._QuestActive.end_flag)
                    {
                        MQuest check_quest = DatabaseHelper.GetQuest(UserDataManager.instance._QuestActive.area_id, UserDataManager.instance._QuestActive.quest_id);
                        if (check_quest != null)
                        {
                            // An open quest of type 5 is retired without asking, and retire
                            // success and failure both lead to the town.
                            if (check_quest.type == 5)
                            {
                                QUEST_RESUME_FLAG = false;
                                ApiQuestRetire quest_retire = new ApiQuestRetire();
                                quest_retire.SendRequest(() =>
                                {
                                    this.DownloadToTownScene();
                                }, () =>
                                {
                                    this.DownloadToTownScene();
                                });
                                return;
                            }
                        }
                    }
                    

                    if (!UserDataManager.instance._QuestActive.end_flag)
                    {
                        // Other open quests prompt the player. "Yes" resumes on the battle map.
                        // "No" and the third callback both retire the quest and go to the town,
                        // whether or not the retire succeeds.
                        DialogManager.OpenDialogTwoButton("クエスト再開", "中断されたクエストを再開しますか？", "はい", "いいえ",
                             () =>
                             {
                                 SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
                                 this.DownloadToBattleMapScene();
                             },
                             () =>
                             {
                                 SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2, 0.0f, false, -1, 0.05f);
                                 QUEST_RESUME_FLAG = false;
                                 ApiQuestRetire quest_retire = new ApiQuestRetire();
                                 quest_retire.SendRequest(() =>
                                 {
                                     this.DownloadToTownScene();
                                 }, () =>
                                 {
                                     this.DownloadToTownScene();
                                 });
                             },
                            () =>
                            {
                                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2, 0.0f, false, -1, 0.05f);
                                QUEST_RESUME_FLAG = false;
                                ApiQuestRetire quest_retire = new ApiQuestRetire();
                                quest_retire.SendRequest(() =>
                                {
                                    this.DownloadToTownScene();
                                }, () =>
                                {
                                    this.DownloadToTownScene();
                                });

                            });
                    }
                    else
                    {
                        this.DownloadToTownScene();
                    }
                }, () =>
                {
                    // If the active-quest request fails, the saved position is deleted. The next
                    // FinalGoToGame then sees the default position and goes straight to the town.
                    PlayerPrefs.DeleteKey("playerPos");
                    this.DownloadToTownScene();
                });
            }
        }
    }

    /// <summary>
    /// Each DownloadTo* method runs DownloadPhase, then PrepareGameData, then fades the BGM and
    /// loads its scene; this one also restores the tutorial step from t_user.tutorial.
    /// </summary>
    public void DownloadToTutorialScene()
    {
        this.DownloadPhase(() =>
        {
            PrepareGameData(() =>
            {
                SingletonMonoBehaviour<SoundManager>.instance.PlayBGMAfterFadeOut(0, 1f);
                TutorialManager.LoadTutorialStepFromStatus(UserDataManagerBase.t_user.tutorial);
                SceneManager.LoadTutorialScenarioScene();
            });
        });
    }
    public void DownloadToTownScene()
    {
        this.DownloadPhase(() =>
        {
            PrepareGameData(() =>
            {
                SingletonMonoBehaviour<SoundManager>.instance.PlayBGMAfterFadeOut(0, 1f);
                SceneManager.LoadLoginBonusCheck();
            });
        });
    }

    public void DownloadToBattleMapScene()
    {
        this.DownloadPhase(() =>
        {
            PrepareGameData(() =>
            {
                SingletonMonoBehaviour<SoundManager>.instance.PlayBGMAfterFadeOut(0, 1f);
                SceneManager.LoadResumeBattleMapscene();
            });
        });
    }

    /// <summary>
    /// Closes any open dialogs and refreshes the master DB. It ignores the result and update flags
    /// and starts the download phase regardless. When that finishes, it fades the jingle and calls
    /// OnFinish, which may be null.
    /// </summary>
    private void DownloadPhase(Action OnFinish)
    {
        this._TouchStartRoot.SetActive(false);

        DialogManager.CloseAll();//ダイアログが開いていた場合、一端閉じる

        SingletonExecInEdit<MasterDB>.instance.RefreshDownloadDB(delegate (bool result, bool update)
        {
            DownloadManager.instance.StartDownloadPhase(() =>
            {
                SingletonMonoBehaviour<SoundManager>.instance.FadeJingle();
                if (OnFinish != null)
                {
                    OnFinish();
                }
            });
        });
    }

    /// <summary>
    /// ゲームデータ準備要求
    /// </summary>
    public void PrepareGameData(System.Action OnFinishEvent)
    {
        // Preloads two fixed id lists of sound resources before the scene change.
        SingletonMonoBehaviour<SoundManager>.instance.PrepareSoundResource(
        new int[] {
            1,
            2,
            3,
            4,
            5,
        },
        new int[] {
            1,
            2,
            3,
        });

        NameLabelManager.instance.InitNameLabels();

        Panel_NowLoad_Tips2.GameStartToTown();

        // User data is requested again when there is no user, the id is 0 or the user is a
        // tutorial user. OnFinishEvent runs on success and failure alike, so the scene change
        // always goes ahead.
        if (UserDataManagerBase.t_user == null || UserDataManagerBase.t_user.id == 0 || UserDataManagerBase.t_user.isTutorialUser == true)
        {
            ApiUserData user_data = new ApiUserData();
            user_data.SendRequest(() =>
            {
                OnFinishEvent();
            }, () =>
            {
                OnFinishEvent();
            });
        }
        else
        {
            OnFinishEvent();
        }
    }


    /// <summary>
    // お問い合わせタップ時処理
    /// </summary>
    public void OnContact()
    {
        // Uses the same gating as PushScreen, except that while the service is closed, support can
        // be opened at any step.
        if (!GameApiManager.instance.isClose)
        {
            if (!UserDataManager.ready)
            {
                return;
            }
            if (this._step != Title.Step.start_active)
            {
                return;
            }
        }


        // The sound plays on every accepted tap, but support opens only when no dialog is already
        // in _DialogList.
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);

        if (SingletonExecInEdit<DialogManager>.instance._DialogList.Count == 0)
        {
            DialogManager.OpenTopSupport();
        }
    }

    /// <summary>
    // ログインボタンタップ時処理
    /// </summary>
    public void OnLogin()
    {
        // Forwards the tap to the social login.
        SocialHelper.instance.Login();
    }

    /// <summary>
    /// Shows the achievements UI.
    /// </summary>
    public void OnAchievement()
    {
        // Opens the achievements UI.
        AchievementHelper.instance.ShowAchievementsUI();
    }

    /// <summary>
    /// Moves from none to init in Start, then to start_active when the agreement gate passes, then
    /// to loading in GoToGame. It returns to start_active only when leaving the locked town fails.
    /// </summary>
    public enum Step
    {
        none,
        init,
        start_active,
        loading
    }
}
