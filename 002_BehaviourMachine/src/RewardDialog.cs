/*
 * Popup listing the rewards of one weapon skill level, found from a title id. Awake loads every
 * weapon skill reward once and hides the panel by setting its alpha to 0. SetItem fills the header
 * and grid, and OpeningEffect and ClosingEffect fade the panel in and out, each running an
 * optional callback when its tween ends.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class RewardDialog : SingletonMonoBehaviour<RewardDialog>
{
	public UISprite headerWeaponIcon;
	public UILabel headerWeaponTextLabel;
	public UILabel headerWeaponLvLabel;
	public UIGrid popUpRewardGrid;
	
	public GameObject PopUpRewardItem;

	/// <summary>
	/// Every weapon skill reward row, read in Awake and searched by both loops of SetItem.
	/// </summary>
	private IList<MWeaponSkillReward> mWeaponSkillReward;
	
	// Use this for initialization
	protected override void Awake()
	{
		base.Awake();
		
        this.mWeaponSkillReward = DatabaseHelper.GetWeaponSkillReward();
		this.gameObject.GetComponent<UIPanel>().alpha = 0f;
		// The dialog is moved to the world origin once, in Awake.
		this.transform.position = Vector3.zero;
	}
	
	private void OnEnable()
	{
		// Each time the object is enabled it starts fully transparent, so it stays hidden until
		// OpeningEffect runs.
		this.gameObject.GetComponent<UIPanel>().alpha = 0f;
	}

	/// <summary>
	/// If no reward has commodity_id equal to titleId, lv and weaponType stay 0, the grid keeps its
	/// old children, and only rows with lv 0 and type 0 are added.
	/// </summary>
	public void SetItem(int titleId)
	{
		int weaponType = 0;				// デフォルト値を設定
		int lv = 0;
		// Each reward whose commodity_id equals titleId clears the grid and rewrites the header;
		// when several match, the last one sets lv and weaponType.
		foreach(var titleData in mWeaponSkillReward)
		{
			if(titleData.commodity_id == titleId )
			{
				lv = titleData.lv;
				foreach(Transform child in this.popUpRewardGrid.transform){
					// Unity's Destroy takes effect at the end of the frame, so the old rows are
					// still present while the new ones are added below.
					GameObject.Destroy(child.gameObject);
				}

				switch(titleData.type)
				{
				case (int)EquipType.SWORD:weaponType = (int)EquipType.SWORD;
					headerWeaponIcon.spriteName = "icon_wp_sword";
					headerWeaponTextLabel.text = "「剣」熟練";
					headerWeaponLvLabel.text = "Lv" + lv.ToString();

					break;
				case (int)EquipType.LANCE:weaponType = (int)EquipType.LANCE;
					headerWeaponIcon.spriteName = "icon_wp_spear";
					headerWeaponTextLabel.text = "「槍」熟練";
					headerWeaponLvLabel.text = "Lv" + lv.ToString();
					break;
				case (int)EquipType.KNUCKLE:weaponType = (int)EquipType.KNUCKLE;	
					headerWeaponIcon.spriteName = "icon_wp_knuckle";
					headerWeaponTextLabel.text = "「拳」熟練";
					headerWeaponLvLabel.text = "Lv" + lv.ToString();
					break;
					case (int)EquipType.HAMMER:weaponType = (int)EquipType.HAMMER;	
					headerWeaponIcon.spriteName = "icon_wp_hammer";
					headerWeaponTextLabel.text = "「ハンマー」熟練";
					headerWeaponLvLabel.text = "Lv" + lv.ToString();
					break;
				case (int)EquipType.WAND:weaponType = (int)EquipType.WAND;	
					headerWeaponIcon.spriteName = "icon_wp_staff";
					headerWeaponTextLabel.text = "「杖」熟練";
					headerWeaponLvLabel.text = "Lv" + lv.ToString();
						break;
				// A type outside the five weapons leaves weaponType and the header as they were,
				// though lv is already updated.
				default:
					break;
				}
			}
		}
		// Lists every reward at the same level and weapon type, including the matched title
		// itself; a sword title at level 5 lists all level 5 sword rewards.
		foreach(var titleData in mWeaponSkillReward)
		{
			if(titleData.lv == lv && titleData.type == weaponType)
			{
				var rewardObj = GameObject.Instantiate(PopUpRewardItem)as GameObject;
				var setObj = rewardObj.GetComponent<PopUpRewardItemSet>();
				setObj.SetItemName(titleData.commodity_type,titleData.commodity_id);
				setObj.SetItemTexture(titleData.commodity_type,titleData.commodity_id,titleData.commodity_num);
				// The row is parented under the grid and its scale is reset to 1 before the grid
				// repositions.
				rewardObj.transform.parent = popUpRewardGrid.transform;
				rewardObj.transform.localScale = new Vector3(1f,1f,1f);
				popUpRewardGrid.repositionNow = true;
				popUpRewardGrid.repositionNow = false;
			}
		}
	}

	
	public void OpeningEffect(System.Action callback = null)
	{
		UIPanel panel = this.gameObject.GetComponent<UIPanel> ();
		panel.alpha = 0f;
		// Alpha goes from 0 to 1 over 0.15 seconds after a 0.08 second delay; the callback runs
		// when the tween completes.
		LeanTween.value(this.gameObject, (float val) => { panel.alpha = val; }, 0f, 1f, 0.15f).setDelay(0.08f).setOnComplete(() => { if(callback!=null)callback();});
		// The scale is set to 0.98 at once and is not animated.
		this.gameObject.transform.localScale = Vector3.one * 0.98f;
	}

	public void ClosingEffect(System.Action callback = null)
	{
		UIPanel panel = this.gameObject.GetComponent<UIPanel> ();
		// The fade always starts from alpha 1, whatever the panel's current alpha.
		LeanTween.value(this.gameObject, (float val) => { panel.alpha = val; }, 1f, 0f, 0.15f).setOnComplete(() => { if(callback!=null)callback();});
	}
}
