/*
 * Defines the request to /smith/repair, which sends a position id and a user equipment id, and a
 * reply that holds only the equipment list. ApplyToUserData refreshes the shared equipment data
 * from that list once the base class has parsed the reply.
 */
using System;
using System.Collections.Generic;

using LitJson;


/// <summary>
/// 修理
/// </summary>
[Serializable]
public class ApiSmithRepairReceiver {
	public int master_version	;	// マスターバージョン
	public int user_id			;	// ユーザID

	public ApiSmithRepairResult result;
};

#region JSON_SCHEMA

// root
//  |--t_user_equip [t] : ユーザー別武器

[Serializable]
public class ApiSmithRepairResult {
	public TUserEquip[]		t_user_equip	;
};

#endregion


public class ApiSmithRepair : ApiBase<ApiSmithRepairReceiver, ApiSmithRepair>
{
	// URLを返す(サブクラスで必ずオーバーライドする)
	protected override string GetApiPath()	{ return "/smith/repair";	}

	// リクエスト送信
	public void SendRequest( int position_id, int user_equip_id, Action aOnSuccess = null, Action aOnError = null )
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add ( "position_id", position_id );
		param.Add ( "user_equip_id", user_equip_id );
		SetRequestURL( param, aOnSuccess, aOnError );
	}

	protected override void ApplyToUserData() {
		ApiSmithRepairResult result = GetReceiver().result;
		UserDataManagerBase.UpdateTUserEquip( result.t_user_equip );
	}
};
