/*
 * On enable, chooses the enemy layer according to whether an EnemyWeapon is also attached.
 */
using UnityEngine;

public class EnemyBody : Body
{
	void OnEnable(){
		if(gameObject.GetComponent<EnemyWeapon>()){
			gameObject.layer = LayerMask.NameToLayer("ENEMY_BODY_WEAPON");
		}
		else{
			gameObject.layer = LayerMask.NameToLayer("ENEMY_BODY");
		}
	}
}
