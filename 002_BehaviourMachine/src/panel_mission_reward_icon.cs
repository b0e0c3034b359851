/*
 * Shows one panel mission reward as a commodity icon and adds a deferred long-press that opens
 * equipment details. A received stamp is shown or hidden based on the user's record for the set
 * selected on parts_body_panel_mission_top.
 */
using System.Linq;
using UnityEngine;

public class panel_mission_reward_icon : MonoBehaviour
{
	public parts_all_icon allIcon;
	public GameObject getStamp;

	public void SetAllIcon(MPanelReward mPanelReward, parts_body_panel_mission_top panelMissionTop)
	{
		allIcon.SetCommodity(mPanelReward.commodity_type, mPanelReward.commodity_id, "x" + mPanelReward.commodity_num, 0, false);

		// _PartsEquipIcon is checked inside this later callback, not right after SetCommodity.
		// Commodities without an equip icon get no long-press.
		CoroutineExtensions.WaitThenCallbackRoutine(this, () => {

			if (allIcon._PartsEquipIcon != null)
			{
				allIcon._PartsEquipIcon.SetOnLongClick(() =>
				{
					OnLongClickEquip(mPanelReward.commodity_type, mPanelReward.commodity_id);
				});
			}

		});

		// The stamp follows the selected set's reward_boxed flag, not the individual reward, so
		// every icon of that set shows the same state. A missing record hides the stamp.
		var findUserPanelSet = UserDataManager.instance._TUserPanelSet.Where(a => a.panel_set_id == panelMissionTop.selectPanelSetId).FirstOrDefault();
		if(findUserPanelSet != null)
		{
			if(findUserPanelSet.reward_boxed == 1)
			{
				getStamp.SetActive(true);
			}
			else
			{
				getStamp.SetActive(false);
			}
		}
		else
		{
			getStamp.SetActive(false);
		}
		
	}


	public void SetGetStamp()
	{
		getStamp.SetActive(true);
	}

	void OnLongClickEquip(int commodityType, int commodityId)
	{
		DialogManager.OpenEquipDetail(commodityType, commodityId, false, null);
	}
}
