/*
 * Shows tUserEquip.EquipLv.lv for the parent's equipment.
 */
using UnityEngine;

public class UiControlLabelTUserEquipLv : UiControlLabelTUserEquip
{
	protected override void UpdateBoth()
	{
		_Value = tUserEquip.EquipLv.lv;

		base.UpdateBoth();
	}
}
