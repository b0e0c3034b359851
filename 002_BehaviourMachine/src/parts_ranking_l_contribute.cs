/*
 * On first update, shows the first reward of the current contribute ranking and wires a button to
 * the reward screen. It reads the first normal ranking info row and fetches that row's rewards;
 * after a zero wait it fills the icon and a name label from reward 0 only. The button opens
 * UIReward in contribute reward mode and sets that screen's back button to reopen UIRanking in
 * contribute mode. On return it restores the shared title and info text, and back from there goes
 * to the ranking top.
 */
using System.Collections.Generic;

public class parts_ranking_l_contribute : UIParts2
{
	public	parts_all_icon		_parts_all_icon		;
	public	parts_common_label	_parts_common_label	;

	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();

		IList<MNormalRankingInfo> target_list = DatabaseHelper.GetMNormalRankingInfo();

		IList<MNormalRewards> mNormalRewardsList = null;
		// With no ranking info the list stays null, and the deferred block returns without
		// touching the icon or label. An empty reward list ends it the same way.
		if(target_list.Count != 0)
		{
			mNormalRewardsList = DatabaseHelper.GetMNormalRewards(target_list[0].reward_id);
		}

		if (!_parts_all_icon)
		{
			_parts_all_icon = this.GetParts<parts_all_icon>("parts_all_icon");
		}

		if (!_parts_common_label)
		{
			_parts_common_label = this.GetParts<parts_common_label>("parts_common_label");
		}

		// Deferred by a zero wait, so it runs after the part lookups above have filled both
		// fields.
		this.WaitThenCallbackRoutine(0, () =>
		{
			if (mNormalRewardsList == null || mNormalRewardsList.Count == 0)
			{
				return;
			}

			_parts_all_icon.SetCommodity(mNormalRewardsList[0].commodity_type, mNormalRewardsList[0].commodity_id, string.Empty, 0, false);
			// The name comes from GetIconAndName for the first seven types, from each type's own
			// table for material, skill and equip, and from the item table for item, stamina and
			// medal. Other types set the icon but leave the label as it was. Return and break end
			// the lambda alike here, because nothing follows the switch.
			switch((CommodityType)mNormalRewardsList[0].commodity_type)
			{
				case CommodityType.exp:
				case CommodityType.gold:
				case CommodityType.dia:
				case CommodityType.gachap:
				case CommodityType.eventp:
	case CommodityType.m_title:
				case CommodityType.m_gacha_ticket:

					_parts_common_label.SetLabel(GetIconAndName.GetItemName(mNormalRewardsList[0].commodity_type, mNormalRewardsList[0].commodity_id));
					break;
				case CommodityType.m_material:
					MMaterial mMat = DatabaseHelper.GetMaterialById(mNormalRewardsList[0].commodity_id);
					_parts_common_label.SetLabel(mMat.name);
					return;
				case CommodityType.m_skill:
					// Skill and equip are looked up by the id as a string, while material and item
					// use the number.
					MSkill mSkill = DatabaseHelper.GetMSkillById(mNormalRewardsList[0].commodity_id.ToString());
					_parts_common_label.SetLabel(mSkill.name);
					return;
				case CommodityType.m_equip:
					MEquip mEquip = DatabaseHelper.GetMEquipById(mNormalRewardsList[0].commodity_id.ToString());
					_parts_common_label.SetLabel(mEquip.name);
					return;
				case CommodityType.m_item:
				case CommodityType.m_staminafull:
				case CommodityType.m_medal:
					MItem mItem = DatabaseHelper.GetMItem(mNormalRewardsList[0].commodity_id);
					_parts_common_label.SetLabel(mItem.name);
					break;
			}
		});

		UIButtonExtension.SetOnClick(_UIButtonDic["btn_Run"], () =>
		{
		    SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 5, 0f, false, -1, 0.5f);

            // The reward screen's gMode is set before GoToOther, so that screen opens in
            // contribute reward mode.
            parts_body_reward.gMode = parts_body_reward.Mode.contribute_ranking_reward;
            SingletonMonoBehaviour<TownUIManager>.instance.GoToOther("UIReward", null, () =>
            {
                SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(() =>
                {
                    // gMode is set before reopening, so parts_body_ranking's first update restores
                    // the contribute layout. Title and info are reapplied here because
                    // ContributeRanking does not set them.
                    parts_body_ranking.gMode = parts_body_ranking.Mode.contribute_ranking;
                    SingletonMonoBehaviour<TownUIManager>.instance.GoToOther("UIRanking", null, () =>
                    {
                        SingletonMonoBehaviour<TownUIManager>.instance.SetTitle(parts_body_ranking.koukendoRankingTitle);
                        SingletonMonoBehaviour<TownUIManager>.instance.SetInfo(parts_body_ranking.koukendoRankingInfo);
                        // Back from the restored screen goes to the ranking top rather than
                        // closing it.
                        SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(() =>
                        {
                            parts_body_ranking.instance.ToTop();
                        });
                    });
                });
            });

        }, false);
	}
}
