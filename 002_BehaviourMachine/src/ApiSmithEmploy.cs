/*
 * Defines the request to /smith/employ, which passes only callbacks to the base class, and a reply
 * whose result holds only the user record. ApplyToUserData copies that record into the shared user
 * data after the reply is parsed.
 */
using System;

using LitJson;


/// <summary>
/// 雇用
/// </summary>
[Serializable]
public class ApiSmithEmployReceiver {
	public int master_version	;	// マスターバージョン
	public int user_id			;	// ユーザID

	public ApiSmithEmployResult result;
};

#region JSON_SCHEMA

// root
//  |--t_user [t] : ユーザー情報

[Serializable]
public class ApiSmithEmployResult {
	public TUser			t_user			;	// ユーザー
};

#endregion


public class ApiSmithEmploy : ApiBase<ApiSmithEmployReceiver, ApiSmithEmploy>
{
	// URLを返す(サブクラスで必ずオーバーライドする)
	protected override string GetApiPath()	{ return "/smith/employ";	}

	// リクエスト送信
	public void SendRequest( Action aOnSuccess = null, Action aOnError = null )
	{
		SetRequestURL( aOnSuccess, aOnError );
	}

	protected override void ApplyToUserData() {
		ApiSmithEmployResult result = GetReceiver().result;
		UserDataManagerBase.UpdateTUser( result.t_user );
	}
};
