/*
 * Claims the login bonus with an empty-body request. It then merges the returned user row, login
 * record and present list into user data through the UserDataManagerBase update helpers.
 */
using System;

[Serializable]
public class ApiLoginBonusReceiver
{
	public int				master_version;
	public PhotonData		photon;
	public int				user_id;
	public ApiLoginBonusResult		result;
}

[Serializable]
public class ApiLoginBonusResult
{
	public TUser			t_user;
	public TUserLogin		t_user_login;
	public TUserPresent[]	t_user_present;
}

public class ApiLoginBonus : ApiBase<ApiLoginBonusReceiver, ApiLoginBonus>
{
	public ApiLoginBonus () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/login/bonus";
	}


	public void SendRequest(
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		SetRequestURL(aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData()
	{
		ApiLoginBonusResult result = GetReceiver().result;

		// There is one helper call per table in the result. A table the JSON leaves out stays null
		// and is passed on as null.
		UserDataManagerBase.UpdateTUser(result.t_user);
		UserDataManagerBase.UpdateTUserLogin(result.t_user_login);
		UserDataManagerBase.UpdateTUserPresent(result.t_user_present);
	}
}
