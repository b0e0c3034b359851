/*
 * Defines the request to /smith/index and its reply, which carries Photon connection data besides
 * the version and user id. SendRequest passes only the callbacks to the base class. After parsing,
 * ApplyToUserData refreshes the shared user record and then the equipment list from the result.
 */
using System;

using LitJson;


/// <summary>
/// 鍛冶屋情報
/// </summary>
[Serializable]
public class ApiSmithIndexReceiver {
	public int master_version	;	// マスターバージョン
	public PhotonData photon	;
	public int user_id			;	// ユーザID

	public ApiSmithIndexResult result;
};

#region JSON_SCHEMA

// root
//  |--t_user       [t] : ユーザー情報
//  |--t_user_equip [t] : ユーザー別武器

[Serializable]
public class ApiSmithIndexResult {
	public TUser			t_user			;	// ユーザー
	public TUserEquip[]		t_user_equip	;	// ユーザー別武器
};

#endregion

public class ApiSmithIndex : ApiBase<ApiSmithIndexReceiver, ApiSmithIndex> {

	// URLを返す(サブクラスで必ずオーバーライドする)
	protected override string GetApiPath()	{ return "/smith/index";	}

	// リクエスト送信
	public void SendRequest( Action aOnSuccess = null, Action aOnError = null ) {
		SetRequestURL( aOnSuccess, aOnError );
	}

	protected override void ApplyToUserData() {
		// 結果を受け取りたい場合はGetReceiver().resultから取得できる
		ApiSmithIndexResult result = GetReceiver().result;
		
		// 更新
		UserDataManagerBase.UpdateTUser( result.t_user );
		UserDataManagerBase.UpdateTUserEquip( result.t_user_equip );
	}
};
