/*
 * Draws a row of five rarity slots: slots beyond aMaxRare are hidden, the rest start in the off
 * state, and the first aRare slots are then switched on.
 */
using UnityEngine;


/**
	parts_rare
*/
public class parts_rare
	: UIParts2 {
	

	public int _Rare;
	public int _MaxRare;

	/** コンストラクタ */
	public parts_rare(){}

	
	public void SetRare (int aRare  ,int aMaxRare ) {

		_Rare = aRare;
		_MaxRare = aMaxRare;

		for ( int i = 0;i < 5;i++ ) {
			if ( i < _MaxRare ) {
				_SwitcherRootDic[  "rare" + (i+1)  ].Activate( "off" );
			}else {
				_SwitcherRootDic[  "rare" + (i+1)  ].gameObject.SetActive( false );
			}
		}

		// For example, SetRare(3, 4) hides rare5, leaves rare4 off and switches rare1 to rare3 on.
		for ( int i = 0;i < _Rare;i++ ) {
			_SwitcherRootDic[  "rare" + (i+1)  ].Activate( "on" );
		}
	}

}
