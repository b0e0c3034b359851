/*
 * Shows a caption and a gold amount. {0:#,0} groups digits by the current culture, so 1234567
 * becomes 1,234,567 and 0 stays 0.
 */
using UnityEngine;


/**
	parts_gold
*/
public class parts_gold
	: UIParts2 {
	
	public parts_gold(){}

	
	public void SetGold ( string aLabel , int aGold ) {

		_UILabelDic[ "lbl_gold_val" ].text = string.Format("{0:#,0}" , aGold);
		_UILabelDic[ "lbl_gold_txt" ].text = aLabel;
	}

}
