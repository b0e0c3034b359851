/*
 * Drives the account-migration dialog in both directions. On the source device it requests a
 * migration code, registers an 8 to 32 character alphanumeric password and shows the code. On the
 * destination device it verifies a code and password, shows the source account's summary beside
 * the local account's, then requests the migration and restarts into the init scene. Each step is
 * a child page object tracked in _CurrentOpenedObj and hidden through ClosePrevPage before the
 * next page is shown. Requests are bracketed by the dialog blocker and the _touchable lock, and
 * OnOpenPublishPage or OnOpenDistPage must open the dialog first because they set the page that
 * the information page returns to.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using QuaviNex;

/// <summary>
/// The component is deactivated when the dialog closes, and OnEnable and OnDisable reset its page
/// state around each opening.
/// </summary>
public class UserMigrationController : LordaVik
{
  #region プロパティ

  #region SerializeField

  /// <summary>
  /// 引き継ぎInfo画面
  /// </summary>
  [SerializeField]
  private GameObject                _InfoPageObj;

  /// <summary>
  /// 引き継ぎ先入力画面①
  /// </summary>
  [SerializeField]
  private GameObject                _DistPage1Obj;

  /// <summary>
  /// 引き継ぎ先対象ユーザ確認画面②
  /// </summary>
  [SerializeField]
  private GameObject                _DistPage2Obj;

  /// <summary>
  /// 引き継ぎ先操作アカウント確認画面③
  /// </summary>
  [SerializeField]
  private GameObject                _DistPage3Obj;

  /// <summary>
  /// 引き継ぎ先引き継ぎ完了画面④
  /// </summary>
  [SerializeField]
  private GameObject                _DistPage4Obj;

  /// <summary>
  /// 引き継ぎ元開始画面①
  /// </summary>
  [SerializeField]
  private GameObject                _PubPage1Obj;

  /// <summary>
  /// 引き継ぎ元パスワード入力画面②
  /// </summary>
  [SerializeField]
  private GameObject                _PubPage2Obj;

  /// <summary>
  /// 引き継ぎ元コード表示画面③
  /// </summary>
  [SerializeField]
  private GameObject                _PubPage3Obj;

  /// <summary>
  /// 引き継ぎ元パスワードインプット
  /// </summary>
  [SerializeField]
  private UIInput _PubPassInput;

  /// <summary>
  /// 引き継ぎ先ＩＤインプット
  /// </summary>
  [SerializeField]
  private UIInput _DistIdInput;

  /// <summary>
  /// 引き継ぎ先パスワードインプット
  /// </summary>
  [SerializeField]
  private UIInput _DistPassInput;

  /// <summary>
  /// 引き継ぎ元ＩＤ表示ラベル
  /// </summary>
  [SerializeField]
  private UILabel                   _PubIdLabel;

  /// <summary>
  /// 引き継ぎ元完了ＩＤ表示ラベル
  /// </summary>
  [SerializeField]
  private UILabel                   _PubCompIdLabel;

  /// <summary>
  /// 引き継ぎ先確認画面ID
  /// </summary>
  [SerializeField]
  private UILabel                   _DistConfirmIdLabel;

  /// <summary>
  /// 引き継ぎ先確認画面ユーザ名
  /// </summary>
  [SerializeField]
  private UILabel                   _DistConfirmUserNameLabel;

  /// <summary>
  /// 引き継ぎ先確認画面LV
  /// </summary>
  [SerializeField]
  private UILabel                   _DistConfirmLvLabel;

  /// <summary>
  /// 引き継ぎ先確認画面ASTONE数
  /// </summary>
  [SerializeField]
  private UILabel                   _DistConfirmStoneLabel;


  /// <summary>
  /// 現在のユーザID
  /// </summary>
  [SerializeField]
  private UILabel                   _CurIdLabel;

  /// <summary>
  /// 現在のユーザ名
  /// </summary>
  [SerializeField]
  private UILabel                   _CurUserNameLabel;

  /// <summary>
  /// 現在のユーザLV
  /// </summary>
  [SerializeField]
  private UILabel                   _CurLvLabel;

  /// <summary>
  /// 現在のユーザASTONE数
  /// </summary>
  [SerializeField]
  private UILabel                   _CurStoneLabel;

  /// <summary>
  /// OK button on the destination page 2, shown when the device already has an account. OnDistSend
  /// binds its click to OnDistUserDelConfirm only on that path.
  /// </summary>
  [SerializeField]
  private UIButton                  _DistUserDelConfirmOkBtn;

  /// <summary>
  /// OK button on the destination page 3. OnDistSend binds its click to OnDistLastConfirm on both
  /// the existing-account path and the tutorial path.
  /// </summary>
  [SerializeField]
  private UIButton                  _DistLastConfirmOkBtn;
  
  #endregion

  /// <summary>
  /// 開けるページ管理リスト
  /// </summary>
  private List<GameObject>          _PagesList;

  /// <summary>
  /// ページ戻り用
  /// </summary>
  private GameObject                _TopPageObj;

  /// <summary>
  /// Matches only ASCII letters and digits. Because of the * quantifier it also matches an empty
  /// string, so the callers apply the length limits themselves.
  /// </summary>
  private System.Text.RegularExpressions.Regex _regex = new System.Text.RegularExpressions.Regex ("^[a-zA-Z0-9]*$");
  /// <summary>
  /// 現在開いているページ
  /// </summary>
  private GameObject                _CurrentOpenedObj;

  /// <summary>
  /// Assigned only by the success callback of verifyMigrationCode in OnDistSend. OnDistLastConfirm
  /// passes it unchanged to requestMigration.
  /// </summary>
  private QuaviNex.MigrationCodeVerifyResult _verifyResult;

  /// <summary>
  /// Re-entry lock for the buttons that start requests. A guarded handler returns at once while it
  /// is false and sets it false before sending. The request callbacks, or the buttons of the error
  /// dialog, set it true again.
  /// </summary>
  private bool                      _touchable;

  #endregion


  #region monobihaviour

  /// <summary>
  /// ページリストを作成し、入力変更時の処理を登録する
  /// </summary>
  void Awake()
  {
    // These are the pages that OnEnable hides. A new page object must be added here, or it can
    // stay visible from an earlier session.
    _PagesList = new List<GameObject>(){_InfoPageObj, _DistPage1Obj, _DistPage2Obj, _DistPage3Obj, _DistPage4Obj,
                                             _PubPage1Obj, _PubPage2Obj, _PubPage3Obj};
    // All three text inputs share OnChangeInput, which uses UIInput.current to tell which input
    // changed.
    _DistIdInput.onChange.Add(new EventDelegate(OnChangeInput));
    _DistPassInput.onChange.Add(new EventDelegate(OnChangeInput));
    _PubPassInput.onChange.Add(new EventDelegate(OnChangeInput));
  }

  /// <summary>
  /// OnEnable時には現在開いているページ以外を非表示にする
  /// </summary>
  void OnEnable()
  {
    // When OnOpenPublishPage or OnOpenDistPage activates the component, OnDisable has already set
    // _CurrentOpenedObj to null. This loop therefore hides all eight pages, and the caller then
    // activates the single start page.
    foreach(var page in _PagesList)
    {
      if(_CurrentOpenedObj != page)
      {
        page.SetActive(false);
      }
    }

    // Every opening starts with the buttons accepting input, whatever state the previous session
    // left the lock in.
    _touchable = true;
  }

  void OnDisable()
  {
    // Clearing both page references lets the next OnEnable hide every page. Wiping the labels and
    // inputs stops a reopened dialog from showing the previous code or password.
    _TopPageObj = null;
    _CurrentOpenedObj = null;
    _PubIdLabel.text = string.Empty;
    _PubPassInput.value = string.Empty;
    _PubCompIdLabel.text = string.Empty;
    _DistIdInput.value = string.Empty;
    _DistPassInput.value = string.Empty;
  }

  #endregion

  #region 引き継ぎ元

  /// <summary>
  /// 引き継ぎ元開始ページを開く
  /// </summary>
  public void OnOpenPublishPage()
  {
    // The component must be activated before the page. Activating it runs OnEnable, which hides
    // every page except _CurrentOpenedObj, and that field is still null here, so a page activated
    // first would be hidden again.
    gameObject.SetActive(true);
    _PubPage1Obj.SetActive(true);
    _CurrentOpenedObj = _PubPage1Obj;
    // OnInformationClose returns to _TopPageObj, so leaving the information page lands on the
    // start of whichever flow was opened.
    _TopPageObj = _PubPage1Obj;
  }


  /// <summary>
  /// Destination-side counterpart of OnOpenPublishPage. It has the same activation order, and the
  /// ID-entry page is both the current page and the top page.
  /// </summary>
  public void OnOpenDistPage()
  {
    gameObject.SetActive(true);
    _DistPage1Obj.SetActive(true);
    _CurrentOpenedObj = _DistPage1Obj;
    _TopPageObj = _DistPage1Obj;
  }



  /// <summary>
  /// 引き継ぎダイアログを閉じる
  /// </summary>
  public void DialogClose()
  {
    // Serves as the OK and close callback of the error dialogs. Unlike Close, it only notifies the
    // dialog manager and does not deactivate this component or change the current page.
    if(SceneManager._isTownScene)
      Panel_TownMenu.instance.ClickMenuNoSound();
    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
    DialogManager.Close();
  }

  /// <summary>
  /// 引継ぎダイアログを閉じる
  /// </summary>
  public void Close()
  {
    // Full exit from the dialog. Deactivating the component runs OnDisable, which clears the page
    // state and inputs, before the dialog manager is told to close.
    if(SceneManager._isTownScene)
      Panel_TownMenu.instance.ClickMenuNoSound();
    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
    gameObject.SetActive(false);
    // ダイアログマネージャ経由で開いた場合には通知する
    DialogManager.Close();
  }

  #endregion

  #region 引き継ぎ元

  /// <summary>
  /// 引き継ぎ元IDセット
  /// </summary>
  /// <param name="id"></param>
  public void SetPublishId(string id)
  {
    // The same code goes to both the password-page label and the completion-page label, so page 3
    // can show it without another request. The password field is cleared whenever a new code
    // arrives.
    _PubIdLabel.text = id;
    _PubPassInput.value = string.Empty;
    _PubCompIdLabel.text = id;
  }

  /// <summary>
  /// 引き継ぎ元開始画面の選択ボタンが押された場合
  /// </summary>
  public void OnGoToPublishInput()
  {
    // The sound plays even when the lock rejects the tap.
    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
    if (!_touchable)
    {
      return;
    }
    _touchable = false;
    // The blocker stops UI input while the request runs. Both callbacks below release it before
    // doing anything else.
    SingletonExecInEdit<DialogManager>.instance.SetBlockerActive(true, false);

    // On success the callback receives the code as a string and moves from the start page to the
    // password page.
    QuaviNex.Payment.requestMigrationCode(0,
                                             (code) =>
                                             {
                                               SingletonExecInEdit<DialogManager>.instance.SetBlockerActive(false, true);

                                               //正常に取得した場合はパスワードを入力させる画面を表示する
                                               SetPublishId(code);
                                               ClosePrevPage();
                                               _PubPage2Obj.SetActive(true);
                                               _CurrentOpenedObj = _PubPage2Obj;
                                               // Shows a hint in the password field's placeholder
                                               // when a password was registered earlier.
                                               // OnPublishSetting stores the MigrationPassword
                                               // preference after a successful registration, and
                                               // any non-empty value counts. The check uses the
                                               // page object's name and the first UIInput found
                                               // under that page.
                                               if(_CurrentOpenedObj.name.Contains("Publish_Page2"))
                                               {
                                                 string pas = PlayerPrefs.GetString("MigrationPassword", string.Empty);
                                                 if(pas != string.Empty)
                                                 {
                                                   _CurrentOpenedObj.GetComponentInChildren<UIInput>().defaultText = "設定済み(タッチで再設定可能)";
                                                 }
                                               }
                                               _touchable = true;
                                             },
                                             (code, error) =>
                                             {
                                               // On failure the page does not change. The error
                                               // dialog's buttons call DialogClose, and the lock is
                                               // released immediately rather than when the dialog
                                               // closes.
                                               SingletonExecInEdit<DialogManager>.instance.SetBlockerActive(false, true);
                                               DialogManager.OpenDialogOneButton("通信エラー",
                                                                                 "通信接続に失敗しました。接続状況を確認してください。",
                                                                                 "OK",
                                                                                 DialogClose,
                                                                                 DialogClose);
                                               _touchable = true;
                                             });
  }

  /// <summary>
  /// 引き継ぎ元(旧端末)のパスワード登録時
  /// </summary>
  public void OnPublishSetting()
  {
    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
    if (!_touchable)
    {
      return;
    }
    _touchable = false;
    // The raw input value is validated on the device before any request is sent.
    var _password = _PubPassInput.value;

    //_passwordが8文字未満or32文字超or英数字以外を含む
    if(_password.Length < 8 || _password.Length > 32 || !_regex.IsMatch(_password) )
    {
      Debug.LogError("_password length : " + _password.Length);
      SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
      DialogManager.OpenDialogOneButton(
        "入力エラー", 
        "８文字以上３２文字以内の英数字を入力してください。", 
        "OK",
        () => {
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
        _touchable = true;
        }, 
        () => {
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
        _touchable = true;
      }
      );
      return;
    }
    SingletonExecInEdit<DialogManager>.instance.SetBlockerActive(true, false);

    // Registers the password for the code requested earlier. On success it opens page 3, where
    // SetPublishId has already written the code.
    QuaviNex.Payment.registerMigrationPassword(_password,
                                                  () =>
                                                  {
                                                    SingletonExecInEdit<DialogManager>.instance.SetBlockerActive(false, true);

                                                    ClosePrevPage();
                                                    _PubPage3Obj.SetActive(true);
                                                    _CurrentOpenedObj = _PubPage3Obj;  
                                                    _touchable = true;
                                                    // The stored value is the constant "1", not the
                                                    // password. OnGoToPublishInput only tests whether it
                                                    // is non-empty.
                                                    PlayerPrefs.SetString("MigrationPassword", "1");
                                                  },
                                                  (code, error) =>
                                                  {
                                                    SingletonExecInEdit<DialogManager>.instance.SetBlockerActive(false, true);
                                                    DialogManager.OpenDialogOneButton("通信エラー",
                                                                                      "通信接続に失敗しました。接続状況を確認してください。",
                                                                                      "OK",
                                                                                      DialogClose,
                                                                                      DialogClose);
                                                    Debug.LogError("2code = " + code + " : error = " + error);
                                                    _touchable = true;
                                                  });

  }

  /// <summary>
  /// 引き継ぎキャンセルボタン
  /// </summary>
  public void OnPublishCancel()
  {
    
    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
    // ClosePrevPage hides the current page but leaves _CurrentOpenedObj pointing at it. The
    // comparison below therefore still sees the page the user cancelled from.
    ClosePrevPage();
    // Cancelling on the start page closes the whole dialog. Cancelling on the password page or the
    // code page returns to the start page and clears the typed password, but keeps the code
    // labels.
    if(_CurrentOpenedObj == _PubPage1Obj)
    {
      Close();
    }
    else
    {
      _PubPage1Obj.SetActive(true);
      _CurrentOpenedObj = _PubPage1Obj;

      _PubPassInput.value = string.Empty;

    }
    
  }

  /// <summary>
  /// 引き継ぎ元コード表示画面にて押された場合
  /// </summary>
  public void OnPublishCompOk()
  {
    if(SceneManager._isTownScene)
      Panel_TownMenu.instance.ClickMenuNoSound();
    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
    _PubPassInput.value = string.Empty;
    gameObject.SetActive(false);
    // Closes the dialog by the name "dialog_TakeoverCode" rather than with the argument-less
    // Close. The password is cleared here and again by OnDisable, which the deactivation just
    // above triggers.
    DialogManager.Close("dialog_TakeoverCode", false);
  }

  #endregion

  #region 引き継ぎ先


  /// <summary>
  /// 引き継ぎ先相手情報のセット
  /// </summary>
  public void SetDistinationUserInfo(string id, string username, string lv ,string stone)
  { 
    // Fills the source-account summary on the confirmation pages. The caller passes every value
    // already formatted as a string.
    _DistConfirmIdLabel.text = id;
    _DistConfirmUserNameLabel.text = username;
    _DistConfirmLvLabel.text = lv;
    _DistConfirmStoneLabel.text = stone;
  }

  /// <summary>
  /// 現在のユーザ情報のセット
  /// </summary>
  public void SetCurrrentUserInfo(string id, string username, string lv ,string stone)
  { 
    // Fills the local-account summary. OnDistSend passes placeholder values here when the device
    // has no account yet.
    _CurIdLabel.text = id;
    _CurUserNameLabel.text = username;
    _CurLvLabel.text = lv;
    _CurStoneLabel.text = stone;
  }
  
  /// <summary>
  /// 引き継ぎコードとパスワードを検証し、引き継ぎ対象ユーザを取得する
  /// </summary>
  public void OnDistSend()
  {
    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
    if (!_touchable)
    {
      return;
    }
    _touchable = false;
    // The ID field holds the code shown on the source device and is sent as typed; only the
    // password is checked here.
    var _id = _DistIdInput.value;
    var _password = _DistPassInput.value;

    //_passwordが32文字超or英数字以外を含む
    if(_password.Length > 32 || !_regex.IsMatch(_password))
    {
      Debug.LogError("_password length : " + _password.Length);
      SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
      DialogManager.OpenDialogOneButton(
        "入力エラー", 
        "８文字以上３２文字以内の英数字を入力してください。", 
        "OK",
        () => {
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
        _touchable = true;
        }, 
        () => {
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
        _touchable = true;
      }
      );
      return;
    }
    SingletonExecInEdit<DialogManager>.instance.SetBlockerActive(true, false);
    
    // Verifies the code and password with the server. On success it loads the source account, then
    // reloads the local account to choose between page 2 (an account exists) and page 3 (no
    // account yet).
    QuaviNex.Payment.verifyMigrationCode(_id,
                                            _password,
                                            (verifyResult) =>
                                            {
                                               SingletonExecInEdit<DialogManager>.instance.SetBlockerActive(false, true);
                                              // Sets the migration flag in CommunityBridge and
                                              // keeps verifyResult for OnDistLastConfirm.
                                              CommunityBridge.IsMigration = true;
                                              _verifyResult = verifyResult;
                                              
                                              //自分のuuidとユーザーデータをとっておく
                                              string uuid_own = SingletonExecInEditNoLateUpdate<UuIdManager>.instance.uuid;
                                              
                                              TUser tuser_own = UserDataManagerBase.t_user;
                                              //引き継ぎ元のユーザーデータを取得
                                              var api_context = new ApiUserMigration();
                                              // sourceXUID is converted with ToInt to select the
                                              // source account. The loaded data is then read from
                                              // UserDataManager.instance._OriginUserData.
                                              api_context.SendRequest(verifyResult.sourceXUID.ToInt(),
                                                                      () =>
                                                                      {
                                                                        var origin_user = UserDataManager.instance._OriginUserData.origin_user;
                                                                        // IDs are zero-padded to ten digits, and the stone
                                                                        // count is dia plus dia_charge. Example: user_id
                                                                        // 12345 with dia 100 and dia_charge 50 shows
                                                                        // "0000012345" and "150".
                                                                        SetDistinationUserInfo(origin_user.user_id.ToString("D10"), 
                                                                                               origin_user.name, 
                                                                                               origin_user.lv.ToString(), 
                                                                                               (origin_user.dia + origin_user.dia_charge).ToString());

                                                                        // Puts back the local t_user reference captured
                                                                        // earlier, then requests only the t_user table from
                                                                        // the server so the local summary is current.
                                                                        UserDataManagerBase.t_user = tuser_own; //とっておいた自分のデータを呼び出す
                                                                        var request = new ApiUserData();
                                                                        request.SendRequest(new string[] { "t_user" },
                                                                                            () =>
                                                                                            {
                                                                                              var local_user = UserDataManagerBase.t_user;
                                                                                              // A null t_user, or an id of 0 or less, means the
                                                                                              // device has no account yet.
                                                                                              bool hasAccount = local_user != null && local_user.id > 0;
                                                                                              if(hasAccount)
                                                                                              {
                                                                                                // On the existing-account path the steps run page 2,
                                                                                                // then OnDistUserDelConfirm, then page 3, then
                                                                                                // OnDistLastConfirm. Input is re-enabled only once
                                                                                                // the page has switched.
                                                                                                UIButtonExtension.SetOnClick(_DistUserDelConfirmOkBtn, OnDistUserDelConfirm);
                                                                                                UIButtonExtension.SetOnClick(_DistLastConfirmOkBtn, OnDistLastConfirm);
                                                                                                ClosePrevPage();
                                                                                                _DistPage2Obj.SetActive(true);
                                                                                                _CurrentOpenedObj = _DistPage2Obj;  
                                                                                                _touchable = true;
                                                                                                SetCurrrentUserInfo(local_user.id.ToString("D10"), 
                                                                                                                    local_user.name, 
                                                                                                                    local_user.level.ToString(), 
                                                                                                                    (local_user.dia + local_user.dia_charge).ToString());
                                                                                              }
                                                                                              else
                                                                                              {
                                                                                                // With no account, page 2 is skipped and only the
                                                                                                // final button needs a handler. The local summary
                                                                                                // shows an in-tutorial placeholder name with level 1
                                                                                                // and 0 stones.
                                                                                                UIButtonExtension.SetOnClick(_DistLastConfirmOkBtn, OnDistLastConfirm);
                                                                                                ClosePrevPage();
                                                                                                _DistPage3Obj.SetActive(true);
                                                                                                _CurrentOpenedObj = _DistPage3Obj;  
                                                                                                _touchable = true;
                                                                                                SetCurrrentUserInfo(string.Empty, 
                                                                                                                    "(チュートリアル中)", 
                                                                                                                    1.ToString(), 
                                                                                                                    0.ToString());
                                                                                              }
                                                                                            });
                                                                      },
                                                                      () => 
                                                                      {
                                                                        // If the source account cannot be loaded, the input
                                                                        // page stays open. The blocker was already released
                                                                        // at the top of the verify callback, and the uuid
                                                                        // saved earlier is written back.
                                                                        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
                                                                        DialogManager.OpenDialogOneButton("通信エラー",
                                                                                                      "通信接続に失敗しました。接続状況を確認してください。",
                                                                                                      "OK",
                                                                                                      () => { SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1); },
                                                                                                      () => { SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1); }
                                                                                                     );
                                                                        Debug.LogError("ApiUserMigration error when request source user data.");
                                                                        _touchable = true;
                                                                        SingletonExecInEditNoLateUpdate<UuIdManager>.instance.uuid = uuid_own;
                                                                      }
                                                                      );
                                            },
                                            (code, error) =>                                            {
                                              SingletonExecInEdit<DialogManager>.instance.SetBlockerActive(false, true);
                                              // Authentication-type codes show an
                                              // authentication-failed dialog, 7005 shows the daily
                                              // migration-limit dialog, and any other code shows
                                              // the generic communication error. Every branch
                                              // closes through DialogClose.
                                              if(code == 7004 || //INVALID_AUTHORIZATION_CODE
                                                    code == 7002 || //INVALID_PASSWORD
                                                    code == 1 || // ERROR_UNKNOWN
                                                    code == 2) // ERROR_DECODE
                                              {
                                                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
                                                DialogManager.OpenDialogOneButton("認証失敗",
                                                                                  "引き継ぎコードかパスワードが正しくありません。",
                                                                                  "OK",
                                                                                  DialogClose,
                                                                                  DialogClose);
                                              }
                                              else if(code == 7005) // TOO_MANY_ACCESS
                                              {
                                                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
                                                DialogManager.OpenDialogOneButton("引き継ぎ上限に達しました",
                                                "１日の引き継ぎ回数の上限に達しました。\n引き継ぎをしたい場合、日を改めてお試し下さい。",
                                                                                  "OK",
                                                                                  DialogClose,
                                                                                  DialogClose);
                                              }
                                              else // ERROR_INTERNAL or ERROR_NETWORK_PROHIBITED or other(unknown)
                                              {
                                                SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4);
                                                DialogManager.OpenDialogOneButton("通信エラー",
                                                                                  "通信接続に失敗しました。接続状況を確認してください。",
                                                                                  "OK",
                                                                                  DialogClose,
                                                                                  DialogClose);
                                              }
                                              Debug.LogError("3code = " + code + " : error = " + error);

                                              // The lock is released right after the dialog opens,
                                              // whichever branch ran.
                                              _touchable = true;
                                             });
  }


  

  /// <summary>
  /// 引き継ぎキャンセルボタン
  /// </summary>
  public void OnDistCancel()
  {
    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2);
    // From page 3 with an existing local account (t_user.id > 0), Back returns to page 2. Every
    // other case, including page 2 and page 3 on the tutorial path, returns to the ID-entry page
    // 1.
    ClosePrevPage();
    if(_CurrentOpenedObj == _DistPage3Obj && UserDataManagerBase.t_user.id > 0)
    {
      _DistPage2Obj.SetActive(true);
      _CurrentOpenedObj = _DistPage2Obj;
    }
    else
    {
      _DistPage1Obj.SetActive(true);
      _CurrentOpenedObj = _DistPage1Obj;
    }
  }
  
  /// <summary>
  /// 引き継ぎ確認画面にて確認を押した場合
  /// </summary>
  public void OnDistUserDelConfirm()
  {
    // There is no _touchable check here because this handler only swaps pages and sends no
    // request.
    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
    ClosePrevPage();
    _DistPage3Obj.SetActive(true);
    _CurrentOpenedObj = _DistPage3Obj;
  }

  /// <summary>
  /// 引き継ぎ前確認画面にて確認を押した場合
  /// </summary>
  public void OnDistLastConfirm()
  {
    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
    if (!_touchable)
    {
      return;
    }
    _touchable = false;

    SingletonExecInEdit<DialogManager>.instance.SetBlockerActive(true, false);
    // Sends the migration request with the result stored by OnDistSend. This is the only place in
    // the class that calls requestMigration.
    QuaviNex.Payment.requestMigration(_verifyResult,
                                         () =>
                                         {
                                           SingletonExecInEdit<DialogManager>.instance.SetBlockerActive(false, true);
                                           
                                           _touchable = true;
                                           // The migrated_user flag is written to disk before the
                                           // other dialogs are closed and the restart prompt
                                           // opens.
                                           PlayerPrefs.SetInt("migrated_user", 1);
                                           PlayerPrefs.Save();
                                  
                                           DialogManager.CloseAll();
                                           DialogManager.OpenDialogOneButton("引き継ぎ完了",
                                                                             "引き継ぎ処理が完了したため再起動します。",
                                                                             "OK", () =>
                                                                             {
                                                                             // Before reloading, the in-memory t_user id is set
                                                                             // to 0 and tutorial to 999, then LoadInitScene
                                                                             // restarts from the init scene. The second callback
                                                                             // passed to the dialog is null.
                                                                             UserDataManagerBase.t_user.id = 0;
                                                                             UserDataManagerBase.t_user.tutorial = 999;
                                                                             SceneManager.LoadInitScene();
                                                                             },
                                                                             null);
                                         },
                                         (code, error) =>
                                         {
                                           // On failure the confirmation page stays open and input
                                           // is re-enabled, so the user can try again.
                                           SingletonExecInEdit<DialogManager>.instance.SetBlockerActive(false, true);
                                           Debug.LogError("4code = " + code + " : error = " + error);
                                           DialogManager.OpenDialogOneButton("通信エラー",
                                                                             "通信接続に失敗しました。接続状況を確認してください。",
                                                                             "OK",
                                                                             DialogClose,
                                                                             DialogClose);
                                           _touchable = true;
                                         });
    
  }

  /// <summary>
  /// 引き継ぎ先完了確認画面にて押された場合
  /// </summary>
  public void OnDistCompOk()
  {
    // Plays the sound and sets _touchable false. Nothing in this class sets it back until the next
    // OnEnable.
    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
    if (!_touchable)
    {
      return;
    }
    _touchable = false;
  }
  #endregion

  #region system

  /// <summary>
  /// 引き継ぎご案内を開く
  /// </summary>
  public void OnInformationOpen()
  {
    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
    // The information page replaces whichever page is current. OnInformationClose does not
    // remember that page and returns to _TopPageObj instead.
    ClosePrevPage();
    _InfoPageObj.SetActive(true);
    _CurrentOpenedObj = _InfoPageObj;
  }

  /// <summary>
  /// 引き継ぎご案内を閉じる
  /// </summary>
  public void OnInformationClose()
  {
    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
    ClosePrevPage();
    // _TopPageObj is set only by OnOpenPublishPage and OnOpenDistPage and is cleared in OnDisable,
    // so this depends on one of those two having opened the dialog.
    _TopPageObj.SetActive(true);
    _CurrentOpenedObj = _TopPageObj;
  }

  /// <summary>
  /// 前に開いたページを閉じる
  /// </summary>
  private void ClosePrevPage()
  {
    // Hides the current page but does not clear _CurrentOpenedObj. Each caller assigns the new
    // page right afterwards, and the cancel handlers read the old value in between.
    if(_CurrentOpenedObj != null)
      _CurrentOpenedObj.SetActive(false);
  }

  /// <summary>
  /// UIInputの入力が変わったとき、全角文字が消えない対策
  /// </summary>
  public void OnChangeInput()
  {
    // UIInput.current is the input whose change fired the event. Awake registers this handler on
    // all three inputs, and the second argument is passed as null.
    Util.OnUIInputChange(UIInput.current, null);
  }
  #endregion

}
