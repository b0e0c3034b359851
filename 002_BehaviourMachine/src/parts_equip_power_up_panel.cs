/// <summary>
/// Looks up its level/jewel and exp/gold child parts on every call, then passes the equip, gained
/// exp, gold cost and jewel use to them.
/// </summary>
public class parts_equip_power_up_panel : UIParts2
{
	public parts_lv_jewel _PartsLvJewel;
	public parts_exp_gold _PartsExpGold;

	public void SetEquipPowerUpPanel(TUserEquip aTUserEquip, int aGetExp, int aUseGold, int aUseJewel)
	{
		this._PartsLvJewel = this.GetParts<parts_lv_jewel>("parts_lv_jewel");
		this._PartsExpGold = this.GetParts<parts_exp_gold>("parts_exp_gold");
		this._PartsLvJewel.SetNextExp(aTUserEquip, aGetExp, aUseJewel);
		this._PartsExpGold.SetExpGoldLabel(aGetExp, aUseGold);
	}
}
