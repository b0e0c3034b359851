/*
 * Buys a store product in a given quantity through /store/buy, then applies the updated user row
 * and item rows from the reply.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ApiShopBuyReceiver
{
	public int master_version;
	public PhotonData photon;
	public int user_id;
	public ApiShopBuyResult result;
}
[Serializable]
public class ApiShopBuyResult
{
	public TUser t_user;
	public TUserItem[] t_user_item;
}

public class ApiShopBuy : ApiBase<ApiShopBuyReceiver, ApiShopBuy>
{
	protected override string GetApiPath()
	{
		return "/store/buy";
	}
	
	public void SendRequest(int shop_product_term_id, int num, Action aOnSuccess = null, Action aOnError = null)
	{
		// The method's parameter is sent under the key store_product_term_id.
		Dictionary<string, object> param = new Dictionary<string, object>() {
			{"store_product_term_id", shop_product_term_id},
			{"num", num}
		};
		
		SetRequestURL(param, aOnSuccess, aOnError, true);
	}
	
	protected override void ApplyToUserData()
	{
		ApiShopBuyResult aApiShopBuyResult = GetReceiver().result;
		// The user row is updated first, then the items.
		UserDataManagerBase.UpdateTUser(aApiShopBuyResult.t_user);
		UserDataManagerBase.UpdateTUserItem(aApiShopBuyResult.t_user_item);
	}
}
