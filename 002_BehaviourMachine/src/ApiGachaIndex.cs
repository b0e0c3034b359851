/*
 * Fetches gacha info with no parameters from /gacha/index and applies the returned user row and
 * gacha array to UserDataManager. The result is read once, then the user row is updated before the
 * gacha entries.
 */
using UnityEngine;

using System;

[Serializable]
public class ApiGachaIndexReceiver
{
	public int master_version;
	public PhotonData photon;
	public int user_id;
	public ApiGachaIndexResult result;
}

[Serializable]
public class ApiGachaIndexResult
{
	public TUser t_user;
	public TUserGacha[] t_user_gacha;
}

public class ApiGachaIndex : ApiBase<ApiGachaIndexReceiver, ApiGachaIndex>
{
	public ApiGachaIndex()
	{
	}

	protected override string GetApiPath()
	{
		return "/gacha/index";
	}

	/// <summary>
	/// リクエストボディを設定する用
	/// </summary>
	public void SendRequest( Action aOnSuccess = null , Action aOnError = null )
	{
		SetRequestURL( aOnSuccess, aOnError , true);
	}

	/// <summary>
	/// データを元データに反映する
	/// </summary>
	protected override void ApplyToUserData()
	{
		ApiGachaIndexResult result = GetReceiver().result;
		UserDataManager.UpdateTUser( result.t_user );
		UserDataManager.UpdateTUserGacha( result.t_user_gacha );
	}
}
