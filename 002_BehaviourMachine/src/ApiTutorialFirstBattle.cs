/*
 * Defines the request to /tutorial/firstbattle, which passes only callbacks, and a reply carrying
 * Photon data and a user record. ApplyToUserData overwrites the shared user record with the
 * returned one once the base class has parsed the response.
 */
using System;

using LitJson;


/// <summary>
/// チュートリアル初回バトル
/// </summary>
[Serializable]
public class ApiTutorialFirstBattleReceiver {
	public int master_version	;	// マスターバージョン
	public PhotonData photon	;
	public int user_id			;	// ユーザID

	public ApiTutorialFirstBattleResult result	;
};

#region JSON_SCHEMA

// root
//  |--t_user [t] : ユーザー情報

[Serializable]
public class ApiTutorialFirstBattleResult {
	public TUser t_user;
};

#endregion

public class ApiTutorialFirstBattle : ApiBase<ApiTutorialFirstBattleReceiver, ApiTutorialFirstBattle>
{
	// URLを返す(サブクラスで必ずオーバーライドする)
	protected override string GetApiPath()	{ return "/tutorial/firstbattle";	}

	// リクエスト送信
	public void SendRequest( Action aOnSuccess = null, Action aOnError = null )
	{
		SetRequestURL( aOnSuccess, aOnError );
	}

	// 更新内容は、現在の内容で上書きする。
	protected override void ApplyToUserData() {
		// 結果を受け取りたい場合はGetReceiver().resultから取得できる
		ApiTutorialFirstBattleResult result = GetReceiver().result;
		UserDataManagerBase.UpdateTUser ( result.t_user );
	}
};
