/*
 * Fetches an encrypted external ID and its IV from the server and stores both on UserDataManager.
 */
using System;

[Serializable]
public class ApiLobiEncexidReceiver
{
	public int				master_version;
	public int				user_id;
	public ApiLobiEncexidResult		result;
}

[Serializable]
public class ApiLobiEncexidResult
{
	public string encryptedExternalID;
	public string IV;
}

public class ApiLobiEncexid : ApiBase<ApiLobiEncexidReceiver, ApiLobiEncexid>
{
	public ApiLobiEncexid () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/lobi/encexid";
	}


	public void SendRequest(
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		SetRequestURL(aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData()
	{
		ApiLobiEncexidResult result = GetReceiver().result;
		// Both values go into static members rather than the instance, so every call overwrites
		// the shared pair.
		UserDataManager.encryptedExternalID = result.encryptedExternalID;
		UserDataManager.IV = result.IV;
	}
}
