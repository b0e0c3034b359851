/*
 * Claims panel mission rewards for the given set ids and panel ids, building the JSON body by
 * hand. It then replaces the stored panels, panel sets and reward, and merges the returned present
 * list.
 */
using System;

[Serializable]
public class ApiPanelMissionRewardReceiver
{
	public int				master_version;
	public PhotonData		photon;
	public int				user_id;
	public ApiPanelMissionRewardResult		result;
}

[Serializable]
public class ApiPanelMissionRewardResult
{
	public TUserPanel[] t_user_panel;
	public TUserPanelSet[] t_user_panel_set;
	public PanelReward reward;
	public TUserPresent[] t_user_present;
}

public class ApiPanelMissionReward : ApiBase<ApiPanelMissionRewardReceiver, ApiPanelMissionReward>
{
	public ApiPanelMissionReward () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/panel/reward";
	}


	public void SendRequest(
		int[] set_ids,
		int[] panel_ids,
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		System.Text.StringBuilder reqData = new System.Text.StringBuilder();
		reqData.Append( "{\"set_ids\":[" );

		// Commas go only between elements, so set_ids {1,2} writes 1,2 with no trailing comma, and
		// an empty array leaves [].
		for (int i = 0; i < set_ids.Length; ++i)
		{
			reqData.Append("" + set_ids[i].ToString() );
			if (i != set_ids.Length - 1)
				reqData.Append(",");
		}

		// With set_ids {1,2} and panel_ids {7}, the finished body is {"set_ids":[1,2],
		// "panel_ids":[7]}.
		reqData.Append( "], \"panel_ids\":[" );

		for (int i = 0; i < panel_ids.Length; ++i)
		{
			reqData.Append("" + panel_ids[i].ToString() );
			if (i != panel_ids.Length - 1)
				reqData.Append(",");
		}

		reqData.Append( "]}" );
		DebFunc.Log(reqData.ToString());

		SetRequestURL(reqData.ToString(), aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData()
	{
        UserDataManager.instance._TUserPanel = GetReceiver().result.t_user_panel;
        UserDataManager.instance._TUserPanelSet = GetReceiver().result.t_user_panel_set;
        UserDataManager.instance._PanelReward = GetReceiver().result.reward;

        // Presents go through the merge helper, while the panel fields above are assigned
        // directly, as in the index request.
        UserDataManagerBase.UpdateTUserPresent(GetReceiver().result.t_user_present);
	}
}
