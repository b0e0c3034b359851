/*
 * Defines the request to /smith/invest, which sends no parameters of its own, and a reply whose
 * result holds only the user record. ApplyToUserData copies that record into the shared user data
 * once the reply is parsed.
 */
using System;

using LitJson;


/// <summary>
/// 投資
/// </summary>
[Serializable]
public class ApiSmithInvestReceiver {
	public int master_version	;	// マスターバージョン
	public int user_id			;	// ユーザID

	public ApiSmithInvestResult result;
};

#region JSON_SCHEMA

// root
//  |--t_user [t] : ユーザー情報

[Serializable]
public class ApiSmithInvestResult {
	public TUser			t_user			;
};

#endregion


public class ApiSmithInvest : ApiBase<ApiSmithInvestReceiver, ApiSmithInvest>
{
	// URLを返す(サブクラスで必ずオーバーライドする)
	protected override string GetApiPath()	{ return "/smith/invest";	}

	// リクエスト送信
	public void SendRequest( Action aOnSuccess = null, Action aOnError = null )
	{
		SetRequestURL( aOnSuccess, aOnError );
	}

	protected override void ApplyToUserData() {
		ApiSmithInvestResult result = GetReceiver().result;
		UserDataManagerBase.UpdateTUser( result.t_user );
	}
};
