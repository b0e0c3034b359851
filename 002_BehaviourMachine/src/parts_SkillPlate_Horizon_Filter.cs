/*
 * Toggles a skill plate filter between two tabs, each shown through a pair of switchers set "On"
 * and "Off". AwakeRun looks up the switchers and buttons, so it must run before the other methods.
 */
using System;
using UnityEngine;

public class parts_SkillPlate_Horizon_Filter : UIParts2
{
	private SwitcherRoot switcherEquipTab;

	private SwitcherRoot switcherNoEquipTab;

	private UIButton equipButton;

	private UIButton noEquipButton;

	protected override void AwakeRun()
	{
		base.AwakeRun();
		// Each lookup runs only while its field is still null, so a reference already set is kept.
		if (switcherEquipTab == null)
		{
			switcherEquipTab = _SwitcherRootDic["swt_SkillTub_01"];
		}
		if (switcherNoEquipTab == null)
		{
			switcherNoEquipTab = _SwitcherRootDic["swt_SkillTub_02"];
		}
		if (equipButton == null)
		{
			equipButton = _UIButtonDic["btn_equip_off"];
		}
		if (noEquipButton == null)
		{
			noEquipButton = _UIButtonDic["btn_no_equip_off"];
		}
		// The equip tab starts selected.
		switcherEquipTab.Activate("On");
		switcherNoEquipTab.Activate("Off");
	}

	public void SetEquipTab()
	{
		switcherEquipTab.Activate("On");
		switcherNoEquipTab.Activate("Off");
	}

	private void SetNoEquipTab()
	{
		switcherEquipTab.Activate("Off");
		switcherNoEquipTab.Activate("On");
	}

	public void SetButtonDelegate(Action equipButton, Action noEquipButton)
	{
		// The parameters shadow the button fields, hence `this.`. Each click runs the caller's
		// action before flipping the tabs.
		this.equipButton.SetOnClick(delegate
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);
			equipButton();
			SetEquipTab();
		});
		this.noEquipButton.SetOnClick(delegate
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);
			noEquipButton();
			SetNoEquipTab();
		});
	}
}
