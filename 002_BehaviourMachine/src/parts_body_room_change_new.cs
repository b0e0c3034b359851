/*
 * UI panel for creating, joining, copying and leaving a password-locked town room. On enable it
 * loads the saved password into UserDataManager and shows either the _NoRock group, with create
 * and join buttons, or the _Rock group, with the password and the copy and leave buttons. Create,
 * join and leave call the game API; on success they store or clear the password in both
 * UserDataManager and the saved "EXCLUSIVE_ROOM" key, then reload the town scene. A help dialog is
 * shown only the first time.
 */
#define _DEBUGLOGFATAL
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class parts_body_room_change_new : UIParts2
{
	public GameObject _NoRock;
	public GameObject _Rock;

	protected override void AwakeRun()
	{
		base.AwakeRun();
	}

	protected override void OnEnableRun()
	{
		base.OnEnableRun();

		// The saved key decides which group is shown; an empty or missing value means the player
		// holds no room.
		UserDataManager._ExclusivePassword = PlayerPrefsEx.GetString("EXCLUSIVE_ROOM", string.Empty);
		if (string.IsNullOrEmpty(UserDataManager._ExclusivePassword) )
		{
			_NoRock.SetActive(true);
			_Rock.SetActive(false);
			_UIButtonDic["btn_ToRock"].SetOnClick(CreateExclusiveRoom);
			_UIButtonDic["btn_ToRockPass"].SetOnClick(JoinExclusiveRoom);
		}
		else
		{
			_NoRock.SetActive(false);
			_Rock.SetActive(true);
			_UILabelDic["lbl_RockPass"].text = UserDataManager._ExclusivePassword;
			_UIButtonDic["btn_ToCopy"].SetOnClick(ToClipBoard);  
			_UIButtonDic["btn_UnRock"].SetOnClick(LeaveExclusiveRoom);
		}

		int rockHelp = PlayerPrefs.GetInt("TOWNROCK_HELP", 0);
		// The flag is set and saved right away, so the help opens only once for the stored
		// preferences.
		if(rockHelp == 0)
		{
			DialogManager.OpenTownRockHelp1();
			PlayerPrefs.SetInt("TOWNROCK_HELP", 1);
			PlayerPrefs.Save();
		}
	}


	#region Exclusive

	void CreateExclusiveRoom()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
		var api = SingletonMonoBehaviour<GameApiManager>.instance;

		api.ExclusiveRoomGetGenerate(res =>
		{
			Dictionary<string,object> dic = Json.Deserialize(res) as Dictionary<string,object>;

			// The server's room_pass becomes the password; it is saved and copied to the
			// clipboard, and the creator is marked as owner before the town reloads.
			UserDataManager._ExclusivePassword = CollectionUtils.GetString(dic,"room_pass");
			UserDataManager._IsExclusiveOwner = true;
			PlayerPrefsEx.SetString("EXCLUSIVE_ROOM", UserDataManager._ExclusivePassword);
			UniClipboard.value = UserDataManager._ExclusivePassword;
			SceneManager.LoadTownScene();

		}, res =>
		{
		});
	}

	void JoinExclusiveRoom()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);

		var api = SingletonMonoBehaviour<GameApiManager>.instance;
		string kari_pass = _UILabelDic["lbl_input"].text;
		// Text equal to the fixed prompt means nothing was entered, so no request is sent.
		if (kari_pass == "ロックパスを入力して下さい")
		{
			return;
		}

		api.ExclusiveRoomTryJoin(kari_pass, res =>
		{
			UserDataManager._ExclusivePassword = kari_pass;
			UniClipboard.value = UserDataManager._ExclusivePassword;
			PlayerPrefsEx.SetString("EXCLUSIVE_ROOM", UserDataManager._ExclusivePassword);
			SceneManager.LoadTownScene();
		}, res =>
		{
			IDictionary dic = Json.Deserialize(res) as Dictionary<string,object>;

			string codeStr = dic["error_code"].ToString();
			// This error code is handled exactly like a successful join.
			if(codeStr == "4600203"){
				//既に参加済(再参加)
				UserDataManager._ExclusivePassword = kari_pass;
				UniClipboard.value = UserDataManager._ExclusivePassword;
				PlayerPrefsEx.SetString("EXCLUSIVE_ROOM", UserDataManager._ExclusivePassword);
				SceneManager.LoadTownScene();
			}
			else if(codeStr == "4600201")
			{
				// For this code the password is cleared before the dialog opens; in the other
				// failure branches it is cleared only when OK is pressed.
				UserDataManager._ExclusivePassword = string.Empty;
				TownScene._isRockMsg = false;
				PlayerPrefsEx.SetString("EXCLUSIVE_ROOM", string.Empty);
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4, 0f, false, -1, 0.05f);
				DialogManager.OpenDialogOneButton(
					"ロックされたタウンに入れません",
					"このロックされたタウンは\n定員オーバー、または存在しないタウンです。",
					"OK",
					()=>
				{
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
				},null);
			}
			else if(codeStr == "4600202")
			{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4, 0f, false, -1, 0.05f);
				DialogManager.OpenDialogOneButton(
					"ロックされたタウンに入れません",
					"このロックされたタウンは\n定員オーバー、または存在しないタウンです。",
					"OK",
					()=>
				{
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
					UserDataManager._ExclusivePassword = string.Empty;
					TownScene._isRockMsg = false;
					PlayerPrefsEx.SetString("EXCLUSIVE_ROOM", string.Empty);
				},null);
			}
			else
			{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 4, 0f, false, -1, 0.05f);
				DialogManager.OpenDialogOneButton(
					"ロックされたタウンに入れません",
					"このロックされたタウンは\n定員オーバー、または存在しないタウンです。",
					"OK",
					()=>
				{
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
					UserDataManager._ExclusivePassword = string.Empty;
					TownScene._isRockMsg = false;
					PlayerPrefsEx.SetString("EXCLUSIVE_ROOM", string.Empty);
				},null);
			}

		});
	}


	void LeaveExclusiveRoom()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
		var api = SingletonMonoBehaviour<GameApiManager>.instance;

		// A leave request is sent only when a password is held; if the request fails, the stored
		// password stays as it is.
		if (!string.IsNullOrEmpty(UserDataManager._ExclusivePassword) )
		{
			api.ExclusiveRoomTryLeave(UserDataManager._ExclusivePassword, res =>
			{
				UserDataManager._ExclusivePassword = string.Empty;
				TownScene._isRockMsg = false;
				PlayerPrefsEx.SetString("EXCLUSIVE_ROOM", string.Empty);
				SceneManager.LoadTownScene();
			}, res =>
			{
			});
		}
	}

	void ToClipBoard()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
		UniClipboard.value = UserDataManager._ExclusivePassword;
	}
	#endregion
}
