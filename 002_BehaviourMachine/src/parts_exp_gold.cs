/// <summary>
/// Writes the gained exp and the gold cost with thousands separators, so 12345 becomes 12,345.
/// </summary>
public class parts_exp_gold : UIParts2
{
	public void SetExpGoldLabel(int aGetExp, int aUseGold)
	{
		this._UILabelDic["lbl_exp_val"].text = string.Format("{0:#,0}", aGetExp);
		this._UILabelDic["lbl_gold_val"].text = string.Format("{0:#,0}", aUseGold);
	}
}
