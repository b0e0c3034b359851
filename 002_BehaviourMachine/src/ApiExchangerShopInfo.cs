/*
 * Fetches exchange shop info with no parameters and applies the returned item list to
 * UserDataManager. SendRequest uses the parameterless SetRequestURL overload. ApplyToUserData
 * reads only t_user_item, so the receiver's other fields, such as photon, are parsed but not
 * applied here.
 */
using UnityEngine;

using System;

[Serializable]
public class ApiExchangerShopInfoReceiver
{
	public int master_version;
	public PhotonData photon;
	public int user_id;
	public ApiExchangerShopInfoResult result;
}

[Serializable]
public class ApiExchangerShopInfoResult
{
	public TUserItem[] t_user_item;
}

public class ApiExchangerShopInfo : ApiBase<ApiExchangerShopInfoReceiver, ApiExchangerShopInfo>
{
	public ApiExchangerShopInfo()
	{
	}

	protected override string GetApiPath()
	{
		return "/exchangershop/info";
	}

	public void SendRequest(Action aOnSuccess = null , Action aOnError = null )
	{
		SetRequestURL( aOnSuccess, aOnError , true);
	}

	/// <summary>
	/// データを元データに反映する
	/// </summary>
	protected override void ApplyToUserData()
	{
		UserDataManager.UpdateTUserItem( GetReceiver().result.t_user_item );
	}
}
