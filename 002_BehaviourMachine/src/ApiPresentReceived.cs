/*
 * Fetches the list of already received presents with an empty-body request. The result replaces
 * _TUserPresentReceived, the same field the present receive request fills.
 */
using System;

[Serializable]
public class ApiPresentReceivedReceiver
{
	public int				master_version;
	public PhotonData		photon;
	public int				user_id;
	public ApiPresentReceivedResult		result;
}

[Serializable]
public class ApiPresentReceivedResult
{
	public TUserPresent[] t_user_present_received;
}

public class ApiPresentReceived : ApiBase<ApiPresentReceivedReceiver, ApiPresentReceived>
{
	public ApiPresentReceived () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/present/received";
	}


	public void SendRequest(
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		SetRequestURL(aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData()
	{
		// This is a direct assignment rather than a merge helper, so the previous array is
		// dropped.
		UserDataManager.instance._TUserPresentReceived = GetReceiver().result.t_user_present_received;
	}
}
