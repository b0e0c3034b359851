/// <summary>
/// Shows an exchange plate title: the required medal count goes into the label for the gold, silver
/// or bronze frame, which the swt_color switcher also activates. The four-argument SetLabel also
/// switches swt_limit to a now/max counter, e.g. 2 of 5 shows "2/5". The two-argument one shows the
/// no-limit label instead.
/// </summary>
public class parts_reward_plate_title_exchange : UIParts2
{
	public enum FrameMode
	{
		gold,
		silver,
		bronze,
	}

	public FrameMode _FrameMode;

	private void SetLabelSub(FrameMode aFrameMode, int aRequiredMedal)
	{
		switch(aFrameMode)
		{
			case FrameMode.gold:
				_SwitcherRootDic["swt_color"].Activate("flame_gold");
				_UILabelDic["lbl_ex_gold"].text = aRequiredMedal.ToString();
				break;

			case FrameMode.silver:
				_SwitcherRootDic["swt_color"].Activate("flame_shilver");
				_UILabelDic["lbl_ex_shilver"].text = aRequiredMedal.ToString();
				break;

			case FrameMode.bronze:
				_SwitcherRootDic["swt_color"].Activate("flame_bronze");
				_UILabelDic["lbl_ex_bronze"].text = aRequiredMedal.ToString();
				break;
		}
	}

	public void SetLabel(FrameMode aFrameMode, int aRequiredMedal, int aNow, int aMax)
	{
		SetLabelSub(aFrameMode, aRequiredMedal);

		_SwitcherRootDic["swt_limit"].Activate("lbl_num");
		_UILabelDic["lbl_num"].text = aNow.ToString() + "/" + aMax.ToString();
	}

	public void SetLabel(FrameMode aFrameMode, int aRequiredMedal)
	{
		_SwitcherRootDic["swt_limit"].Activate("lbl_no_limit");
		SetLabelSub(aFrameMode, aRequiredMedal);
	}
}
