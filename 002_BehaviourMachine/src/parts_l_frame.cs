/*
 * Writes the given text into the frame's lbl_sub_title_L label.
 */
using UnityEngine;

public class parts_l_frame : UIParts2
{
	public void SetLabel (string aLabel)
	{
		_UILabelDic["lbl_sub_title_L"].text = aLabel;
	}
}
