/*
 * On first update, rebuilds the friend scroll list with one row per entry of _TUserFriendListList.
 * It fills each row's parts_user_info_2 and registers this part to receive that row's clicks. Rows
 * start fully transparent and are all made visible together after 0.5 seconds. A click opens the
 * user detail dialog unless the great-grandparent object is named "UIParty".
 */
using System.Collections.Generic;
using UnityEngine;

public class parts_friend_list_left : UIParts2
{
	public GameObject msg;
	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();
		// Clearing first stops rows from an earlier fill from staying in the list.
		this._ScrollControllerDic["scr_friend_list"].Clear();
		List<UIWidget> widgetList = new List<UIWidget>();
		if (UserDataManager.instance._TUserFriendListList.Length > 0) {
			for (int index = 0; index < UserDataManager.instance._TUserFriendListList.Length; index++) {
				GameObject row = this._ScrollControllerDic ["scr_friend_list"].CreateScrollElement ();
				UIWidget widget = row.GetComponent<UIWidget> ();
				widget.alpha = 0f;
				widgetList.Add (widget);
				parts_user_info_2 friendInfo = row.GetComponent<parts_user_info_2> ();
				if (friendInfo != null) {
					friendInfo.RegisterCallBack (this);
					friendInfo.setValue (UserDataManager.instance._TUserFriendListList [index]);	
				}
			}
		}
		// The delayed callback runs even when there are no friends. The captured list is then
		// empty, so nothing changes.
		CoroutineExtensions.WaitThenCallbackRoutine(this, 0.5f, delegate
		{
			widgetList.Each((UIWidget w) => w.alpha = 1f);
		});

	}
	public void OnClickFriend(PublicUserData friend)
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
		if (base.transform.parent.transform.parent.transform.parent.name == "UIParty")
		{
		}
		else
		{
			DialogManager.OpenUserInfoDetail(friend, false);
		}
	}

}
