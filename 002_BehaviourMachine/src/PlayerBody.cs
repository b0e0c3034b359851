/*
 * Puts the body on the ALLY_BODY layer. When it touches an item-layer Coin, it removes the coin
 * and adds one to the battle coin count.
 */
using UnityEngine;

public class PlayerBody : Body
{
	void OnEnable(){
		gameObject.layer = LayerMask.NameToLayer("ALLY_BODY");
	}
	
	void OnTriggerEnter(Collider aColl){
		if( aColl.gameObject.layer == Constants.LAYER_ITEM_BODY ){
			Coin coin = aColl.gameObject.GetComponent<Coin>();
			if( coin != null ){
				coin.Remove();
				BattleCoinLabel.AddCount(1);
			}
		}
	}
}
