/*
 * Runs the town menu panel. AwakeRun registers the panel as the static instance, gives each drawer
 * the shared list and click callback, wires every named button to a handler and hands
 * CloseFadeMenu to InputManager. Most handlers first call ClickMenu, which plays a sound, raises
 * gClickMenu for half a second and sets the Android back button to CloseFadeMenuUISound. They then
 * open a body manager by name, open a web page or send an API request. LateUpdateRun closes any
 * open drawer when a touch ends, but not just after a menu click, during a tutorial, or while a
 * dialog is open.
 */
using System.Collections.Generic;
using UnityEngine;
using Kayac.Lobi.SDK;

public partial class Panel_TownMenu : UIParts2
{
    /// <summary>
    /// ShopButtonClose and CloseFadeMenuUISound read the drawer list through this static field
    /// rather than through this object.
    /// </summary>
    public static Panel_TownMenu instance = null;

    /// <summary>
    /// A drawer counts as open while its _DrawerFade object is active, and isDrawerOpen and
    /// CloseFadeMenu both test it that way.
    /// </summary>
    public List<ButtonDrawer> _ButtonDrawerList = new List<ButtonDrawer>();

    public Transform _TraNpcAreaSelect;
    public Transform _TraNpcDojo;

    public float _OffsetY = -1.5f;
    /// <summary>
    /// This is the width and height of the rectangle the player lands in. It is centred on the NPC
    /// point shifted by _OffsetY, and OnDrawGizmos draws the same box.
    /// </summary>
    public Vector2 _V2PlayerRandomOffset = new Vector2(1.2f, 1.2f);

    /// <summary>
    /// This flag is true for 0.5 s after ClickMenu or ClickMenuNoSound. Each call starts its own
    /// timer, so clicks at 0 s and 0.3 s clear the flag at 0.5 s.
    /// </summary>
    public static bool gClickMenu;

    /// <summary>
    /// This returns false on an empty list, and true as soon as any drawer has an active fade
    /// object.
    /// </summary>
    public bool isDrawerOpen
    {
        get
        {
            for (int i = 0; i < _ButtonDrawerList.Count; i++)
            {
                if (_ButtonDrawerList[i]._DrawerFade != null && _ButtonDrawerList[i]._DrawerFade.gameObject.activeSelf)
                {
                    return true;
                }
            }
            return false;
        }
    }

    protected override void AwakeRun()
    {
        base.AwakeRun();

        // instance must be assigned before ShopButtonClose runs, because that method reads
        // instance._ButtonDrawerList.
        instance = this;

        for (int i = 0; i < _ButtonDrawerList.Count; i++)
        {
            _ButtonDrawerList[i].Init(_ButtonDrawerList, OnClickMenu);
        }

        // Every name constant must exist as a key in _UIButtonDic for this wiring to work.
        _UIButtonDic[EQUIP_CHANGE].SetOnClick(OnClickEquipChange);
        _UIButtonDic[SKILL_SET].SetOnClick(OnClickSkillSet);
        _UIButtonDic[EQUIP_POWERUP].SetOnClick(OnClickEquipPowerUp);
        _UIButtonDic[EQUIP_EVOLUTION].SetOnClick(OnClickEquipEvolution);
        _UIButtonDic[SKILL_COMPOSITION].SetOnClick(OnClickSkillComposition);
        _UIButtonDic[DECOMPOSITION].SetOnClick(OnClickDecomposition);
        _UIButtonDic[MATERIAL_SELL].SetOnClick(OnClickMaterialSell);
        _UIButtonDic[NEWS].SetOnClick(OnNews);
        _UIButtonDic[PRESENTBOX].SetOnClick(OnClickPresentBox);
        _UIButtonDic[FRIEND].SetOnClick(OnClickFriend);
        _UIButtonDic[COMMUNITY].SetOnClick(OnClickCommunity);
        _UIButtonDic[HELP].SetOnClick(OnClickHelp);
        _UIButtonDic[GACHA].SetOnClick(OnClickGacha);
        _UIButtonDic[SHOP].SetOnClick(OnClickShop);
        // The shop handler stays registered, but the button is dimmed and disabled right after.
        ShopButtonClose();
        _UIButtonDic[USER_MIGRATION].SetOnClick(OnClickUserMigration);
        _UIButtonDic[PROFILE].SetOnClick(OnClickProfile);
        _UIButtonDic[NG_LIST].SetOnClick(OnClickNgList);
        _UIButtonDic[OPTION].SetOnClick(OnClickOption);
        // Contact, News and Shop skip ClickMenu, so they leave gClickMenu and the back-button
        // delegate unchanged.
        _UIButtonDic[CONTACT].SetOnClick(dialog_body_top_support.ShowSupport);
        _UIButtonDic[FAQ].SetOnClick(() =>
         {
             ClickMenu();
             WebView.instance.OpenPage("http://faq.publisher.example/soularms/?site=FAQ_SITE_ID");
         });
        _UIButtonDic[RECOMMENDED].SetOnClick(() =>
        {
            ClickMenu();
            WebView.instance.OpenPage("/invitation");
        });
        _UIButtonDic[COMBO_TREE].SetOnClick(() =>
        {
            ClickMenu();
            WebView.instance.OpenPage("/support/help#chapter/3");
        });
        // The switcher is set to "Android" unconditionally, and only the Android Twitter and wiki
        // buttons are wired.
        _SwitcherRootDic[SWITCHER_ANDROID_IOS_ROOT].Activate("Android");
        _UIButtonDic[TWITTER_ANDROID].SetOnClick(() => { OnClickTwitter(); });
        _UIButtonDic[WIKI_ANDROID].SetOnClick(() => { OnClickWiki(); });
        _UIButtonDic[SERIAL_CODE].SetOnClick(() => { OnClickSerialCode(); });

        InputManager.instance.SetTownMenuCloseAction(CloseFadeMenu);
    }

    /// <summary>
    /// The same half-alpha colour goes to the default, hover and disabled states, so the button
    /// looks faded in every state. Any drawer whose button object is named SHOP also has its
    /// _EnableFlag cleared.
    /// </summary>
    private void ShopButtonClose()
    {
        UIButton shop = _UIButtonDic[SHOP];
        Color r_color = shop.defaultColor;
        r_color.a = 0.5f;
        shop.defaultColor = shop.hover = shop.disabledColor = r_color;
        foreach (var _v in instance._ButtonDrawerList)
        {
            if (_v._UIButton.gameObject.name.Equals(SHOP))
            {
                _v._EnableFlag = false;
            }
        }
        shop.isEnabled = false;
    }

    protected override void OnDestroyRun()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    public void OnNews()
    {
        TownUIManager.instance.SetBlocker(GameCoreRoot.instance.gameObject, true);
        // This blocks input for 1 s while the news page opens.
        GameCoreRoot.instance.WaitThenCallbackRoutine(1f, () =>
        {
            TownUIManager.instance.SetBlocker(GameCoreRoot.instance.gameObject, false);
        });
        SoundManager.instance.PlaySE(1, 1);
        WebView.instance.OpenPage("/information");
    }
    
    private void OnClickSerialCode()
    {
        ClickMenu();
        WebView.instance.OpenPage("/serial");
    }

    private void OnClickWiki()
    {
        ClickMenu();
        SNSTools.OpenWikiUrl();
    }

    private void OnClickTwitter()
    {
        ClickMenu();
        SNSTools.OpenTwitterUrl();
    }

    /// <summary>
    /// Every drawer receives this callback from Init. It closes the chat panel if one exists and
    /// blocks input for 0.5 s.
    /// </summary>
    private void OnClickMenu()
    {
        ClickMenu();

        if (parts_chat_new_ui.instance)
            parts_chat_new_ui.instance.SetClose();

        TownUIManager.instance.SetBlocker(GameCoreRoot.instance.gameObject, true);
        GameCoreRoot.instance.WaitThenCallbackRoutine(0.5f, () =>
        {
            TownUIManager.instance.SetBlocker(GameCoreRoot.instance.gameObject.gameObject, false);
        });
    }

    private void OnClickProfile()
    {
        ClickMenu();

        ApiFriendIdentify _api = new ApiFriendIdentify();
        // The request sends the player's own user id. On success it shows the friend-list detail,
        // and on failure it does nothing.
        _api.SendRequest(UserDataManagerBase.t_user.id, () =>
        {
            DialogManager.OpenUserInfoDetail(UserDataManager.instance._TUserFriendList, false);
        }, () =>
        {
        });
    }

    public void OnClickNgList()
    {
        ClickMenu();
        TownUIManager.instance.GetBodyManager("UINglist").Open();
    }

    public void OnClickOption()
    {
        ClickMenu();
        TownUIManager.instance.GetBodyManager("UIOption").Open();
    }

    public void OnClickEquipChange()
    {
        ClickMenu();
        TownScene.instance.CallOnInitChangeDress(false);
        ApiGetTUserStatus _api = new ApiGetTUserStatus();
        _api.SendRequest(() =>
        {
            TownUIManager.instance.GetBodyManager("UINewEquipChange").Open();
        }, () =>
        {
            // Both dialog callbacks do the same thing: they load the title scene, play a sound and
            // close the dialog.
            DialogManager.OpenDialogOneButton(string.Empty, "通信に失敗しました。タイトルに戻ります。", "OK",
            () =>
            {
                SceneManager.LoadTitleScene();
                SoundManager.instance.PlaySE(1, 1);
                DialogManager.Close();
            },
            () =>
            {
                SceneManager.LoadTitleScene();
                SoundManager.instance.PlaySE(1, 1);
                DialogManager.Close();
            });
        });
    }

    public void OnClickSkillSet()
    {
        ClickMenu();
        TownUIManager.instance.GetBodyManager("UINewSkillSet").Open();
    }

    public void OnClickEquipPowerUp()
    {
        ClickMenu();
        TownUIManager.instance.GetBodyManager("UIEquipPowerUp").Open();
    }

    public void OnClickEquipEvolution()
    {
        ClickMenu();
        TownUIManager.instance.GetBodyManager("UIEquipEvolution").Open();
    }

    public void OnClickSkillComposition()
    {
        ClickMenu();
        TownUIManager.instance.GetBodyManager("UISkillComposition").Open();
    }

    public void OnClickDecomposition()
    {
        ClickMenu();
        TownUIManager.instance.GetBodyManager("UIDecomposition").Open();
    }

    public void OnClickMaterialSell()
    {
        ClickMenu();
        TownUIManager.instance.GetBodyManager("UINewMaterialSell").Open();
    }

    public void OnClickPresentBox()
    {
        ClickMenu();
        TownUIManager.instance.GetBodyManager("UIPresentBox").Open();
    }

    public void OnClickFriend()
    {
        ClickMenu();
        TownUIManager.instance.GetBodyManager("UIFriend").Open();
    }

    private void OnClickCommunity()
    {
        // The callback is stored before IsBoundWithLobiAccount is called below. When the result is
        // true it opens the official community, and when false it starts account binding. Both
        // happen only after the play-log request succeeds, and failures are ignored.
        LobiEventReceiver.Instance.IsBoundWithLobiAccountAction = (bool b) =>
        {
            ApiLobiPlaylog _api = new ApiLobiPlaylog();
            _api.SendRequest(() =>
            {
                if (b)
                {
                    CommunityBridge.OfficialCommunityHandler();
                }
                else
                {
                    LobiCoreBridge.BindToLobiAccount();
                }
            }, () =>
            {
            });
        };

        // When the player is signed in and not migrating, only the binding check runs. Otherwise
        // the sign-up chain runs.
        if (LobiCoreBridge.IsSignedIn() && !(CommunityBridge.IsMigration))
        {
            LobiCoreAPIBridge.IsBoundWithLobiAccount();
        }
        else
        {
            LobiSignUpWithBaseName();
        }
    }

    private void LobiAccountBoundAlready()
    {
        ApiLobiPlaylog _api = new ApiLobiPlaylog();
        _api.SendRequest(() =>
        {
            CommunityBridge.OfficialCommunityHandler();
        }, () =>
        {
        });
    }

    private void LobiSignUpWithBaseName()
    {
        ApiLobiPlaylog _api = new ApiLobiPlaylog();
        // The play-log request comes first, then the encrypted-id request. The encrypted external
        // id and IV are read only after the second request succeeds.
        _api.SendRequest(() =>
        {
            ApiLobiEncexid _apiEnc = new ApiLobiEncexid();
            _apiEnc.SendRequest(() =>
            {
                string encryptedExternalID = UserDataManager.encryptedExternalID;
                string iv = UserDataManager.IV;
                string userName = UserDataManagerBase.t_user.name;
                LobiCoreAPIBridge.SignupWithBaseName(this.name, "OnCompleteSignupWithBaseName", userName, encryptedExternalID, iv);
            }, () =>
            {

            });
        }, () =>
        {
        });
    }

    /// <summary>
    /// This name must match the string passed to SignupWithBaseName along with this object's name.
    /// Any message that contains "error" leaves IsMigration unchanged.
    /// </summary>
    private void OnCompleteSignupWithBaseName(string message)
    {
        if (!message.Contains("error"))
        {
            LobiCoreAPIBridge.IsBoundWithLobiAccount();
            CommunityBridge.IsMigration = false;
        }
    }

    public void OnClickGacha()
    {
        ClickMenu();
        TownUIManager.instance.GetBodyManager("UIGacha").Open();
    }

    public void OnClickShop()
    {
        SoundManager.instance.PlaySE(1, 1);
        ItemShop.instance.OpenShop();
    }

    public void OnClickHelp()
    {
        ClickMenu();
        WebView.instance.OpenPage("/support/help");
    }

    public void OnClickUserMigration()
    {
        ClickMenu();
        DialogManager.OpenTakeoverCore_Publisher();
    }

    public void OnInvitationCode()
    {
        ClickMenu();
        WebView.instance.OpenPage("/invitation");
    }

    /// <summary>
    /// After a menu click, the Android back button closes open drawers instead of doing its
    /// previous action.
    /// </summary>
    public void ClickMenu()
    {
        SoundManager.instance.PlaySE(1, 1);
        gClickMenu = true;
        GameCoreRoot.instance.WaitThenCallbackRoutine(0.5f, () =>
        {
            gClickMenu = false;
        });
        InputManager.instance.SetAndroidBackButtonDelegate(CloseFadeMenuUISound);
    }

    /// <summary>
    /// Unlike ClickMenu, this plays no sound and leaves the back-button delegate as it was.
    /// </summary>
    public void ClickMenuNoSound()
    {
        gClickMenu = true;
        GameCoreRoot.instance.WaitThenCallbackRoutine(0.5f, () =>
        {
            gClickMenu = false;
        });
    }

    /// <summary>
    /// With the defaults, x moves within ±0.6 and y within ±0.6 and then by −1.5, so the player
    /// ends 0.9 to 2.1 units below the NPC point.
    /// </summary>
    void Offset()
    {
        PlayerCharacter.LocalPlayer.transform.position += Vector3.right * Random.Range(-_V2PlayerRandomOffset.x / 2, _V2PlayerRandomOffset.x / 2) +
            Vector3.up * Random.Range(-_V2PlayerRandomOffset.y / 2, _V2PlayerRandomOffset.y / 2);
        PlayerCharacter.LocalPlayer.transform.position += Vector3.up * _OffsetY;
    }

    public void OnClickMapDojo()
    {
        // The position is set absolutely before Offset runs, so repeated clicks do not add up
        // their offsets.
        PlayerCharacter.LocalPlayer.transform.position = _TraNpcDojo.position;
        Offset();
    }

    public void OnClickMapAreaSelect()
    {
        PlayerCharacter.LocalPlayer.transform.position = _TraNpcAreaSelect.position;
        Offset();
    }

    void CloseFadeMenuUISound()
    {
        bool canClose = false;
        foreach (var _v in instance._ButtonDrawerList)
        {
            if (_v._DrawerFade != null && _v._DrawerFade.gameObject.activeSelf)
                canClose = true;
        }
        // With no drawer open, the method returns with no sound and keeps this back-button
        // delegate.
        if (!canClose) return;

        SoundManager.instance.PlaySE(1, 2);
        CloseFadeMenu();
        // Once the drawers close, the back button reverts to the title dialog.
        InputManager.instance.SetAndroidBackButtonDelegate(TownUIManager.instance.GoTitleDialog);
    }

    public void CloseFadeMenu()
    {
        // The 0.3 s blocker is raised even when no drawer is open.
        UiManager.instance.SetBlocker(true, false);
        GameCoreRoot.instance.WaitThenCallbackRoutine(0.3f, () =>
        {
            UiManager.instance.SetBlocker(false, false);
        });

        var is_active = false;
        for (int i = 0; i < _ButtonDrawerList.Count; i++)
        {
            if (_ButtonDrawerList[i]._DrawerFade != null && _ButtonDrawerList[i]._DrawerFade.gameObject.activeSelf)
            {
                _ButtonDrawerList[i]._DrawerFade.Close();
                is_active = true;
            }
        }

        // The virtual pad is re-enabled only if at least one drawer was actually closed.
        if (is_active)
            VirtualPad.instance.SetPadActive(true);
    }

    protected override void LateUpdateRun()
    {
        if (Input.touchCount != 0)
        {
            // Only the first touch is checked, and only on its release.
            if (Input.GetTouch(0).phase == TouchPhase.Ended && !gClickMenu && !TutorialManager.IsTutorial() && DialogManager.instance._DialogList.Count == 0)
            {
                CloseFadeMenuUISound();
            }
        }
    }

    /// <summary>
    /// These boxes preview in the editor the area that Offset can place the player in.
    /// </summary>
    private void OnDrawGizmos()
    {
        if (_TraNpcAreaSelect != null)
            Gizmos.DrawWireCube(_TraNpcAreaSelect.position + Vector3.up * _OffsetY, new Vector3(_V2PlayerRandomOffset.x, _V2PlayerRandomOffset.y));
        if (_TraNpcDojo != null)
            Gizmos.DrawWireCube(_TraNpcDojo.position + Vector3.up * _OffsetY, new Vector3(_V2PlayerRandomOffset.x, _V2PlayerRandomOffset.y));
    }
}
