/*
 * Fetches panel mission state and assigns each part to its own field on the user data manager:
 * panels, panel sets, the pending reward and novels. PanelReward lists reward set ids and panel
 * ids. PanelIds looks up a panel's position from its MPanel record when asked.
 */
using System;

[Serializable]
public class ApiPanelMissionIndexReceiver
{
	public int				master_version;
	public PhotonData		photon;
	public int				user_id;
	public ApiPanelMissionIndexResult		result;
}

[Serializable]
public class ApiPanelMissionIndexResult
{
    public TUserPanel[] t_user_panel;
    public TUserPanelSet[] t_user_panel_set;
    public PanelReward reward;
    public TUserNovel[] t_user_novel;
}

[Serializable]
public class PanelReward
{
    public int[] set_ids;
    public PanelIds[] panel_ids;
}

[Serializable]
public class PanelIds
{
    public int panel_set_id;
    public int panel_id;

    /// <summary>
    /// Computed on every read through DatabaseHelper. When no MPanel exists for panel_id, it logs
    /// an error and returns 0, so 0 also stands for a missing panel.
    /// </summary>
    public int position
    {
        get
        {
            MPanel mPanel = DatabaseHelper.GetMPanel(panel_id);
            if (mPanel == null)
            {
                UnityEngine.Debug.LogError("PanelIds mPanel is NULL panel_id = " + panel_id);
                return 0;
            }
            return mPanel.position;
        }
    }
}

public class ApiPanelMissionIndex : ApiBase<ApiPanelMissionIndexReceiver, ApiPanelMissionIndex>
{
	public ApiPanelMissionIndex () : base ()
	{

	}

	protected override string GetApiPath ()
	{
		return "/panel/index";
	}


	public void SendRequest(
		Action aOnSuccess = null,
		Action aOnError   = null)
	{
		SetRequestURL(aOnSuccess, aOnError);
	}

	protected override void ApplyToUserData()
	{
        // Each line calls GetReceiver again, and all four fields are replaced rather than merged.
        UserDataManager.instance._TUserPanel = GetReceiver().result.t_user_panel;
        UserDataManager.instance._TUserPanelSet = GetReceiver().result.t_user_panel_set;
        UserDataManager.instance._PanelReward = GetReceiver().result.reward;
		UserDataManager.instance._TUserNovel = GetReceiver().result.t_user_novel;
    }
}
