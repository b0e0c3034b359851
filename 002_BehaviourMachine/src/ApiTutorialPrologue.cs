/*
 * Defines the request to /tutorial/prologue, which passes only callbacks, and a reply carrying
 * Photon data and a user record. ApplyToUserData overwrites the shared user record with the
 * returned one after parsing.
 */
using System;

using LitJson;


/// <summary>
/// プロローグ
/// </summary>
[Serializable]
public class ApiTutorialPrologueReceiver {
	public int master_version	;	// マスターバージョン
	public PhotonData photon	;
	public int user_id			;	// ユーザID

	public ApiTutorialPrologueResult result	;
};

#region JSON_SCHEMA

// root
//  |--t_user [t] : ユーザー情報

[Serializable]
public class ApiTutorialPrologueResult {
	public TUser t_user;
};

#endregion

public class ApiTutorialPrologue : ApiBase<ApiTutorialPrologueReceiver, ApiTutorialPrologue>
{
	// URLを返す(サブクラスで必ずオーバーライドする)
	protected override string GetApiPath()	{ return "/tutorial/prologue";	}

	// リクエスト送信
	public void SendRequest( Action aOnSuccess = null, Action aOnError = null )
	{
		SetRequestURL( aOnSuccess, aOnError );
	}

	// 更新内容は、現在の内容で上書きする。
	protected override void ApplyToUserData() {
		// 結果を受け取りたい場合はGetReceiver().resultから取得できる
		ApiTutorialPrologueResult result = GetReceiver().result;
		UserDataManagerBase.UpdateTUser( result.t_user );
	}
};
