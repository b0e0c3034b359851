/// <summary>
/// Shows a rank range on a reward plate title in the label for the chosen frame colour, with the
/// swt_color switcher showing the matching frame. Equal bounds give one number, so 3 and 3 show
/// "3", while 4 and 10 show "4~10".
/// </summary>
public class parts_reward_plate_title_rank : UIParts2 
{
	public enum FrameMode
	{
		gold,
		silver,
		bronze,
	}
	
	public FrameMode _FrameMode;
	
	public void SetLabel(FrameMode aFrameMode, int aRankFrom, int aRankTo)
	{
		string rankText;
		if(aRankFrom == aRankTo)
		{
			rankText = aRankFrom.ToString();
		}
		else
		{
			rankText = aRankFrom.ToString() + "~" + aRankTo.ToString();
		}

		switch(aFrameMode)
		{
			case FrameMode.gold:
				_SwitcherRootDic["swt_color"].Activate("flame_gold");
				_UILabelDic["lbl_lank_gold"].text = rankText;
				break;
				
			case FrameMode.silver:
				_SwitcherRootDic["swt_color"].Activate("flame_shilver");
				_UILabelDic["lbl_lank_shilver"].text = rankText;
				break;
				
			case FrameMode.bronze:
				_SwitcherRootDic["swt_color"].Activate("flame_bronze");
				_UILabelDic["lbl_lank_bronze"].text = rankText;
				break;
		}
	}
}
