/*
 * Calls the check endpoint with no body. The receiver holds a version, a result and ios and
 * android strings, and none of them are stored.
 */
using System;


public class ApiPingReceiver
{
	public int master_version = 0;
	public string ios = null;
	public string android = null;
	public string result = null;
}

public class ApiPing : ApiBase<ApiPingReceiver, ApiPing>
{
	public ApiPing () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/check";
	}


	public void SendRequest(
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		SetRequestURL(aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData()
	{
	}
}
