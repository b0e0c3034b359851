/*
 * Player-side attack; a hit just appends the body group to the history list.
 */
using UnityEngine;

public class PlayerAttack : AttackComponent
{
	EnemyCharacter _enemy;

	public override void OnHit(Body aBody)
	{
		_HitBodyGroupHistoryList.Add(aBody.group);
	}
}
