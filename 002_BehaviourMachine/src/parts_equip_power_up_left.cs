/// <summary>
/// Shows the left side of an equipment power-up screen: the chosen equip's icon, its name and a
/// panel of preview values. Each enable hides the icon and the panel and clears the held equip.
/// SetTUserEquip fetches the equip again by its transaction id, so the display uses the row
/// currently in the user data store. It then shows the icon and passes the gained exp, gold cost
/// and jewel use on to the panel.
/// </summary>
public class parts_equip_power_up_left : UIParts2
{
	public parts_equip_icon _PartsEquipIcon;

	public parts_equip_power_up_panel _PartsEquipPowerUpPanel;

	public TUserEquip _TUserEquip;

	protected override void AwakeRun()
	{
		base.AwakeRun();
		this._PartsEquipIcon = this.GetParts<parts_equip_icon>("parts_equip_icon");
		this._PartsEquipPowerUpPanel = this.GetParts<parts_equip_power_up_panel>("parts_equip_power_up_panel");
	}

	protected override void OnEnableRun()
	{
		base.OnEnableRun();
		this.Reset();
	}

	public void Reset()
	{
		this._PartsEquipIcon.SetActiveTransition(false, false);
		this._PartsEquipIcon.Reset();
		this._PartsEquipPowerUpPanel.SetActiveTransition(false, false);
		this._TUserEquip = null;
	}

	public void SetTUserEquip(TUserEquip aTUserEquip, int aGetExp, int aUseGold, int aUseJewel)
	{
		this._TUserEquip = UserDataManager.GetTUserEquipByTransactionId(aTUserEquip.id);
		this._PartsEquipIcon.SetActiveTransition(true, false);
		this._PartsEquipIcon.SetTUserEquip(this._TUserEquip, false);
		this._PartsEquipIcon.SetShowLabel(false);
		this._UILabelDic["lbl_name"].text = this._TUserEquip.Equip.name;
		this._PartsEquipPowerUpPanel.SetActiveTransition(true, false);
		this._PartsEquipPowerUpPanel.SetEquipPowerUpPanel(this._TUserEquip, aGetExp, aUseGold, aUseJewel);
	}
}
