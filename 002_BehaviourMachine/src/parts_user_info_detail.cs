/*
 * Shows a player's profile: icon, comment, level, score, quest status and four equipment cards.
 * For other players it also shows favorite, NG and chat controls, and online state that follows
 * chat online and offline events. SetUserInfo is the entry point. It calls Init to wire the cards
 * and stores the user in the static _userInfo. The event handlers, SwtchNg, OnClickFace and the
 * static comment methods all read _userInfo without null checks, so SetUserInfo must run first.
 * The static fields are shared by all instances, so the last profile shown sets them. Comment
 * edits are checked by CheckComments and sent through ApiFriendComment. Favorite toggles go
 * through ApiFriendStatus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class parts_user_info_detail : UIParts2
{
  /// <summary>
  /// Set only when the player's own profile is shown, and read later by the static CheckComments.
  /// </summary>
  private static UILabel _lblComments;
  public static PublicUserData _userInfo;
  private parts_equip_small_description _parts_equip_small_description;
  private parts_equip_icon card1;
  private parts_equip_icon card2;
  private parts_equip_icon card3;
  private parts_equip_icon card4;
  /// <summary>
  /// Last own comment known to be saved. CheckComments sends a new one only when the label text
  /// differs from this.
  /// </summary>
  private static string _MyComment = string.Empty;
  /// <summary>
  /// The user icon part, kept static so the server callback in OnClickFace can update its friend
  /// status.
  /// </summary>
  private static parts_user_icon pui;

  protected override void OnEnableRun()
  {
    base.OnEnableRun();
    // Subscribed while enabled and removed in OnDisableRun. Removing with a new delegate works
    // because delegates on the same target and method compare equal.
    PhotonChatApi.WelvevikPhotonChatApi.OnUserOnline += new Action<int, string>(this.OnUserOnline);
    PhotonChatApi.WelvevikPhotonChatApi.OnUserOffline += new Action<int, string>(this.OnUserOffline);
  }

  protected override void OnDisableRun()
  {
    base.OnDisableRun();
    PhotonChatApi.WelvevikPhotonChatApi.OnUserOnline -= new Action<int, string>(this.OnUserOnline);
    PhotonChatApi.WelvevikPhotonChatApi.OnUserOffline -= new Action<int, string>(this.OnUserOffline);
  }

  /// <summary>
  /// Closes the dialog and, if present, the town UI. It then adds a chat channel for the shown
  /// user, resets and opens the chat UI, and after a wait of 1 in the core root's routine checks
  /// that user's active state.
  /// </summary>
  private void SerNewChatUser()
  {
    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
    DialogManager.Close();
    if ((UnityEngine.Object) SingletonMonoBehaviour<TownUIManager>.instance != (UnityEngine.Object) null)
      SingletonMonoBehaviour<TownUIManager>.instance.Close(false);
    parts_chat_new_ui.instance.instantFriends.Add(new ChatChannel(parts_user_info_detail._userInfo.id, parts_user_info_detail._userInfo.name, false));
    parts_chat_new_ui.instance.ResetBtn();
    parts_chat_new_ui.instance.SetOpen();
    SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(1, (Action) (() => parts_chat_new_ui.instance.activeUserCheck(parts_user_info_detail._userInfo.id)));
  }

  /// <summary>
  /// Events for any user other than the shown one are ignored.
  /// </summary>
  public void OnUserOnline(int userid, string user_name)
  {
    if (userid != parts_user_info_detail._userInfo.id)
      return;
    this._SwitcherRootDic["swt_Chat"].gameObject.SetActive(true);
    this._SwitcherRootDic["swt_Chat"].Activate("btn_On_chat");
    this._SwitcherRootDic["swt_Online"].Activate("Online");
    // The indicator label and sprite are shown when the online entry's value under key 254 is
    // non-empty. The entry must hold that key.
    if (PhotonChatApi.WelvevikPhotonChatApi.OnlineUsers.ContainsKey(userid))
    {
      Dictionary<byte, string> onlineUser = (Dictionary<byte, string>) PhotonChatApi.WelvevikPhotonChatApi.OnlineUsers[userid];
      if (onlineUser[254] != string.Empty)
      {
        this._UILabelDic["lbl_rock"].gameObject.SetActive(true);
        this._UISpriteDic["spr_RockIcon"].gameObject.SetActive(true);
      }
      else
      {
        this._UILabelDic["lbl_rock"].gameObject.SetActive(false);
        this._UISpriteDic["spr_RockIcon"].gameObject.SetActive(false);
      }
    }
    // The chat button is bound only when the user comes online, and the offline handler leaves it
    // alone.
    this._UIButtonDic["btn_On_chat"].SetOnClick(new Action(this.SerNewChatUser), false, false);
    // The chat switcher is enabled above and then hidden again on the player's own profile, so
    // that profile never shows chat.
    if (UserDataManager.instance._UserDataCur.t_user.id != parts_user_info_detail._userInfo.id)
      return;
    this._SwitcherRootDic["swt_Chat"].gameObject.SetActive(false);
  }

  public void OnUserOffline(int userid, string user_name)
  {
    if (userid != parts_user_info_detail._userInfo.id)
      return;
    this._SwitcherRootDic["swt_Chat"].gameObject.SetActive(true);
    this._SwitcherRootDic["swt_Chat"].Activate("btn_Off_chat");
    this._SwitcherRootDic["swt_Online"].Activate("Offline");
    // Offline hides only the sprite and leaves lbl_rock as it is.
    this._UISpriteDic["spr_RockIcon"].gameObject.SetActive(false);
    if (UserDataManager.instance._UserDataCur.t_user.id != parts_user_info_detail._userInfo.id)
      return;
    this._SwitcherRootDic["swt_Chat"].gameObject.SetActive(false);
  }

  private void Init(PublicUserData userInfo)
  {
    // Each card is looked up once, and its equip position is set on that first lookup.
    if (!(bool) ((UnityEngine.Object) this.card1))
    {
      this.card1 = this.GetParts<parts_equip_icon>("parts_equip_icon_1");
      this.card1._EquipPosition = EquipPosition.main;
    }
    if (!(bool) ((UnityEngine.Object) this.card2))
    {
      this.card2 = this.GetParts<parts_equip_icon>("parts_equip_icon_2");
      this.card2._EquipPosition = EquipPosition.sub;
    }
    if (!(bool) ((UnityEngine.Object) this.card3))
    {
      this.card3 = this.GetParts<parts_equip_icon>("parts_equip_icon_3");
      this.card3._EquipPosition = EquipPosition.head;
    }
    if (!(bool) ((UnityEngine.Object) this.card4))
    {
      this.card4 = this.GetParts<parts_equip_icon>("parts_equip_icon_4");
      this.card4._EquipPosition = EquipPosition.body;
    }
    if (!(bool) ((UnityEngine.Object) this._parts_equip_small_description))
      this._parts_equip_small_description = this.GetParts<parts_equip_small_description>("parts_equip_small_description");
    this._parts_equip_small_description.gameObject.SetActive(false);
    // Tapping a card toggles the shared small description.
    this.card1.SetOnClick((Action) (() => this.card1.TogglePopUp(this._parts_equip_small_description, true, false)));
    this.card2.SetOnClick((Action) (() => this.card2.TogglePopUp(this._parts_equip_small_description, true, false)));
    this.card3.SetOnClick((Action) (() => this.card3.TogglePopUp(this._parts_equip_small_description, true, false)));
    this.card4.SetOnClick((Action) (() => this.card4.TogglePopUp(this._parts_equip_small_description, true, false)));
    // Main and sub detail dialogs always pass false for the gender switch.
    this.card1.SetOnLongClick((Action) (() => DialogManager.OpenEquipDetail(userInfo.mainEquip, false, (Action) null)));
    this.card2.SetOnLongClick((Action) (() => DialogManager.OpenEquipDetail(userInfo.subEquip, false, (Action) null)));
    // A gender of 1 is taken as male. Head and body details switch gender when that differs from
    // the local player's. Example: local isMan true and shown gender 2 give isShownUserMan false,
    // so changeGender is true.
    bool isShownUserMan = userInfo.gender == 1;
    bool changeGender = UserDataManager.isMan != isShownUserMan;
    this.card3.SetOnLongClick((Action) (() => DialogManager.OpenEquipDetail(userInfo.headEquip, changeGender, (Action) null)));
    this.card4.SetOnLongClick((Action) (() => DialogManager.OpenEquipDetail(userInfo.bodyEquip, changeGender, (Action) null)));
  }

  public void SetUserInfo(PublicUserData userInfo)
  {
    // Init runs first so the card fields exist before the SetTUserEquip and SetMEquip calls below.
    this.Init(userInfo);
    parts_user_info_detail._MyComment = string.Empty;
    parts_user_info_detail._userInfo = userInfo;
    // The indicators are reset here, so a user with no online entry keeps them hidden.
    this._UILabelDic["lbl_rock"].gameObject.SetActive(false);
    this._UISpriteDic["spr_RockIcon"].gameObject.SetActive(false);
    parts_user_info_detail.pui = this.GetParts<parts_user_icon>("parts_user_icon");
    parts_user_info_detail.pui.SetUserIcon(userInfo.gender, userInfo.hair, userInfo.face, userInfo.headEquip.equip_id, userInfo.bodyEquip.equip_id);
    PhotonChatApi.WelvevikPhotonChatApi instance = PhotonChatApi.WelvevikPhotonChatApi.GetInstance();
    // The id is registered with the chat wrapper as a string. The online and offline handlers
    // filter events by this same id.
    instance.addFriend(userInfo.id.ToString());
    // Status 0 shows btn_On_favorite and any other status shows btn_Off_favorite. OnClickFace
    // toggles between 0 and 1, and status -1 hides the favorite switcher below.
    if (parts_user_info_detail._userInfo.status == 0)
      this._SwitcherRootDic["swt_Favorite"].Activate("btn_On_favorite");
    else
      this._SwitcherRootDic["swt_Favorite"].Activate("btn_Off_favorite");
    if (UserDataManager.instance._UserDataCur.t_user.id != userInfo.id)
    {
      this._SwitcherRootDic["swt_NG"].gameObject.SetActive(true);
      this._SwitcherRootDic["swt_Chat"].gameObject.SetActive(true);
      if (parts_user_info_detail._userInfo.status == -1)
        this._SwitcherRootDic["swt_Favorite"].gameObject.SetActive(false);
      else
        this._SwitcherRootDic["swt_Favorite"].gameObject.SetActive(true);
      // Both NG buttons call SwtchNg, which decides between add and remove from the list state.
      // Both favorite buttons likewise call OnClickFace.
      this._UIButtonDic["btn_NG_SignUp"].SetOnClick(new Action(this.SwtchNg), false, false);
      this._UIButtonDic["btn_NG_SignOut"].SetOnClick(new Action(this.SwtchNg), false, false);
      this._UIButtonDic["btn_On_favorite"].SetOnClick(new Action(this.OnClickFace), false, false);
      this._UIButtonDic["btn_Off_favorite"].SetOnClick(new Action(this.OnClickFace), false, false);
      // A userid of 0 from NgUser.GetUser is treated as the user not being on the NG list.
      if (NgUser.GetUser(userInfo.id).userid == 0)
        this._SwitcherRootDic["swt_NG"].Activate("btn_NG_SignUp");
      else
        this._SwitcherRootDic["swt_NG"].Activate("btn_NG_SignOut");
      if (PhotonChatApi.WelvevikPhotonChatApi.OnlineUsers.ContainsKey(userInfo.id))
      {
        Dictionary<byte, string> onlineUser = (Dictionary<byte, string>) PhotonChatApi.WelvevikPhotonChatApi.OnlineUsers[userInfo.id];
        if (onlineUser[254] != string.Empty)
        {
          this._UILabelDic["lbl_rock"].gameObject.SetActive(true);
          this._UISpriteDic["spr_RockIcon"].gameObject.SetActive(true);
        }
        else
        {
          this._UILabelDic["lbl_rock"].gameObject.SetActive(false);
          this._UISpriteDic["spr_RockIcon"].gameObject.SetActive(false);
        }
      }
      parts_user_info_detail.pui.SetFriendStatus((FriendStatus) userInfo.status);
      // Chat is enabled only if the user is in the online table now. Later changes arrive through
      // OnUserOnline and OnUserOffline.
      if (PhotonChatApi.WelvevikPhotonChatApi.OnlineUsers.ContainsKey(userInfo.id))
      {
        this._SwitcherRootDic["swt_Chat"].Activate("btn_On_chat");
        this._UIButtonDic["btn_On_chat"].SetOnClick(new Action(this.SerNewChatUser), false, false);
        this._SwitcherRootDic["swt_Online"].Activate("Online");
      }
      else
      {
        this._SwitcherRootDic["swt_Chat"].Activate("btn_Off_chat");
        this._SwitcherRootDic["swt_Online"].Activate("Offline");
      }
    }
    else
    {
      this._SwitcherRootDic["swt_Chat"].gameObject.SetActive(false);
      this._SwitcherRootDic["swt_Favorite"].gameObject.SetActive(false);
      this._SwitcherRootDic["swt_NG"].gameObject.SetActive(false);
      if (UserDataManager._ExclusivePassword != string.Empty)
      {
        this._UILabelDic["lbl_rock"].gameObject.SetActive(true);
        this._UISpriteDic["spr_RockIcon"].gameObject.SetActive(true);
      }
      else
      {
        this._UILabelDic["lbl_rock"].gameObject.SetActive(false);
        this._UISpriteDic["spr_RockIcon"].gameObject.SetActive(false);
      }
    }
    // Tapping the icon also calls OnClickFace, which returns at once on the player's own profile.
    parts_user_info_detail.pui.SetOnClick(new Action(this.OnClickFace));
    bool isShownUserMan = userInfo.gender == 1;
    bool changeGender = UserDataManager.isMan != isShownUserMan;
    if (UserDataManager.instance._UserDataCur.t_user.id == userInfo.id)
    {
      this._SwitcherRootDic["swt_Comment"].Activate("Player_comment");
      this._UILabelDic["lbl_comment_player"].color = Color.white;
      this._UILabelDic["lbl_comment_player"].text = userInfo.comment;
      // The label is kept so CheckComments can read what the player typed.
      parts_user_info_detail._lblComments = this._UILabelDic["lbl_comment_player"];
      parts_user_info_detail._MyComment = userInfo.comment;
      // A null comment is stored as empty so that CheckComments, which compares against an empty
      // string after its default fill, has a non-null value to match.
      if (userInfo.comment == null)
        parts_user_info_detail._MyComment = string.Empty;
    }
    else
    {
      this._SwitcherRootDic["swt_Comment"].Activate("Other_comment");
      this._UILabelDic["lbl_comment_other"].text = userInfo.comment;
    }
    this._UILabelDic["lbl_user_ID"].text = userInfo.id.ToString();
    this._UILabelDic["lbl_user_name"].text = userInfo.name;
    this._UILabelDic["lbl_lv_val"].text = userInfo.lv.ToString();
    // Cleared first so a user without parameter data shows a blank score instead of the previous
    // user's.
    this._UILabelDic["lbl_total_score_val"].text = string.Empty;
    if (userInfo.parameter != null)
      this._UILabelDic["lbl_total_score_val"].text = userInfo.parameter.overall.ToString();
    // A quest_id above 0 selects the first status text and 0 or less selects the second.
    if (userInfo.quest_id > 0)
      this._UILabelDic["lbl_quest_status"].text = "受託";
    else
      this._UILabelDic["lbl_quest_status"].text = "未受託";
    // The player's own cards use the full equipment held in UserDataManager. Other players' cards
    // are built from master data looked up by id with the gender switch. An id of 0 or less hides
    // that card.
    if (UserDataManager.instance._UserDataCur.t_user.id == userInfo.id)
    {
      if (userInfo.main_equip_id > 0)
        this.card1.SetTUserEquip(UserDataManager.equipMain, false);
      else
        this.card1.gameObject.SetActive(false);
      if (userInfo.sub_equip_id > 0)
        this.card2.SetTUserEquip(UserDataManager.equipSub, false);
      else
        this.card2.gameObject.SetActive(false);
      if (userInfo.head_equip_id > 0)
        this.card3.SetTUserEquip(UserDataManager.equipHead, false);
      else
        this.card3.gameObject.SetActive(false);
      if (userInfo.body_equip_id > 0)
        this.card4.SetTUserEquip(UserDataManager.equipBody, false);
      else
        this.card4.gameObject.SetActive(false);
    }
    else
    {
      if (userInfo.main_equip_id > 0)
      {
        MEquip mEquip = DatabaseHelper.GetMEquipById(userInfo.main_equip_id.ToString());
        this.card1.SetMEquip(mEquip, changeGender);
      }
      else
        this.card1.gameObject.SetActive(false);
      if (userInfo.sub_equip_id > 0)
      {
        MEquip mEquip = DatabaseHelper.GetMEquipById(userInfo.sub_equip_id.ToString());
        this.card2.SetMEquip(mEquip, changeGender);
      }
      else
        this.card2.gameObject.SetActive(false);
      if (userInfo.head_equip_id > 0)
      {
        MEquip mEquip = DatabaseHelper.GetMEquipById(userInfo.head_equip_id.ToString());
        this.card3.SetMEquip(mEquip, changeGender);
      }
      else
        this.card3.gameObject.SetActive(false);
      if (userInfo.body_equip_id > 0)
      {
        MEquip mEquip = DatabaseHelper.GetMEquipById(userInfo.body_equip_id.ToString());
        this.card4.SetMEquip(mEquip, changeGender);
      }
      else
        this.card4.gameObject.SetActive(false);
    }
  }

  public void SwtchNg()
  {
    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
    // Not on the NG list: add the user unless their status is 1, in which case a one-button dialog
    // explains why. On the list: remove them and show the sign-up button.
    if (NgUser.GetUser(parts_user_info_detail._userInfo.id).userid == 0)
    {
      if (parts_user_info_detail._userInfo.status != 1)
      {
        // The switcher changes only if AddUser reports success. Otherwise it keeps the sign-up
        // button.
        if (!NgUser.AddUser(parts_user_info_detail._userInfo.id, parts_user_info_detail._userInfo.name))
          return;
        this._SwitcherRootDic["swt_NG"].Activate("btn_NG_SignOut");
      }
      else
        DialogManager.OpenDialogOneButton("NGリストに登録できません", "お気に入りユーザーはNGリストに登録できません。", "OK", (Action) (() =>
        {
          SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
          DialogManager.Close();
        }), (Action) (() =>
        {
          SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
          DialogManager.Close();
        }));
    }
    else
    {
      NgUser.DleteUser(parts_user_info_detail._userInfo.id);
      this._SwitcherRootDic["swt_NG"].Activate("btn_NG_SignUp");
    }
  }

  public static void CheckComments()
  {
    // Only the player's own comment is saved, so the method returns for anyone else.
    if (UserDataManager.instance._UserDataCur.t_user.id != parts_user_info_detail._userInfo.id)
      return;
    // Line breaks are stripped before comparing, so text that differs only by CR or LF counts as
    // the same.
    string comment = parts_user_info_detail._lblComments.text.Replace("\r", string.Empty).Replace("\n", string.Empty);
    // If the label still shows the fixed prompt text, it is treated as an empty comment and the
    // label is cleared.
    if ("タップでコメント入力できます。" == comment)
    {
      comment = string.Empty;
      parts_user_info_detail._lblComments.text = string.Empty;
    }
    // An empty comment is replaced by the default comment from the m_user_init row with id 1,
    // which is also shown in the label.
    if (comment == string.Empty)
    {
      MUserInit muserInit = DatabaseManager.ExecuteQueryFirst<MUserInit>("SELECT * FROM m_user_init WHERE id == " + 1);
      comment = muserInit.comment;
      parts_user_info_detail._lblComments.text = muserInit.comment;
    }
    // Nothing is sent when the comment equals the last saved one.
    if (!(comment != parts_user_info_detail._MyComment))
      return;
    // The text goes through the word check first. Only OnCommentOk sends it to the server.
    GameLibHelper.CheckWord(comment, new Action<string>(parts_user_info_detail.OnCommentOk), new Action<string>(parts_user_info_detail.OnCommentNg));
  }

  public static void OnCommentOk(string comment)
  {
    ApiFriendComment apiFriendComment = new ApiFriendComment();
    string cleanComment = comment.Replace("\r", string.Empty).Replace("\n", string.Empty);
    // A comment of a single space is sent as empty.
    if (cleanComment == " ")
      cleanComment = string.Empty;
    // _MyComment is updated only on success, so after a failure the next CheckComments sends the
    // same text again.
    apiFriendComment.SendRequest(cleanComment, (Action) (() => parts_user_info_detail._MyComment = cleanComment), (Action) (() => {}));
  }

  public static void OnCommentNg(string comment)
  {
  }

  public void OnClickFace()
  {
    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
    // Has no effect on the player's own profile apart from the sound.
    if (UserDataManager.instance._UserDataCur.t_user.id == parts_user_info_detail._userInfo.id)
      return;
    NgUser.userinfo user = NgUser.GetUser(parts_user_info_detail._userInfo.id);
    // Status 0 becomes 1 unless the user is on the NG list, in which case a dialog opens and
    // nothing changes. Any other status, including -1, becomes 0.
    if (parts_user_info_detail._userInfo.status == 0)
    {
      if (user.userid != 0)
      {
        DialogManager.OpenDialogOneButton("お気に入りに登録できません", "NGリストに含まれるプレイヤーはお気に入り登録できません。", "OK", (Action) (() =>
        {
          DialogManager.Close();
          SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
        }), (Action) (() =>
        {
          DialogManager.Close();
          SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0.0f, false, -1, 0.05f);
        }));
        return;
      }
      // The new status is written to _userInfo before the request, and the request sends that
      // value.
      parts_user_info_detail._userInfo.status = 1;
    }
    else
    {
      parts_user_info_detail._userInfo.status = 0;
    }
    // On success the icon, the cached friend list entry, any focused user_info_2 instance and the
    // favorite switcher are all updated to the new status.
    new ApiFriendStatus().SendRequest(parts_user_info_detail._userInfo.id, parts_user_info_detail._userInfo.status, (Action) (() =>
    {
      parts_user_info_detail.pui.SetFriendStatus((FriendStatus) parts_user_info_detail._userInfo.status);
      if (parts_user_info_detail._userInfo.status == 0)
      {
        this.ChangeUserStatus(parts_user_info_detail._userInfo.id, 0);
        if ((UnityEngine.Object) parts_user_info_2._FocusInfoInstance != (UnityEngine.Object) null)
          parts_user_info_2._FocusInfoInstance.favoOff();
        this._SwitcherRootDic["swt_Favorite"].Activate("btn_On_favorite");
      }
      else
      {
        this.ChangeUserStatus(parts_user_info_detail._userInfo.id, 1);
        if ((UnityEngine.Object) parts_user_info_2._FocusInfoInstance != (UnityEngine.Object) null)
          parts_user_info_2._FocusInfoInstance.favoOn();
        this._SwitcherRootDic["swt_Favorite"].Activate("btn_Off_favorite");
      }
    }), (Action) (() => {}));
  }

  /// <summary>
  /// Linear scan of the cached friend list. The first entry with a matching id gets the new status,
  /// and an id not in the list changes nothing.
  /// </summary>
  private void ChangeUserStatus(int user_id, int status)
  {
    for (int index = 0; index < UserDataManager.instance._TUserFriendListList.Length; ++index)
    {
      if (UserDataManager.instance._TUserFriendListList[index].id == user_id)
      {
        UserDataManager.instance._TUserFriendListList[index].status = status;
        break;
      }
    }
  }
}
