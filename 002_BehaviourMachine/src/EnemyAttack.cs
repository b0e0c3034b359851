/*
 * Enemy-side attack; a hit only records the struck body group in the history list.
 */
using UnityEngine;

public class EnemyAttack : AttackComponent
{
	public override void OnHit(Body aBody)
	{
		_HitBodyGroupHistoryList.Add(aBody.group);
	}
}
