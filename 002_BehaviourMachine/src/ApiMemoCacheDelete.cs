/*
 * Deletes a key from the server-side memo cache. Whatever comes back as result, typed only as
 * object, is kept on the user data manager.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ApiMemoCacheDeleteReceiver
{
	public int				master_version;
	public int				user_id;
	public object result;
}

public class ApiMemoCacheDelete : ApiBase<ApiMemoCacheDeleteReceiver, ApiMemoCacheDelete>
{
	public ApiMemoCacheDelete () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/mcache/delete";
	}


	public void SendRequest(
		string key,
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		Dictionary<string, object> sendnameValue = new Dictionary<string, object>();
		sendnameValue.Add("key", key);

		SetRequestURL(sendnameValue, aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData()
	{
		// The fetch request writes this same _MemoCacheResult slot, so whichever call applies last
		// overwrites it.
		UserDataManager.instance._MemoCacheResult = GetReceiver().result;
	}
}
