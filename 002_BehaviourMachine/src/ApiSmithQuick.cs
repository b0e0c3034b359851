/*
 * Defines the request sent to /smith/quick for one piece of equipment, given by user_equip_id, and
 * the shape of its reply. The reply carries no user record, only equipment and item lists.
 * ApplyToUserData updates those two in the shared user data, equipment first.
 */
using System;
using System.Collections.Generic;

using LitJson;


/// <summary>
/// 時短
/// </summary>
[Serializable]
public class ApiSmithQuickReceiver {
	public int master_version	;	// マスターバージョン
	public int user_id			;	// ユーザID

	public ApiSmithQuickResult result;
};

#region JSON_SCHEMA

// root
//  |--t_user_equip [t] : ユーザー別武器
//  |--t_user_item  [t] : ユーザー別アイテム

[Serializable]
public class ApiSmithQuickResult {
	public TUserEquip[]		t_user_equip	;	
	public TUserItem[]		t_user_item		;
};

#endregion


public class ApiSmithQuick : ApiBase<ApiSmithQuickReceiver, ApiSmithQuick>
{
	// URLを返す(サブクラスで必ずオーバーライドする)
	protected override string GetApiPath()	{ return "/smith/quick";	}

	// リクエスト送信
	public void SendRequest( int user_equip_id, Action aOnSuccess = null, Action aOnError = null )
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("user_equip_id", user_equip_id );
		SetRequestURL( param, aOnSuccess, aOnError );
	}

	protected override void ApplyToUserData() {
		ApiSmithQuickResult result = GetReceiver().result;
		UserDataManagerBase.UpdateTUserEquip( result.t_user_equip );
		UserDataManagerBase.UpdateTUserItem ( result.t_user_item  );
	}
};
