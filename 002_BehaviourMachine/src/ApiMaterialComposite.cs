/*
 * Asks the server to composite a material by id. It then merges the updated user row and material
 * list from the result into user data.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ApiMaterialCompositeReceiver
{
	public int				master_version;
	public PhotonData		photon;
	public int				user_id;
	public ApiMaterialCompositeResult		result;
}

[Serializable]
public class ApiMaterialCompositeResult
{
	public TUser			t_user;
	public TUserMaterial[]  t_user_material;
}

public class ApiMaterialComposite : ApiBase<ApiMaterialCompositeReceiver, ApiMaterialComposite>
{
	public ApiMaterialComposite () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/material/composite";
	}


	public void SendRequest(
		int material_id,
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		Dictionary<string, object> sendnameValue = new Dictionary<string, object>();
		// The id is sent as a string, so 40 becomes "40".
		sendnameValue.Add("material_id", material_id.ToString());

		SetRequestURL(sendnameValue, aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData()
	{
		ApiMaterialCompositeResult result = GetReceiver().result;

		// The user row is updated first, then the materials, and each table goes through its own
		// UserDataManagerBase helper.
		UserDataManagerBase.UpdateTUser(result.t_user);
		UserDataManagerBase.UpdateTUserMaterial(result.t_user_material);
	}
}
