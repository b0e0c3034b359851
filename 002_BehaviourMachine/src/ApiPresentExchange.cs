/*
 * Exchanges one reward of an event in the exchanger shop, identified by event id and reward id. It
 * then merges the returned user row, items, equipment, equipment slots and exchanged-reward
 * records into user data through the UserDataManagerBase helpers.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ApiExchangerShopExchangeReceiver
{
	public int				master_version;
	public int				user_id;
	public ApiExchangerShopExchangeResult		result;
}

[Serializable]
public class ApiExchangerShopExchangeResult
{
    public TUser t_user;
    public TUserItem[] t_user_item;
    public TUserEquip[] t_user_equip;
    public TUserEquipSlot[] t_user_equip_slot;
    public TUserRewardExchanged[] t_user_reward_exchanged;
}

public class ApiExchangerShopExchange : ApiBase<ApiExchangerShopExchangeReceiver, ApiExchangerShopExchange>
{
	public ApiExchangerShopExchange () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/exchangershop/exchange";
	}


	public void SendRequest(
		int event_id,
		int reward_id,
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		Dictionary<string, object> sendnameValue = new Dictionary<string, object>();
		// Both ids are added as ints, not as strings the way the map end request sends its id.
		sendnameValue.Add("event_id", event_id);
		sendnameValue.Add("reward_id", reward_id);

		SetRequestURL(sendnameValue, aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData()
	{
        // Five independent updates, each reading the receiver again; a table the server leaves out
        // reaches its helper as null.
        UserDataManagerBase.UpdateTUser(GetReceiver().result.t_user);
        UserDataManagerBase.UpdateTUserItem(GetReceiver().result.t_user_item);
        UserDataManagerBase.UpdateTUserEquip(GetReceiver().result.t_user_equip);
        UserDataManagerBase.UpdateTUserEquipSlot(GetReceiver().result.t_user_equip_slot);
        UserDataManagerBase.UpdateTUserRewardExchanged(GetReceiver().result.t_user_reward_exchanged);
    }
}
