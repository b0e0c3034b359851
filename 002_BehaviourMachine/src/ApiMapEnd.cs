/*
 * Tells the server a map has ended by sending its id. The receiver's result is a plain bool, and
 * ApplyToUserData stores nothing.
 */
using System;
using System.Collections.Generic;


[Serializable]
public class ApiMapEndReceiver
{
	public int				master_version;
	public int				user_id;
	public bool				result;
}

[Serializable]
public class ApiMapEndResult
{
}

public class ApiMapEnd : ApiBase<ApiMapEndReceiver, ApiMapEnd>
{
	public ApiMapEnd () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/map/end";
	}


	public void SendRequest(
		int map_id,
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		Dictionary<string, object> sendnameValue = new Dictionary<string, object>();
		// The id is added as its decimal string, so map 12 goes out as "12".
		sendnameValue.Add("map_id", map_id.ToString());

		SetRequestURL(sendnameValue, aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData()
	{
	}
}
