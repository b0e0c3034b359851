/*
 * Reward popup for a weapon skill level. SetItem finds the reward row whose commodity id matches
 * the title id and sets the header for that row's weapon type and level. It then lists every
 * reward row with the same level and type in the grid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class dialog_body_exercise_hall_reward : UIParts2 {

	public UISprite headerWeaponIcon;
	public UILabel headerWeaponTextLabel;
	public UILabel headerWeaponLvLabel;
	public UIGrid popUpRewardGrid;
	public GameObject PopUpRewardItem;

	private System.Collections.Generic.IList<MWeaponSkillReward> mWeaponSkillReward;

	protected override void AwakeRun(){
		base.AwakeRun();
		// The reward table is loaded once on awake and scanned on every SetItem call.
		mWeaponSkillReward = DatabaseHelper.GetWeaponSkillReward();
	}

	public void SetItem(int titleId){
		// If no row matches, type and lv stay 0. If the matched type has no case, type stays 0.
		// The second pass then lists rows with those values.
		int type = 0;
		int lv = 0;

		foreach (var data in mWeaponSkillReward) {
			if (data.commodity_id == titleId) {
				lv = data.lv;

				// Existing grid children are destroyed for each matching row. With several
				// matches, the last one decides the header.
				foreach (Transform child in popUpRewardGrid.transform) {
					Object.Destroy (child.gameObject);
				}

				switch (data.type) {
				case (int)EquipType.SWORD:
					type = (int)EquipType.SWORD;
					headerWeaponIcon.spriteName = "icon_wp_sword";
					headerWeaponTextLabel.text = "「剣」熟練";
					headerWeaponLvLabel.text = "Lv" + lv.ToString ();
					break;
				case (int)EquipType.LANCE:
					type = (int)EquipType.LANCE;
					headerWeaponIcon.spriteName = "icon_wp_spear";
					headerWeaponTextLabel.text = "「槍」熟練";
					headerWeaponLvLabel.text = "Lv" + lv.ToString ();
					break;
				case (int)EquipType.KNUCKLE:
					type = (int)EquipType.KNUCKLE;
					headerWeaponIcon.spriteName = "icon_wp_knuckle";
					headerWeaponTextLabel.text = "「拳」熟練";
					headerWeaponLvLabel.text = "Lv" + lv.ToString ();
					break;
				case (int)EquipType.HAMMER:
					type = (int)EquipType.HAMMER;
					headerWeaponIcon.spriteName = "icon_wp_hammer";
					headerWeaponTextLabel.text = "「ハンマー」熟練";
					headerWeaponLvLabel.text = "Lv" + lv.ToString ();
					break;
				case (int)EquipType.WAND:
					type = (int)EquipType.WAND;
					headerWeaponIcon.spriteName = "icon_wp_staff";
					headerWeaponTextLabel.text = "「杖」熟練";
					headerWeaponLvLabel.text = "Lv" + lv.ToString ();
					break;
				default:
					break;
				}
			}
		}

		foreach (var data in mWeaponSkillReward) {
			if (data.lv == lv && data.type == type) {
				GameObject item = Instantiate (PopUpRewardItem) as GameObject;

				PopUpRewardItemSet popUpRewardItemSet = item.GetComponent<PopUpRewardItemSet> ();
				popUpRewardItemSet.SetItemName (data.commodity_type, data.commodity_id);
				popUpRewardItemSet.SetItemTexture (data.commodity_type, data.commodity_id, data.commodity_num);

				// Assigning the parent keeps world scale, so local scale is reset to one
				// afterwards.
				item.transform.parent = popUpRewardGrid.transform;
				item.transform.localScale = new Vector3 (1f, 1f, 1f);

				popUpRewardGrid.repositionNow = true;
				popUpRewardGrid.repositionNow = false;
			}
		}
	}
}
