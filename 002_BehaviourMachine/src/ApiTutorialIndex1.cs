/*
 * Defines the character creation step sent to /tutorial/index/1 and its reply. The request carries
 * name, gender, hair, face and voice. The reply has only result, with no version or user id
 * fields. ApplyToUserData stores the returned user, equipment, equipment slots and character
 * through UserDataManagerBase helpers, and assigns the status record directly.
 */
using System;
using System.Collections.Generic;

using LitJson;


/// <summary>
/// ユーザ創成
/// </summary>
[Serializable]
public class ApiTutorialIndex1Receiver {
	public ApiTutorialIndex1Result result	;
};

#region JSON_SCHEMA

// root
//  |--t_user            [t] : ユーザー情報
//  |--t_user_equip      [t] : ユーザー別武器
//  |--t_user_equip_slot [t] : ユーザー武器装備情報
//  |--t_user_status     [t] : ユーザーステータス
//  |--t_user_character  [t] : ユーザーキャラクター

[Serializable]
public class ApiTutorialIndex1Result {
	public TUser			t_user;
	public TUserEquip[]		t_user_equip;
	public TUserEquipSlot[]	t_user_equip_slot;
	public TUserStatus		t_user_status;
	public TUserCharacter	t_user_character;
};

#endregion

public class ApiTutorialIndex1 : ApiBase<ApiTutorialIndex1Receiver, ApiTutorialIndex1>
{
	// URLを返す(サブクラスで必ずオーバーライドする)
	protected override string GetApiPath()	{ return "/tutorial/index/1";	}

	// リクエスト送信
	public void SendRequest( string name, int gender, int hair, int face, int voice, Action aOnSuccess = null, Action aOnError = null )
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("name", name);
		param.Add("gender", gender);
		param.Add("hair", hair);
		param.Add("face", face);
		param.Add("voice", voice);
		// Every value is an int except name, which is sent as the given string.
		SetRequestURL( param, aOnSuccess, aOnError );
	}

	// 更新内容は、現在の内容で上書きする。
	protected override void ApplyToUserData() {
		// 結果を受け取りたい場合はGetReceiver().resultから取得できる
		ApiTutorialIndex1Result result = GetReceiver().result;
		UserDataManagerBase.UpdateTUser				( result.t_user );
		UserDataManagerBase.UpdateTUserEquip( result.t_user_equip );
		UserDataManagerBase.UpdateTUserEquipSlot( result.t_user_equip_slot );
		// Status is assigned to the manager instance rather than passed to an update helper. The
		// stored object is replaced outright, even by null if the reply omits it.
		UserDataManager.instance._TUserStatus      =  result.t_user_status;
		UserDataManagerBase.UpdateTUserCharacter	( result.t_user_character );
	}
};
