/*
 * Power-up confirmation body. Parts cached on awake show the target equipment, the material with
 * its count, experience and gold, and the next level from the gained experience and jewel cost.
 */
using UnityEngine;

public class dialog_body_equip_power_up_confirm : UIParts2 {

	public parts_equip_icon _parts_equip_icon;
	public parts_material_icon _parts_material_icon;
	public parts_exp_gold _parts_exp_gold;
	public parts_lv_jewel _parts_lv_jewel;

	protected override void AwakeRun()
	{
		base.AwakeRun();
		_parts_equip_icon = GetParts<parts_equip_icon>("parts_equip_icon");
		// Both icons have button collision turned off, so tapping them does nothing here.
		_parts_equip_icon.SetButtonCollisionActivate(false);
		_parts_material_icon = GetParts<parts_material_icon>("parts_material_icon");
		_parts_material_icon.SetButtonCollisionActivate(false);
		_parts_exp_gold = GetParts<parts_exp_gold>("parts_exp_gold");
		_parts_lv_jewel = GetParts<parts_lv_jewel>("parts_lv_jewel");
	}

	public void SetBody( TUserEquip aTUserEquip, MMaterial aMMaterial, int aUseMaterialNum, int aGetExp, int aUseGold, int aUseJewel ) {

		_parts_equip_icon.SetTUserEquip(aTUserEquip, false);
		_parts_equip_icon.SetShowLabel(false);
		_parts_material_icon.SetMMaterial(aMMaterial);
		// The count is shown with an x prefix, so 3 appears as x3.
		_parts_material_icon.SetLabel("x"+aUseMaterialNum);
		_parts_exp_gold.SetExpGoldLabel(aGetExp, aUseGold);
		_parts_lv_jewel.SetNextExp(aTUserEquip, aGetExp, aUseJewel);

	}


}
