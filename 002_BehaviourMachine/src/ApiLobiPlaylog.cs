/*
 * Sends an empty-body play log request. The result class is empty and ApplyToUserData does
 * nothing, so nothing from the response is stored.
 */
using System;

[Serializable]
public class ApiLobiPlaylogReceiver
{
	public int				master_version;
	public int				user_id;
	public ApiLobiPlaylogResult		result;
}

[Serializable]
public class ApiLobiPlaylogResult
{
}

public class ApiLobiPlaylog : ApiBase<ApiLobiPlaylogReceiver, ApiLobiPlaylog>
{
	public ApiLobiPlaylog () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/lobi/playlog";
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
