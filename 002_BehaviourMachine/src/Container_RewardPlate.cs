/*
 * Fills one reward plate in the exercise hall reward list with a level label, an optional title
 * name, a weapon icon and up to six item icons. AwakeRun must run first: it collects the six
 * parts_all_icon children named parts_all_icon_0 to parts_all_icon_5 and hides them. SetRewardItem
 * then shows one per reward, and SetCompIcon and SetNewIcon each show one badge and hide the
 * other.
 */
using UnityEngine;
using System.Collections.Generic;

public class Container_RewardPlate : UIParts2 
{
	public GameObject swordIcon;
	public GameObject hammerIcon;
	public GameObject lanceIcon;
	public GameObject knuckleIcon;
	public GameObject wandIcon;
	
	public UILabel weaponLvLabel;
	public UILabel titleNameLabel;
	
	public GameObject compIcon;
	public GameObject newIcon;
	public GameObject gridItem;
	
	private List<parts_all_icon> cardIconList = new List<parts_all_icon>();
	
	protected override void AwakeRun()
	{
		base.AwakeRun();
		for(int i = 0; i < 6; i++)
		{
			this.cardIconList.Add(this.GetParts<parts_all_icon>("parts_all_icon_" + i.ToString()));
			this.cardIconList[ i ].SetActiveTransition(false);
		}
		
	}
	
	public void SetRewardPlate(MWeaponSkillReward mWeaponSkillReward)
	{
		weaponLvLabel.text = mWeaponSkillReward.lv.ToString();
		
		// The title label is only written for title rewards; for any other commodity type it keeps
		// the text it already had.
		if(mWeaponSkillReward.commodity_type == (int)CommodityType.m_title)
		{
			titleNameLabel.text = "称号\n「" + GetIconAndName.GetItemName(mWeaponSkillReward.commodity_type,mWeaponSkillReward.commodity_id) + "」";
		}
		// The icon follows the shared static WEAPON_ID, not the reward, and is only switched on,
		// so an icon turned on earlier stays on.
		switch(parts_exercise_hall_reward_list.WEAPON_ID)
		{
		case (int)EquipType.SWORD:
            swordIcon.SetActive(true);
			break;
		case (int)EquipType.LANCE:
            lanceIcon.SetActive(true);
			break;
		case (int)EquipType.KNUCKLE:
            knuckleIcon.SetActive(true);
			break;
		case (int)EquipType.HAMMER:
            hammerIcon.SetActive(true);
			break;
		case (int)EquipType.WAND:
			wandIcon.SetActive(true);
			break;
		default:
			break;
		}
	}
	
	public void SetCompIcon()
	{
		compIcon.SetActive(true);
		newIcon.SetActive(false);
	}
	public void SetNewIcon()
	{
		compIcon.SetActive(false);
		newIcon.SetActive(true);
	}
	
	public void SetRewardItem(List<MWeaponSkillReward> rewardList)
	{
		// Reward i goes into icon slot i, so rewardList may hold at most six entries; slots past
		// its count stay hidden.
		for(int i = 0; i < rewardList.Count; i++)
		{
            this.cardIconList[ i ].gameObject.SetActive ( true ) ;
            this.cardIconList[ i ].SetCommodity(rewardList[i].commodity_type, rewardList[i].commodity_id,string.Empty);
            this.cardIconList[ i ].SetLabel("x" + rewardList[i].commodity_num.ToString());
            this.cardIconList[ i ].SetButtonCollisionActivate (false);
		}
	}
}
