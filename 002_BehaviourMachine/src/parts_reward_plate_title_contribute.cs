/// <summary>
/// Shows a required point total on a reward plate title. The frame mode picks which colour the
/// swt_color switcher activates and which of the three matching labels receives the number.
/// </summary>
public class parts_reward_plate_title_contribute : UIParts2 
{
	public enum FrameMode
	{
		gold,
		silver,
		bronze,
	}

	public FrameMode _FrameMode;

	public void SetLabel(FrameMode aFrameMode, int aPoints)
	{
		switch(aFrameMode)
		{
			case FrameMode.gold:
				_SwitcherRootDic["swt_color"].Activate("flame_gold");
				_UILabelDic["lbl_cont_gold"].text = aPoints.ToString();
				break;
				
			case FrameMode.silver:
				_SwitcherRootDic["swt_color"].Activate("flame_shilver");
				_UILabelDic["lbl_cont_shilver"].text = aPoints.ToString();
				break;
				
			case FrameMode.bronze:
				_SwitcherRootDic["swt_color"].Activate("flame_bronze");
				_UILabelDic["lbl_cont_bronze"].text = aPoints.ToString();
				break;
		}
	}
}
