/*
 * A friend-row variant filled by parts_friend_list_left. Besides name, level, comment, score and
 * quest state, it draws the user icon and friend status through a parts_user_icon child. Each
 * update refreshes the swt_Online switcher and spr_RockIcon from the chat API's online-user table.
 * A clicked row is stored in the static _FocusInfoInstance before the list is notified, so other
 * code can reach that row later, for example to call favoOn, favoOff or favoDisable.
 */
using System;
using System.Collections.Generic;
using PhotonChatApi;
using UnityEngine;

public class parts_user_info_2 : UIParts2
{
	private parts_login _parts_login;

	public PublicUserData _Friend;

	private parts_friend_list_left _Pfll;

	private int user_id;
    /// <summary>
    /// Static, so there is one focused row across all instances, overwritten by each click.
    /// </summary>
    public static parts_user_info_2 _FocusInfoInstance;
	public parts_user_icon pui = null;

	protected override void OnEnableRun()
	{
		base.OnEnableRun();
		// pui is looked up on each enable. setValue only draws the icon when pui is set, so it
		// needs OnEnableRun to have run first.
		this.pui = this.GetParts<parts_user_icon>("parts_user_icon");
	}

	protected override void OnDisableRun()
	{
		base.OnDisableRun();
	}

	protected override void OnDestroyRun()
	{
		base.OnDestroyRun();
	}

	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();
	}

	protected override void UpdateRun()
	{
		// The first update finds the parts_login child, and later updates pass user_id to
		// SetOnline.
		if (this._parts_login == null)
		{
			this._parts_login = base.transform.Find("parts_login").GetComponent<parts_login>();
		}
		else
		{
			this._parts_login.SetOnline(this.user_id);
		}
		// SetOnline drives the login child's icon, while this branch separately drives swt_Online.
		if (PhotonChatApi.WelvevikPhotonChatApi.OnlineUsers.ContainsKey(user_id)==true)
		{
			this._SwitcherRootDic["swt_Online"].Activate("Online");
			Dictionary<byte, string> dictionary = (Dictionary<byte, string>)PhotonChatApi.WelvevikPhotonChatApi.OnlineUsers[user_id];
            // A non-empty value under entry 254 shows spr_RockIcon. Users who are not in the table
            // always have it hidden.
            if(dictionary[254]!=string.Empty)
            {
			   this._UISpriteDic["spr_RockIcon"].gameObject.SetActive(true);
            }
            else
            {
               this._UISpriteDic["spr_RockIcon"].gameObject.SetActive(false);
            }
		}
		else
		{
			this._SwitcherRootDic["swt_Online"].Activate("Offline");
            this._UISpriteDic["spr_RockIcon"].gameObject.SetActive(false);
		}
	}

	public void setValue(PublicUserData friend)
	{
		this._Friend = friend;

		// アイコン
		if (friend != null && this.pui != null)
		{
			// Drawing the icon reads equip_id from both headEquip and bodyEquip of the user.
			this.pui.SetUserIcon(this._Friend.gender, this._Friend.hair, this._Friend.face, this._Friend.headEquip.equip_id, this._Friend.bodyEquip.equip_id);
			this.pui.SetFriendStatus((FriendStatus)friend.status);
		}

		this.user_id = friend.id;
        // The icon is hidden first and shown only for an online user with a non-empty entry 254,
        // matching what UpdateRun does.
        this._UISpriteDic["spr_RockIcon"].gameObject.SetActive(false);
	    if(PhotonChatApi.WelvevikPhotonChatApi.OnlineUsers.ContainsKey(user_id)==true)
        {
           Dictionary<byte, string> dictionary = (Dictionary<byte, string>)PhotonChatApi.WelvevikPhotonChatApi.OnlineUsers[user_id];
           if(dictionary[254]!=string.Empty)
           {
			  this._UISpriteDic["spr_RockIcon"].gameObject.SetActive(true);
           }
        }
		this._UILabelDic["lbl_lv_val"].text = friend.lv.ToString();
		this._UILabelDic["lbl_comment"].text = friend.comment;
		this._UILabelDic["lbl_user_name"].text = friend.name;
		// The score is cleared first, so a user without parameter doesn't keep a previous user's
		// score.
		this._UILabelDic["lbl_total_score_val"].text = string.Empty;
		if (friend.parameter != null)
		{
			this._UILabelDic["lbl_total_score_val"].text = friend.parameter.overall.ToString();
		}
		if (friend.quest_id > 0)
		{
			this._UILabelDic["lbl_quest_status"].text = "受託";
			return;
		}
		this._UILabelDic["lbl_quest_status"].text = "未受託";
	}

    public void RegisterCallBack(parts_friend_list_left pfll)
	{
		this._Pfll = pfll;
		this._UIButtonDic["spr_bg"].SetOnClick(new Action(this.CallBack), false, false);
	}

	public void CallBack()
	{
		// The static is set before notifying the list, so the focused row is already current when
		// OnClickFriend runs.
		_FocusInfoInstance = this;
		this._Pfll.OnClickFriend(_Friend);
	}
	public void SetChatCallBack(Action aCallBack)
	{
		this._UIButtonDic["spr_bg"].SetOnClick(new Action(SetMyStatus) + aCallBack, false, false);
	}
	public void SetMyStatus()
	{
	}

	public void favoOn()
	{
		// The favo methods use pui, which stays null until OnEnableRun has run.
		this.pui.SetFriendStatus(FriendStatus.Favorite);
	}

	public void favoOff()
	{
		this.pui.SetFriendStatus(FriendStatus.Friend);
	}
	public void favoDisable()
	{
		this.pui.favoDisable();
	}
}
