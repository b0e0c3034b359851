/*
 * Requests only the user status table from the user data endpoint. ApplyToUserData then reads the
 * result from the receiver and replaces the stored status record on the user data manager.
 */
using System;

[Serializable]
public class ApiGetTUserStatusReceiver
{
	public int				master_version;
	public PhotonData		photon;
	public int				user_id;
	public ApiGetTUserStatusResult		result;
}

[Serializable]
public class ApiGetTUserStatusResult
{
	public TUserStatus t_user_status;
}

public class ApiGetTUserStatus : ApiBase<ApiGetTUserStatusReceiver, ApiGetTUserStatus>
{
	public ApiGetTUserStatus () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/user/data";
	}


	public void SendRequest(
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		// The body lists just one table, which is why the result class has a single t_user_status
		// field.
		string sendnameValue = "{\"table_list\":[\"t_user_status\"]}";

		SetRequestURL(sendnameValue, aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData()
	{
		ApiGetTUserStatusResult result = GetReceiver().result;

		UserDataManager.instance._TUserStatus = result.t_user_status;
	}
}
