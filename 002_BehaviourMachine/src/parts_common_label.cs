/*
 * A UI part whose SetLabel writes a caller's text into its lbl_txt label.
 */
using UnityEngine;


/**
	parts_common_label
*/
public class parts_common_label
	: UIParts2 {
	
	public parts_common_label(){}

	
	public void SetLabel ( string aLabel ) {

		_UILabelDic[ "lbl_txt" ].text = aLabel;
	}

}
