/*
 * Shows a pair of overlaid banner images that slide into view once the player stands still with no
 * town UI open, and slide away when input or a UI appears. SetBannerPath fetches the banner list,
 * orders it by priority, gives the same image paths to both BannerImage instances and reschedules
 * itself with Invoke. LateUpdateRun runs an idle countdown and the hidden, show, shown and hide
 * states, while LeanTween writes _ShowRatio, which places both buttons between _TraHide and
 * _TraShow. A tap pings the server and then routes by the transition type of the banner at
 * _BannerImage1.current_index.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class Banner : SingletonExecInEditNoUpdate<Banner>
{
    /// <summary>
    /// Slide states are hidden, show (tweening in), shown and hide (tweening out). Show starts only
    /// from hidden and Hide only from show or shown, so the calls LateUpdateRun makes every frame
    /// don't restart a running tween.
    /// </summary>
    private enum Seq
    {
        hidden,
        hide,
        show,
        shown,
    }

    /// <summary>
    /// Seconds for a full slide in; a slide out from a partial position is scaled down by
    /// _ShowRatio.
    /// </summary>
    public float _MoveTime = 0.5f;

    public Transform _TraHide, _TraShow;

    /// <summary>
    /// 0 puts the buttons at _TraHide and 1 at _TraShow; the slider lets the position be previewed
    /// in edit mode through LateUpdateEdit.
    /// </summary>
    [Range(0f, 1f)]
    public float _ShowRatio;
    public UIButton _UIButton1, _UIButton2;

    /// <summary>
    /// Set by OnClick and cleared at the end of each LateUpdateRun that gets past the _Disable
    /// check, so it shields the hide check of a single frame.
    /// </summary>
    bool _Clicked;

    public bool _Disable;

    public BannerImage _BannerImage1, _BannerImage2;

    /// <summary>
    /// Parallel to mBannerList: entry i is the image of mBannerList[i], and both BannerImage
    /// instances index it with current_index.
    /// </summary>
    public List<string> _ImagePathList = new List<string>();
    public List<string> _JumpToList = new List<string>();

    Seq _Seq;

    /// <summary>
    /// _WaitDef is the idle time in seconds before the banner slides in; _Wait counts it down and
    /// is refilled on each frame of input or open UI, unless a click came that frame.
    /// </summary>
    float _WaitDef = 3f;

    float _Wait = 3f;

    public System.Collections.Generic.List<MBanner> mBannerList;

    /// <summary>
    /// Holds each fresh fetch, so an empty or null result can be rejected before the lists in use
    /// are cleared.
    /// </summary>
    private System.Collections.Generic.List<MBanner> tempBannerList;

    /// <summary>
    /// Setting false refills the wait and puts _ShowRatio at 0; setting true stops LateUpdateRun at
    /// its first check. Does nothing while there is no instance.
    /// </summary>
    public static bool disable
    {
        set
        {
            if (instance == null)
                return;
            if (!value)
                instance.Reset();
            instance._Disable = value;
        }
    }

    void Reset()
    {
        _ShowRatio = 0f;
        _Wait = _WaitDef;
    }

    protected override void AwakeRun()
    {
        base.AwakeRun();
        // Starts at ratio 0 with a full wait, so the banner stays hidden until the first idle
        // countdown ends.
        Reset();
        // Both buttons share one handler; the banner a tap targets is read from _BannerImage1
        // only.
        _UIButton1.SetOnClick(OnClick);
        _UIButton2.SetOnClick(OnClick);

        // PixelPerfectの設定
        // 初期化時に世界の端っこに一瞬だけバナーが表示されるのを抑制する為
        _BannerImage1._PixelPerfect = true;
        _BannerImage2._PixelPerfect = true;

        // Image 1's own timer drives the cross-fade, and image 2 only reacts through ChangeImage.
        _BannerImage1.isOverlayParent = true;
        _BannerImage2.isOverlayChild = true;
    }

    protected override void OnEnableRun()
    {
        base.OnEnableRun();
    }

    // 画像のパスを決める
    public void SetBannerPath()
    {
        // Drops any pending scheduled call, so calling this from a dialog or anywhere else leaves
        // just one refresh queued.
        CancelInvoke("SetBannerPath");

        // During gacha or while the player runs it returns before Invoke, so this call schedules
        // no further refresh.
        if (Panel_GachaFx.isInGachaScene || PlayerSeed.isPlayerRunning) return;

        // With no banner in its period, the banners shown stay, with the list their taps index.
        tempBannerList = TownInfo.GetMBannerList();
        if (tempBannerList == null || tempBannerList.Count == 0) return;

        _ImagePathList.Clear();
        mBannerList.Clear();

        // Both images restart at the first, highest-priority banner, so their index lines up with
        // the rebuilt mBannerList.
        _BannerImage1.current_index = 0;
        _BannerImage2.current_index = 0;

        float interval = 0;
        // The refresh is rescheduled after the sum of all intervals. For example, three banners of
        // 5, 5 and 10 seconds refresh every 20 seconds.
        mBannerList = tempBannerList.OrderByNumDescending(b => b.priority).ToList();

        // 表示の順番はpriority順
        for (var i = 0; i < mBannerList.Count; i++)
        {
            _ImagePathList.Add(mBannerList[i].banner_image);
            // Sums each banner's inverval; BannerImage uses the same per-banner value as its
            // display time.
            interval += mBannerList[i].inverval;
        }

        // Both images receive the full list, and each starts loading its entry 0 at once.
        _BannerImage1.SetBannerPathList(_ImagePathList.ToArray());
        _BannerImage2.SetBannerPathList(_ImagePathList.ToArray());

        Invoke("SetBannerPath", interval);
    }

    // Update is called once per frame
    protected override void LateUpdateRun()
    {
        base.LateUpdateRun();
        if (_Disable)
            return;
        // With no VirtualPad instance the speed counts as zero, so only the UI checks can hide the
        // banner.
        var speed = VirtualPad.hasInstance ? VirtualPad.instance.GetSpeed() : Vector2.zero;
        // Any stick movement or any of the three open-UI states resets the idle countdown and
        // hides the banner.
        if (speed.sqrMagnitude > 0 ||
            TownUIManager.instance.isUIOpen || parts_chat_new_ui.instance.hasOpened || Panel_TownMenu.instance.isDrawerOpen)
        {
            // A click registered earlier in this frame skips the hide for that frame, so the
            // banner doesn't start sliding away in the same frame its tap is handled.
            if (_Clicked == false)
            {
                _Wait = _WaitDef;
                Hide();
            }
        }
        else
        {
            // Counts down and clamps at 0; Show is then called on every idle frame but acts only
            // from the hidden state. Example: with the 3-second default at 60 frames per second,
            // about 180 still frames pass before the slide in starts.
            _Wait -= Time.deltaTime;
            if (_Wait < 0f)
                _Wait = 0f;
            if (_Wait == 0f)
            {
                Show();
            }
        }
        // Both buttons follow the same ratio, so they always move together.
        _UIButton1.transform.position = Vector3.Lerp(_TraHide.position, _TraShow.position, _ShowRatio);
        _UIButton2.transform.position = Vector3.Lerp(_TraHide.position, _TraShow.position, _ShowRatio);

        _Clicked = false;
    }

    void Show()
    {
        // Tutorial users never get the slide in.
        if (UserDataManagerBase.t_user.isTutorialUser)
            return;
        if (_Seq == Seq.hidden)
        {
            _Seq = Seq.show;
            // Tweens _ShowRatio from 0 to 1 over _MoveTime; the state becomes shown only when the
            // tween completes.
            LeanTween.value(gameObject, (float showRatio) =>
            {
                _ShowRatio = showRatio;
            }, 0f, 1f, _MoveTime).setOnComplete(() =>
            {
                _Seq = Seq.shown;
            });
        }
    }

    void Hide()
    {
        // Also catches a slide in halfway: the state moves to hide and the ratio tweens back from
        // wherever it is.
        if (_Seq == Seq.shown || _Seq == Seq.show)
        {
            _Seq = Seq.hide;
            // The duration scales with the current ratio so the speed matches a full slide: at
            // ratio 0.4 with _MoveTime 0.5 the slide out takes 0.2 seconds.
            LeanTween.value(gameObject, (float showRatio) =>
            {
                _ShowRatio = showRatio;
            }, _ShowRatio, 0f, _MoveTime * _ShowRatio).setOnComplete(() =>
            {
                _Seq = Seq.hidden;
            });
        }
    }

    // どちらの画像から呼ばれているか判断して
    // フェードアウトさせる。
    public void ChangeImage(BannerImage image, bool isFadein)
    {
        // Keeps the pair in opposite states: when one image fades in the other fades out, and the
        // reverse. The caller decides which image reacts; BannerImage calls this from FadeIn and
        // FadeOut of the image marked isOverlayParent.
        if (image == _BannerImage1)
        {
            if (isFadein)
            {
                _BannerImage2.FadeOut();
            }
            else
            {
                _BannerImage2.FadeIn();
            }
        }
        else
        {
            if (isFadein)
            {
                _BannerImage1.FadeOut();
            }
            else
            {
                _BannerImage1.FadeIn();
            }
        }
    }

    void OnClick()
    {
        _Clicked = true;

        // The tap first pings the server. Success opens the target; failure shows a dialog whose
        // button and close callback both return to the title scene.
        var ping = new ApiPing();
        ping.SendRequest(() =>
        {
            SelectTransition();
        },
        () =>
        {
            DialogManager.OpenDialogOneButton("タウンバナー", "通信に失敗しました。タイトルに戻ります。", "OK", () =>
            {
                SceneManager.LoadTitleScene();
            }, () =>
            {
                SceneManager.LoadTitleScene();
            });
        });
    }

    // 遷移先
    // ガチャ
    // クエスト
    // デイリー
    // ミッション
    // 道場
    // イベント

    // タウンUI
    // 装備画面
    // 装備強化
    // 装備進化
    // 分解
    // 素材売却
    // スキルセット
    // スキル合成
    // ショップ
    // プロフィール
    // 設定
    // 拒否したユーザー
    // 招待報酬
    // シリアルコード
    // 引き継ぎ
    // ヘルプ
    void SelectTransition()
    {
        // Several cases below check this list for the NPC that owns the destination; the routing
        // callback is passed to WaitThenCallbackRoutine with a predicate on the list being
        // non-empty.
        List<TownNPCType> npcList = UserDataManager.instance._ActiveTownNpcList;
        CoroutineExtensions.WaitThenCallbackRoutine(
            this,
            () => { return npcList.Count > 0; },
            () => {

                // The tapped banner is the one at image 1's current index in mBannerList, which
                // SetBannerPath built in the same order as the images' paths.
                var mBanner = mBannerList[_BannerImage1.current_index];
                // Both bounds are exclusive and are compared against server time, not device time,
                // so a banner whose to_at equals the server time is already out of period. A
                // string that doesn't match the pattern makes ParseExact throw.
                var fromAt = DateTime.ParseExact(mBanner.from_at, "yyyy-MM-dd HH:mm:ss", null);
                var toAt = DateTime.ParseExact(mBanner.to_at, "yyyy-MM-dd HH:mm:ss", null);
                DateTime apiServerTime = UnixTime.FromUnixTime(ApiServerTime.Time);
                if (!(fromAt < apiServerTime && apiServerTime < toAt))
                {
                    // An out-of-period banner shows a notice, and both the button and the close
                    // callback rebuild the banner list through SetBannerPath.
                    DialogManager.OpenDialogOneButton("タウンバナー", "このイベントは開催期間外です。", "OK", () =>
                    {
                        SetBannerPath();
                    }, () =>
                    {
                        SetBannerPath();
                    });
                    return;
                }
                
                switch ((BannerTransitionType)mBanner.transition)
                {
                    case BannerTransitionType.gatya:
                        TownUIManager.instance.GetBodyManager("UIGacha").Open();
                        break;

                    case BannerTransitionType.quest:
                        // Quest, daily, mission, dojo and event targets open only when the
                        // matching NPC is active in the town; otherwise the generic condition
                        // dialog appears.
                        if (npcList.Contains(TownNPCType.scenarioQuest))
                            TownScene.instance.fukidashiRoot.OpenScenarioQuest();
                        else
                            OpenErrorDialog();
                        break;

                    case BannerTransitionType.dailyQuest:
                        if (npcList.Contains(TownNPCType.dailyQuest))
                            TownScene.instance.fukidashiRoot.OpenLimitedQuest();
                        else
                            OpenErrorDialog();
                        break;

                    case BannerTransitionType.mission:
                        if (npcList.Contains(TownNPCType.missionQuest))
                            TownScene.instance.fukidashiRoot.OpenMissionQuest();
                        else
                            OpenErrorDialog();
                        break;

                    case BannerTransitionType.dojo:
                        if (npcList.Contains(TownNPCType.dojo))
                            TownScene.instance.fukidashiRoot._UIExerciseHall.Open();
                        else
                            OpenErrorDialog();
                        break;

                    case BannerTransitionType.eventTop:
                        // A non-empty exclusive password blocks the event target with its own
                        // dialog and sounds before the NPC check is made.
                        if (!string.IsNullOrEmpty(UserDataManager._ExclusivePassword))
                        {
                            SoundManager.instance.PlaySE(1, 4, 0f, false, -1, 0.05f);
                            DialogManager.OpenDialogOneButton("タウンロックされています", "ロックされたタウンでは、\n" +
                                                              "本イベントをプレイする事ができません。\n" +
                                                              "通常のタウンに戻ってから、\n" +
                                                              "再度本イベントにアクセスして下さい。", "OK", () =>
                                                              {
                                                                  SoundManager.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
                                                                  DialogManager.Close();
                                                              }, () =>
                                                              {
                                                                  SoundManager.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
                                                                  DialogManager.Close();
                                                              });

                            return;
                        }
                        if (npcList.Contains(TownNPCType.eventQuest))
                            TownScene.instance.fukidashiRoot.OpenEventQuest();
                        else
                            OpenErrorDialog();
                        break;

                    case BannerTransitionType.townUI:
                        SelectTownUI();
                        break;

                    case BannerTransitionType.webView:
                        // Here detail holds a path appended to HttpClient.baseUrl; for townUI
                        // banners the same field holds a number instead.
                        WebView.instance.OpenPage(HttpClient.baseUrl + mBanner.detail);
                        break;

                    default:
                        // Unknown transition values are only logged.
                        Debug.LogError("適切なBannerTransitionTypeが見つかりません。");
                        break;
                }
            });
    }

    void SelectTownUI()
    {
        // detail is parsed with ToInt and cast to BannerTownUIType, so a banner picks its menu by
        // number.
        BannerTownUIType type = (BannerTownUIType)mBannerList[_BannerImage1.current_index].detail.ToInt();
        switch (type)
        {
            case BannerTownUIType.equip:
                Panel_TownMenu.instance.OnClickEquipChange();
                break;

            case BannerTownUIType.powerUp:
                Panel_TownMenu.instance.OnClickEquipPowerUp();
                break;

            case BannerTownUIType.evolution:
                Panel_TownMenu.instance.OnClickEquipEvolution();
                break;

            case BannerTownUIType.decomposition:
                Panel_TownMenu.instance.OnClickDecomposition();
                break;

            case BannerTownUIType.sell:
                Panel_TownMenu.instance.OnClickMaterialSell();
                break;

            case BannerTownUIType.skillSet:
                Panel_TownMenu.instance.OnClickSkillSet();
                break;

            case BannerTownUIType.skillComp:
                Panel_TownMenu.instance.OnClickSkillComposition();
                break;

            case BannerTownUIType.shop:
                ItemShop.instance.OpenShop();
                break;

            case BannerTownUIType.profile:
                DialogManager.OpenUserInfoDetail(UserDataManager.instance._TUserFriendList, false);
                break;

            // The option target does nothing.
            case BannerTownUIType.option:
                break;

            case BannerTownUIType.ngUser:
                TownUIManager.instance.GetBodyManager("UINglist").Open();
                break;

            case BannerTownUIType.invitation:
                // These two open fixed relative paths rather than the banner's detail.
                WebView.instance.OpenPage("/invitation");
                break;

            case BannerTownUIType.serialCode:
                WebView.instance.OpenPage("/serial");
                break;

            case BannerTownUIType.takeOver:
                DialogManager.OpenTakeoverCore_Publisher();
                break;

            case BannerTownUIType.help:
                Panel_TownMenu.instance.OnClickHelp();
                break;

            default:
                Debug.LogError("適切なBannerTownUITypeが見つかりません。");
                break;
        }
    }

    void OpenErrorDialog()
    {
        // The dialog has an empty title, and its button closes it.
        DialogManager.OpenDialogOneButton("", "条件を満たしていません", "OK", () =>
        {
            DialogManager.Close();
        });
    }

    // EditModeで遷移ボタンの位置を調整する為だけに使われる関数
    protected override void LateUpdateEdit()
    {
        base.LateUpdateEdit();
        _UIButton1.transform.position = Vector3.Lerp(_TraHide.position, _TraShow.position, _ShowRatio);
        _UIButton2.transform.position = Vector3.Lerp(_TraHide.position, _TraShow.position, _ShowRatio);
    }

    void OnDrawGizmos()
    {
        // Marks both anchors with 0.05-unit cubes and joins them with the slide path.
        UnityEngine.Gizmos.DrawWireCube(_TraHide.position, Vector3.one / 20f);

        UnityEngine.Gizmos.DrawWireCube(_TraShow.position, Vector3.one / 20f);

        UnityEngine.Gizmos.DrawLine(_TraShow.position, _TraHide.position);
    }
}
