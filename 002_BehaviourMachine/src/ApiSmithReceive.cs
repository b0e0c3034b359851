/*
 * Defines the request to /smith/receive for one piece of equipment, given by user_equip_id, and a
 * reply that carries only the equipment list. After the base class parses the reply,
 * ApplyToUserData passes that list to UserDataManagerBase.UpdateTUserEquip.
 */
using System;
using System.Collections.Generic;

using LitJson;


/// <summary>
/// 受取
/// </summary>
[Serializable]
public class ApiSmithReceiveReceiver {
	public int master_version	;	// マスターバージョン
	public int user_id			;	// ユーザID

	public ApiSmithReceiveResult result;
};

#region JSON_SCHEMA

// root
//  |--t_user_equip [t] : ユーザー別武器

[Serializable]
public class ApiSmithReceiveResult {
	public TUserEquip[]		t_user_equip	;
};

#endregion


public class ApiSmithReceive : ApiBase<ApiSmithReceiveReceiver, ApiSmithReceive>
{
	// URLを返す(サブクラスで必ずオーバーライドする)
	protected override string GetApiPath()	{ return "/smith/receive";	}

	// リクエスト送信
	public void SendRequest( int user_equip_id, Action aOnSuccess = null, Action aOnError = null )
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add ( "user_equip_id", user_equip_id );
		SetRequestURL( param, aOnSuccess, aOnError );
	}

	protected override void ApplyToUserData() {
		ApiSmithReceiveResult result = GetReceiver().result;
		UserDataManagerBase.UpdateTUserEquip( result.t_user_equip );
	}
};
