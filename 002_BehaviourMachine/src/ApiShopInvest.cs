/*
 * Calls /store/invest with no parameters and applies the returned user row through
 * UserDataManagerBase.UpdateTUser.
 */
using UnityEngine;
using System;

[Serializable]
public class ApiShopInvestReceiver{
	public int master_version;
	public int user_id;
	public ApiShopInvestResult result;
}
[Serializable]
public class ApiShopInvestResult{
	public TUser t_user;
}

public class ApiShopInvest : ApiBase<ApiShopInvestReceiver, ApiShopInvest>
{
	protected override string GetApiPath()
	{
		return "/store/invest";
	}
	
	public void SendRequest(Action aOnSuccess = null, Action aOnError = null)
	{
		SetRequestURL(aOnSuccess, aOnError, true);
	}
	
	protected override void ApplyToUserData()
	{
		UserDataManagerBase.UpdateTUser(GetReceiver().result.t_user);
	}
}
