/*
 * Every frame, scales uniformly to its world distance from its parent and copies the parent's
 * rotation.
 */
using UnityEngine;

public class WeaponTop : LordaVik {
	
	
	void LateUpdate () {
		transform.localScale = Vector3.one * Vector2.Distance( transform.position, transform.parent.position );
		transform.rotation = transform.parent.rotation;
	}//lu
}
