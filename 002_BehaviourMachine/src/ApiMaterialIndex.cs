/*
 * Fetches the user's material list with an empty-body request and merges it into user data.
 */
using System;


[Serializable]
public class ApiMaterialIndexReceiver
{
	public int				master_version;
	public PhotonData		photon;
	public int				user_id;
	public ApiMaterialIndexResult		result;
}

[Serializable]
public class ApiMaterialIndexResult
{
	public TUserMaterial[] t_user_material;
}

public class ApiMaterialIndex : ApiBase<ApiMaterialIndexReceiver, ApiMaterialIndex>
{
	public ApiMaterialIndex () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/material/index";
	}


	public void SendRequest(
		Action Success = null,
		Action Error = null)
	{
		// The callbacks are named Success and Error here, but they are handed on just like the
		// aOnSuccess and aOnError pair elsewhere.
		SetRequestURL(Success, Error);
	}

	protected override void ApplyToUserData()
	{
		UserDataManagerBase.UpdateTUserMaterial(GetReceiver().result.t_user_material);
	}
}
