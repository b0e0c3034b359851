/*
 * Shows the online state and room number for one user id. The current player's own id gets the
 * player icon and the local room count. An id found in the chat API's online-user table gets the
 * online icon and the room from its entry 253. Any other id gets the logout icon. The room read
 * from the table is remembered, so OnMoveTown can request that room instance before loading the
 * town scene.
 */
using System.Collections.Generic;
using UnityEngine;

public class parts_login : UIParts2
{
	private int _CityInstance = 0;

	public bool SetOnline(int userId = 0)
	{
		// This check returns early, so the player's own id never reaches the table lookup below
		// and never sets _CityInstance.
		if (UserDataManager.instance._UserDataCur.t_user.id == userId)
		{
			this._SwitcherRootDic["parts_login"].Activate("spr_icon_login_Player");
			this._UILabelDic["lbl_room_num_Player"].text = "ルーム" + UserDataManager._CityRoomInstanceCount;
			return true;
		}
		if (PhotonChatApi.WelvevikPhotonChatApi.OnlineUsers.ContainsKey(userId))
		{
			if (UserDataManager.instance._UserDataCur.t_user.id != userId)
			{
				this._SwitcherRootDic["parts_login"].Activate("spr_icon_login");
			}
			Dictionary<byte, string> dictionary = (Dictionary<byte, string>)PhotonChatApi.WelvevikPhotonChatApi.OnlineUsers[userId];
			// Without entry 253, the room label is cleared and _CityInstance keeps its previous
			// value.
			if (dictionary.ContainsKey(253))
			{
				if (UserDataManager.instance._UserDataCur.t_user.id == userId)
				{
					this._UILabelDic["lbl_room_num_Player"].text = "ルーム" + dictionary[253];
					this._CityInstance = dictionary[253].ToInt();
				}
				else
				{
					this._UILabelDic["lbl_room_num"].text = "ルーム" + dictionary[253];
					this._CityInstance = dictionary[253].ToInt();
				}
			}
			else
			{
				this._UILabelDic["lbl_room_num"].text = string.Empty;
			}
			return true;
		}

		this._SwitcherRootDic["parts_login"].Activate("spr_icon_logout");
		this._UILabelDic["lbl_room_num"].text = string.Empty;
		return false;
	}
	public void OnMoveTown()
	{
		// Passes the last room seen by SetOnline. The value stays 0 if no room was ever read.
		parts_body_room_change._TryInstanceCount = _CityInstance;
		SceneManager.LoadTownScene();  
	}
}
