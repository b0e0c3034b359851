/*
 * Decomposition confirmation body that shows the chosen equipment's icon, with button collision
 * off, and a name label.
 */
using UnityEngine;
using System.Collections;

public class dialog_body_decomposition : UIParts2
{
	parts_equip_icon equip_icon;

	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();
		if (equip_icon == null) {
			equip_icon = GetParts<parts_equip_icon>("parts_equip_icon");
		}
	}

	public void SetBody(string name, TUserEquip selectTUserEquip)
	{
		// The lookup is repeated here so SetBody works even if it is called before the first
		// update.
		if (equip_icon == null) {
			equip_icon = GetParts<parts_equip_icon>("parts_equip_icon");
		}
		equip_icon.SetTUserEquip(selectTUserEquip, false);
		equip_icon.SetButtonCollisionActivate(false);
		_UILabelDic["lbl_CardName"].text = name;

	}
	private IEnumerator WaitFlame(System.Action action = null)
	{
		yield return 0;
		if (action != null){
			action();
		}
		yield return 0;
	}
}
