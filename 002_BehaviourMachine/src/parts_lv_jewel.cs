/// <summary>
/// Shows an equip's level, exp bars and remaining power-up count before and after a pending
/// power-up. The level reached with the added exp comes from the level pattern table. If that
/// differs from the current level, it is capped at the max and shown in the highlight colour;
/// otherwise the current level shows in white, and _Level stays 0. Bars are exp within the current
/// level over that level's span: min 100, max 200, exp 150 and 80 gained give 0.5 and 1.3. The
/// remaining count is the limit minus the used count minus aUseJewel, coloured as an error at zero
/// and highlighted when jewels are spent.
/// </summary>
public class parts_lv_jewel : UIParts2
{
	public int _LevelMax;

	public int _Level;

	public bool isLevelMax
	{
		get
		{
			return this._Level == this._LevelMax;
		}
	}

	public void SetNextExp(TUserEquip aTUserEquip, int aGetExp, int aUseJewel)
	{
		TUserEquip tUserEquipByTransactionId = UserDataManager.GetTUserEquipByTransactionId(aTUserEquip.id);
		int lv = tUserEquipByTransactionId.EquipLv.lv;
		this._LevelMax = tUserEquipByTransactionId.Equip.max_lv;
		MEquipLv mequipLevelByLVPattern = DatabaseHelper.GetMEquipLevelByLVPattern(aTUserEquip.Equip.lv_pattern, tUserEquipByTransactionId.exp + aGetExp, true);
		this._Level = 0;
		string text;
		if (mequipLevelByLVPattern.lv != lv)
		{
			this._Level = mequipLevelByLVPattern.lv;
			if (this._Level > this._LevelMax)
			{
				this._Level = this._LevelMax;
			}
			text = "[" + SingletonMonoBehaviour<TownUIManager>.instance._ColorChange.ToHex() + "]" + this._Level.ToString() + "[ffffff]/";
			text += this._LevelMax.ToString();
		}
		else
		{
			text = "[ffffff]" + lv.ToString() + "/" + this._LevelMax.ToString();
		}
		this._UILabelDic["lbl_lv_val"].text = text;
		int levelExpRange = tUserEquipByTransactionId.EquipLv.max_exp - tUserEquipByTransactionId.EquipLv.min_exp;
		int expInLevel = tUserEquipByTransactionId.exp - tUserEquipByTransactionId.EquipLv.min_exp;
		float barValue = (float)expInLevel / levelExpRange;
		float barValueAfter = (float)(expInLevel + aGetExp) / levelExpRange;
		if (lv == this._LevelMax)
		{
			this._UILabelDic["lbl_next_val"].text = "-";
		}
		else
		{
			int expToNext = tUserEquipByTransactionId.EquipLv.max_exp + 1 - tUserEquipByTransactionId.exp;
			this._UILabelDic["lbl_next_val"].text = expToNext.ToString();
		}
		this._UISliderDic["sld_exp_bar"].value = barValue;
		this._UISliderDic["sld_exp_bar_after"].value = barValueAfter;
		int remainingBoosts = tUserEquipByTransactionId.Equip.powerup_count - tUserEquipByTransactionId.powerup_count - aUseJewel;
		string jewelText;
		if (remainingBoosts == 0)
		{
			jewelText = "[" + SingletonMonoBehaviour<TownUIManager>.instance._ColorError.ToHex() + "]";
		}
		else if (aUseJewel == 0)
		{
			jewelText = "[ffffff]";
		}
		else
		{
			jewelText = "[" + SingletonMonoBehaviour<TownUIManager>.instance._ColorChange.ToHex() + "]";
		}
		jewelText += remainingBoosts.ToString();
		this._UILabelDic["lbl_jewel_val"].text = jewelText;
	}
}
