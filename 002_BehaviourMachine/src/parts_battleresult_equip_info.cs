/*
 * Fills a battle-result equipment entry from a user equipment record. The name and description
 * come from its master Equip, the level comes from EquipLv, and the skill-type label is always
 * hidden.
 */
using UnityEngine;

public class parts_battleresult_equip_info : UIParts2
{
	public MEquip _MEquip = null;
	public TUserEquip _TUserEquip = null;

	public void SetTUserEquip(TUserEquip aTUserEquip)
	{
		_TUserEquip = aTUserEquip;
		_MEquip = aTUserEquip.Equip;

		_UILabelDic["lbl_skill_name"].text = _MEquip.name;
		_UILabelDic["lbl_lv_val"].text = _TUserEquip.EquipLv.lv.ToString();

		_UILabelDic["lbl_skill_type"].gameObject.SetActive(false);

		_UILabelDic["lbl_description"].text = _MEquip.about;
	}
}
