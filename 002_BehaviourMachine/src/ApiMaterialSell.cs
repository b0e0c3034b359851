/*
 * Sells materials given as a map from material id to count, building the JSON body by hand. It
 * then applies the updated user row and materials, stores the achievement ids and reports them.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ApiMaterialSellReceiver
{
	public int				master_version;
	public PhotonData		photon;
	public int				user_id;
	public ApiMaterialSellResult		result;
}

[Serializable]
public class ApiMaterialSellResult
{
	public TUser t_user;
	public TUserMaterial[] t_user_material;
	public int[] achievement_result;
}

public class ApiMaterialSell : ApiBase<ApiMaterialSellReceiver, ApiMaterialSell>
{
	public ApiMaterialSell () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/material/sell";
	}


	public void SendRequest(
		Dictionary<int,int> material_list,
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		System.Text.StringBuilder reqData = new System.Text.StringBuilder();
		reqData.Append( "{\"material_list\":{" );



		// Each entry adds "id":count and a comma, with the key quoted as JSON requires. With 3→2
		// and 7→5 the text reaches {"material_list":{"3":2,"7":5, and after the last comma is cut,
		// }} closes it.
		foreach(int key in material_list.Keys)
		{
			reqData.Append("\""+key.ToString()+"\":"+material_list[key]+",");

		}
		// ,だけ残っちゃうから削る
		reqData.Remove (reqData.Length - 1, 1);
		reqData.Append( "}}" );


		SetRequestURL(reqData.ToString(), aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData()
	{
		ApiMaterialSellResult result = GetReceiver().result;

		UserDataManagerBase.UpdateTUser(result.t_user);
		UserDataManagerBase.UpdateTUserMaterial(result.t_user_material);
		UserDataManager.instance._AchievementResult = result.achievement_result;
		// The ids are stored first, then the stored array is passed to the AchievementHelper
		// singleton's Report.
		SingletonMonoBehaviour<AchievementHelper>.instance.Report(UserDataManager.instance._AchievementResult);
	}
}
