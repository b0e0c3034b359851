/*
 * Fetches the value stored under a key in the server memo cache. The result arrives untyped as
 * object and is kept in _MemoCacheResult.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ApiMemoCacheFetchReceiver
{
	public int				master_version;
	public int				user_id;
	public object result;
}

public class ApiMemoCacheFetch : ApiBase<ApiMemoCacheFetchReceiver, ApiMemoCacheFetch>
{
	public ApiMemoCacheFetch () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/mcache/fetch";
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
		// Callers must inspect or cast the object themselves, and a later delete call writes the
		// same field.
		UserDataManager.instance._MemoCacheResult = GetReceiver().result;
	}
}
