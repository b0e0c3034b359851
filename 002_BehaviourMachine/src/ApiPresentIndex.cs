/*
 * Fetches the user's present box with an empty-body request and merges the present list into user
 * data. It uses the same helper as the login bonus and present receive requests.
 */
using System;

[Serializable]
public class ApiPresentIndexReceiver
{
	public int				master_version;
	public PhotonData		photon;
	public int				user_id;
	public ApiPresentIndexResult		result;
}

[Serializable]
public class ApiPresentIndexResult
{
	public TUserPresent[] t_user_present;
}

public class ApiPresentIndex : ApiBase<ApiPresentIndexReceiver, ApiPresentIndex>
{
	public ApiPresentIndex () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/present/index";
	}

	public void SendRequest(
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		SetRequestURL(aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData()
	{
        UserDataManagerBase.UpdateTUserPresent(GetReceiver().result.t_user_present);
	}
}
