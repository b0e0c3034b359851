/*
 * Friend picker for chat. SendApi requests the friend list only when none is cached. ShowList then
 * rebuilds the scroll list with one user-info element per cached friend.
 */
using UnityEngine;

public class dialog_body_chat_select : UIParts2 
{
	public void SendApi()
	{
		//フレンドリスト取得ApiをSendする。すでに持っていたら処理を終了
		if (UserDataManager.instance._TUserFriendListList.Length == 0) {
			// 通常(エラー表示)
			ApiFriendIndex apiFriendIndex = new ApiFriendIndex();
			int[] ret = new int[2] {(int)FriendStatus.Friend, (int)FriendStatus.Favorite};
			// The failure callback is empty, so on failure the list is not shown.
			apiFriendIndex.SendRequest(ret, ()=>{
				ShowList();
			}, ()=>{ });
		} else {
			ShowList();
		}
	}

	void ShowList() {

		//スクロールリストをクリア
		_ScrollControllerDic["scr_friend_list"].Clear();
		//フレンド一覧取得 dialog_body_User_list
		for (int i = 0; i < UserDataManager.instance._TUserFriendListList.Length; i++) {
			parts_user_info_2 ppui = _ScrollControllerDic["scr_friend_list"].CreateScrollElement().GetComponent<parts_user_info_2>();
			PlayerDownloadIcon pui = ppui.transform.Find("parts_user_icon/tex_face").GetComponent<PlayerDownloadIcon>();
			if (pui != null) {
				pui.fileName = UserDataManager.instance._TUserFriendListList [i].icon;
			}

			if (ppui != null) {
				// Each element gets DialogManager.Close as its chat callback and the friend record
				// to display.
				ppui.SetChatCallBack(DialogManager.Close);
				ppui.setValue(UserDataManager.instance._TUserFriendListList [i]);
			}
		}
	}
}
