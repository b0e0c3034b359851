using System;
using System.Collections.Generic;

using LitJson;


/// <summary>
/// 引き継ぎ元ユーザー情報取得
/// </summary>
[Serializable]
public class ApiUserMigrationReceiver {
	public int timestamp		;	// UNIX_TIMESTAMP
	public int master_version	;	// マスターバージョン
	public int invite_version	;	// フレンド招待用マスターバージョン
	public int user_id			;	// ユーザID

	public ApiUserMigrationResult result	;
};

#region JSON_SCHEMA

// root
//   |--origin_user [t] : ユーザー情報
//      |--user_id                : int    : ユーザID
//      |--name                   : string : ユーザー名
//      |--lv                     : int    : レベル
//      |--dia                    : int    : ダイヤ
//      |--dia_charge             : int    : 課金ダイヤ

[Serializable]
public class ApiUserMigrationResult {
	public OriginUserData	origin_user	; 
};

[Serializable]
public class OriginUserData
{
	public int		user_id			;		// ユーザID
	public string	name			;		// ユーザー名	
	public int		lv				;		// レベル
	public int		dia				;
	public int		dia_charge		;
}

#endregion

/// <summary>
/// Looks up the source account of a transfer by its user_id.
/// </summary>
public class ApiUserMigration : ApiBase<ApiUserMigrationReceiver, ApiUserMigration>
{
	// URLを返す(サブクラスで必ずオーバーライドする)
	protected override string GetApiPath()	{ return "/user/migration";	}

	// リクエスト送信
	public void SendRequest( int user_id, Action aOnSuccess = null, Action aOnError = null )
	{
		Dictionary<string, object> param = new Dictionary<string, object>();
		param.Add("user_id", user_id);
		SetRequestURL( param, aOnSuccess, aOnError );
	}

	protected override void ApplyToUserData() {
		// The whole result is stored; a response without origin_user stores a result whose
		// origin_user is null.
		UserDataManager.instance._OriginUserData	    = GetReceiver().result;
	}
}
