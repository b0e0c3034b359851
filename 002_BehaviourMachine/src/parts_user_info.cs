/*
 * Fills one user row from a PublicUserData and keeps its online indicator current. Update finds
 * the parts_login child on the first frame where it is missing, and on later frames calls
 * SetOnline with the stored id. Clicks on spr_bg are handled by one of two bindings.
 * RegisterCallBack sends them to a parts_friend_list_left along with the stored user.
 * SetChatCallBack sends them to a given callback combined with SetMyStatus.
 */
using System;
using UnityEngine;

public class parts_user_info : UIParts2
{
	private parts_login _parts_login;

	public PublicUserData _Friend;

	private parts_friend_list_left _Pfll;

	private int user_id;

	private void Update()
	{
		if (this._parts_login == null)
		{
			this._parts_login = base.transform.Find("parts_login").GetComponent<parts_login>();
			return;
		}
		// Until setValue runs, user_id is 0, so SetOnline is asked about id 0.
		this._parts_login.SetOnline(this.user_id);
	}

	public void setValue(PublicUserData friend)
	{
		this._Friend = friend;
		this.user_id = friend.id;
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
		// A positive quest_id marks the quest as accepted, as in parts_user_info_2.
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
		// Needs RegisterCallBack to have run first, since that is what sets _Pfll.
		this._Pfll.OnClickFriend(_Friend);
	}
	public void SetChatCallBack(Action aCallBack)
	{
		this._UIButtonDic["spr_bg"].SetOnClick(new Action(SetMyStatus) + aCallBack, false, false);
	}
	public void SetMyStatus()
	{
	}
}
