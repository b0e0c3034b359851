/*
 * Builds the reward list for one weapon skill. On its first update it loads the reward rows for
 * the static WEAPON_ID, groups them by level, and creates one plate per level up to one past
 * WEAPON_SKILL_NOW_LV. Both statics must already hold the weapon and its current level when that
 * first update runs. The widget stays invisible while the plates are created. A coroutine then
 * resets the scroll view after half a second and fades the widget in. Disabling destroys the
 * created plates.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class parts_exercise_hall_reward_list : UIParts2 {

	public static int WEAPON_ID = 0;
	public static int WEAPON_SKILL_NOW_LV;
	public UIGrid rewardGrid;
	public GameObject rewardItem;
	public List<MWeaponSkillReward> weaponSkillReward;
	public UIScrollView rewardScrollView;
	public UIWidget uiWidget;

	protected override void OnUpdateFirstRun ()
	{
		base.OnUpdateFirstRun ();
		uiWidget.alpha = 0;

		var query = DatabaseHelper.GetWeaponSkillReward (WEAPON_ID);
		weaponSkillReward = new List<MWeaponSkillReward> (query);
		// Reversing the rows before grouping sets the order in which levels are added to the
		// dictionary, and so the order in which plates are created.
		weaponSkillReward.Reverse ();
		// drawLv is the current level plus the next one. For example, current level 3 gives drawLv
		// 4: levels 1 to 3 get the complete icon and level 4 gets the new icon.
		int drawLv = WEAPON_SKILL_NOW_LV + 1;
		List<GameObject> iconList = new List<GameObject>();

		Dictionary<int,List<MWeaponSkillReward>> weaponReward = new Dictionary<int, List<MWeaponSkillReward>> ();
		foreach (var data in weaponSkillReward) {
			if (!weaponReward.ContainsKey(data.lv)) {
				weaponReward.Add(data.lv, new List<MWeaponSkillReward>());
			}
			weaponReward [data.lv].Add (data);
		}

		foreach(var data in weaponReward){
			if(data.Key <= drawLv){
				GameObject rewardItemClone = Instantiate(rewardItem);
				iconList.Add(rewardItemClone);
				rewardItemClone.SetActive(true);
				rewardItemClone.transform.parent = rewardGrid.gameObject.transform;
				rewardItemClone.transform.localScale = Vector3.one;
				var rewardPlate = rewardItemClone.GetComponent<Container_RewardPlate>();
				MWeaponSkillReward topData;
				List<MWeaponSkillReward> restData = new List<MWeaponSkillReward> ();
				foreach (var rewardDatas in data.Value) {	
					 // Title rows fill the plate's main slot. Every other commodity type goes into
					 // restData for SetRewardItem. A level with no title row only gets
					 // SetRewardItem.
					 if (rewardDatas.commodity_type == (int)CommodityType.m_title) {
						topData = rewardDatas;
						rewardPlate.SetRewardPlate (topData);
						if (data.Key < drawLv) {
							rewardPlate.SetCompIcon ();
						} else {
							rewardPlate.SetNewIcon ();
						}
					} else {
						restData.Add (rewardDatas);
					}
				}
				rewardPlate.SetRewardItem (restData);
			}
		}

		rewardGrid.repositionNow = true;
		rewardGrid.repositionNow = false;
		StartCoroutine(ResetPosition());
	}

	protected override void OnDisableRun ()
	{
		//既存のリソースはDestroy
		var childCount = rewardGrid.gameObject.transform.childCount;
		for (int i = 0; i < childCount; i++) {
			Transform childTransform;
			childTransform = rewardGrid.gameObject.transform.GetChild (i);
			if (childTransform != null) {
				Destroy (childTransform.gameObject);
			}
		}

	}

	IEnumerator ResetPosition()
	{
		yield return new WaitForSeconds (0.5f);
		rewardScrollView.ResetPosition ();
		// LeanTween fades alpha from 0 to 1 over 0.15 seconds, so the list appears only after the
		// scroll reset.
		LeanTween.value (gameObject, (val) => {
			uiWidget.alpha = val;
		}, 0, 1, 0.15f);
	}

}
