/*
 * Player weapon that moves itself to the ALLY_WEAPON layer when enabled and queues its contacts in
 * the player weapon hit list.
 */
using UnityEngine;

public class PlayerWeapon : Weapon
{
	void OnEnable()
	{
		int layer = LayerMask.NameToLayer("ALLY_WEAPON");
		gameObject.layer = layer;
	}

	protected override void AddToHitCollList(BattleCollision aBattleCollision)
	{
		_BattleCollisionManager._PlayerWeaponHitList.Add(new HitColls(this, aBattleCollision));
	}
}
