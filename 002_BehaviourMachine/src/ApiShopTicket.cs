/*
 * Requests ticket details for a list of amenity labels from /shop/tickets. The reply's result is
 * an array of ShopTicketResult, which ApplyToUserData stores on the static
 * UserDataManager.userShopTicketStatus.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class ApiShopTicketReceiver{
	/// <summary>
	/// This receiver has a timestamp and error_code, unlike the master_version/user_id receivers in
	/// the other calls.
	/// </summary>
	public int timestamp;
	public int error_code;
	public ShopTicketResult [] result;
}
[Serializable]
public class ApiShopTicketResult{
	ShopTicketResult [] ticketesult;
}

[Serializable]
public class ShopTicketResult{
	public string amenity_label;
	public string effect_description;
    public string description_url;
	public int type;
	public int commodity_type;
	public int commodity_id;
	public int commodity_num;
	public string message;
}

public class ApiShopTicket : ApiBase<ApiShopTicketReceiver, ApiShopTicket>
{
	public int errorCode = 0;
	protected override string GetApiPath()
	{
		return "/shop/tickets";
	}
	
	public void SendRequest(List<string> amenity_label_hash, Action aOnSuccess = null, Action aOnError = null)
	{
		// The whole list is passed as the value of amenity_labels.
		Dictionary<string, object> param = new Dictionary<string, object>() {
			{"amenity_labels", amenity_label_hash},
		};
		
		SetRequestURL(param, aOnSuccess, aOnError, true);
	}
	
	protected override void ApplyToUserData()
	{
		UserDataManager.userShopTicketStatus = GetReceiver().result;
	}
}
