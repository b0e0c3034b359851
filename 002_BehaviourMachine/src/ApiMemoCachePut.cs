/*
 * Stores a value under a key in the server memo cache with a time to live. The bool result is not
 * copied into user data.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ApiMemoCachePutReceiver
{
	public int				master_version;
	public int				user_id;
	public bool				result;
}

public class ApiMemoCachePut : ApiBase<ApiMemoCachePutReceiver, ApiMemoCachePut>
{
	public ApiMemoCachePut () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/mcache/put";
	}


	public void SendRequest(
		string key,
		object value,
		int ttl = 60,
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		Dictionary<string, object> sendnameValue = new Dictionary<string, object>();
		sendnameValue.Add("key", key);
		sendnameValue.Add("value", value);
		sendnameValue.Add("ttl", ttl);

		SetRequestURL(sendnameValue, aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData()
	{
	}
}
