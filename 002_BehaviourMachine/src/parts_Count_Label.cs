/*
 * Each update shows the local player's dodge count over the shared static maxCount, as whole
 * numbers, in the label named "lbl".
 */
using UnityEngine;

public class parts_Count_Label : UIParts2 {

	public static int maxCount = 0;
	protected override void UpdateRun()
	{
		base.UpdateRun();
		if( PlayerCharacter.LocalPlayer != null && _UILabelDic.ContainsKey("lbl") )
		{
			_UILabelDic["lbl"].text = PlayerCharacter.LocalPlayer.DodgeCount.ToString("D0") + "/" + maxCount.ToString("D0");
		}
	}
}
