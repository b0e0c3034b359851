/*
 * Fills a grid with panel_mission_reward_icon clones for a set's complete rewards, in order of
 * each reward's no. It can later mark every icon as received. Errors are reported through the
 * parts_body_panel_mission_top passed in.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class panel_mission_top_complete_reward : MonoBehaviour
{
	public UIGrid rewardGrid;
	public GameObject rewardIconObject;
	

	/// <summary>
	/// Rewards must be numbered 1..Count, as in the dialog's icon builder. A gap or a duplicate
	/// stops the loop and calls panelMissionTop.ErrorPanelMission. An empty list adds nothing but
	/// still repositions the grid.
	/// </summary>
	public void SetRewardIcon(List<MPanelReward> mPanelRewardList, parts_body_panel_mission_top panelMissionTop)
	{
		for (int i = 0; i < mPanelRewardList.Count; i++)
		{
			MPanelReward mRewardList = (from a in mPanelRewardList
										where a.no == i + 1
										select a).FirstOrDefault();
			if (mRewardList == null)
			{
				Debug.LogError("complete reward no " + (i + 1) + "がなかった");
				panelMissionTop.ErrorPanelMission();
				return;
			}
			// grid に追加
			GameObject rewardIcon = Object.Instantiate(rewardIconObject.gameObject) as GameObject;
			panel_mission_reward_icon rewardIconScript = rewardIcon.GetComponent<panel_mission_reward_icon>();
			if (rewardIconScript != null)
			{
				rewardIconScript.SetAllIcon(mRewardList, panelMissionTop);
			}
			else
			{
				Debug.LogError("rewardIcon is NULL");
				panelMissionTop.ErrorPanelMission();
				return;
			}
			rewardIcon.transform.parent = rewardGrid.transform;
			rewardIcon.transform.localScale = Vector3.one;
		}
		rewardGrid.Reposition();
	}

	public void SetReceivedRewardIcon()
	{
		// Stamps only icons currently under rewardGrid. Inactive children are skipped by the
		// default GetComponentsInChildren.
		panel_mission_reward_icon[] panelMissionRewardIcons = rewardGrid.GetComponentsInChildren<panel_mission_reward_icon>();
		foreach (panel_mission_reward_icon missionReward in panelMissionRewardIcons)
		{
			missionReward.SetGetStamp();
		}
	}

}
