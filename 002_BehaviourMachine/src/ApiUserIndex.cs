/*
 * Parses a JSON string into ApiUserIndexReceiver with LitJson's JsonMapper and returns only its
 * result. It sends no request and stores nothing.
 */
using System;

using LitJson;


[Serializable]
public class ApiUserIndexReceiver {
	public int master_version	;	// マスターバージョン
	public PhotonData photon	;
	public int user_id			;	// ユーザID

	public ApiUserIndexResult result	;
};

#region JSON_SCHEMA

// root
//   |--t_user [t] : ユーザー情報

[Serializable]
public class ApiUserIndexResult {
	public TUser t_user;

};
#endregion

public class ApiUserIndex {

	// JSONをパースして、結果クラスを出力する
	public static ApiUserIndexResult GetResult( string aJson )
	{
		return JsonMapper.ToObject<ApiUserIndexReceiver>( aJson ).result;
	}
}
