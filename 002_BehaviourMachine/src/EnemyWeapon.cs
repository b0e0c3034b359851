/*
 * Enemy weapon. It picks its physics layer by whether it also carries an EnemyBody, and queues its
 * contacts in the manager's enemy weapon hit list.
 */
using UnityEngine;

public class EnemyWeapon : Weapon
{
	void OnEnable()
	{
		if(gameObject.GetComponent<EnemyBody>())
		{
			int layer = LayerMask.NameToLayer("ENEMY_BODY_WEAPON");
			gameObject.layer = layer;
		}
		else
		{
			int layer = LayerMask.NameToLayer("ENEMY_WEAPON");
			gameObject.layer = layer;
		}
	}

	protected override void AddToHitCollList(BattleCollision aBattleCollision)
	{
		_BattleCollisionManager._EnemyWeaponHitList.Add(new HitColls(this, aBattleCollision));
	}
}
