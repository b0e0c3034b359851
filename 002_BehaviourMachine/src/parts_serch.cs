/*
 * Looks up a user by the numeric id typed in lbl_input and opens the detail dialog for the match.
 * Four cases open the same one-button not-found dialog, whose OK plays a sound before closing:
 * text that doesn't parse as an int, an id of zero or less, a failed request, and a response whose
 * _TUserFriendList has id 0. AwakeRun binds btn_search only to a click sound.
 */
using System;
using UnityEngine;

public class parts_serch : UIParts2
{
	protected override void AwakeRun()
	{
		base.AwakeRun();
		Action action = delegate
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
		};
		this._UIButtonDic["btn_search"].SetOnClick(action, false, false);
	}

	public void OnClickSearch()
	{
		int friendId;
		// TryParse fails on empty text, non-digit text and values outside the int range, such as
		// "12a" or "9999999999".
		if (int.TryParse(this._UILabelDic["lbl_input"].text, out friendId))
		{
			if (friendId > 0) {
				new ApiFriendIdentify ().SendRequest (friendId, delegate {
					// The success callback reads its result from
					// UserDataManager.instance._TUserFriendList, and treats an id of 0 there as no
					// such user.
					if (UserDataManager.instance._TUserFriendList.id == 0) {
						DialogManager.OpenDialogOneButton ("検索できません", "存在しないユーザーIDです。", "OK", delegate {
							SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);

							DialogManager.Close ();
						}, delegate {
							DialogManager.Close ();
						});
				} else {
						DialogManager.OpenUserInfoDetail(UserDataManager.instance._TUserFriendList, false);
				}
				}, delegate {
					DialogManager.OpenDialogOneButton ("検索できません", "存在しないユーザーIDです。", "OK", delegate {
						SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);

						DialogManager.Close ();
					}, delegate {
						DialogManager.Close ();
					});
				});


			}
			else
			{
				DialogManager.OpenDialogOneButton("検索できません", "存在しないユーザーIDです。", "OK", delegate
				{
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);

					DialogManager.Close();
				}, delegate
				{
					DialogManager.Close();
				});
			}
		}
		else
		{
			DialogManager.OpenDialogOneButton("検索できません", "存在しないユーザーIDです。", "OK", delegate
			{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);

				DialogManager.Close();
			}, delegate
			{
				DialogManager.Close();
			});
		}
	}
}
