/*
 * Enemy body whose damage hook passes damage through unchanged, with a private random guard check.
 */
using System;
using UnityEngine;

[Obsolete("リザードマンイベントを作成したのでそちらに処理を移植したので削除予定")]
public class LizardmanBodyGroup : EnemyBodyGroup
{
	public int guardPercent = 60;

	public float damageFactor = 0.3f;

	protected override float OtherDamageProcess(float damage)
	{
		return damage;
	}

	private bool GuardValidate()
	{
		if (this._Enemy._isGuard)
		{
			return false;
		}
		if (this._Enemy.isFreezing)
		{
			return false;
		}
		if (this._Enemy.isStunning)
		{
			return false;
		}
		if (this._Enemy._isDead)
		{
			return false;
		}
		string stateName = this._Enemy._fsm.enabledState.stateName;
		// In a state named with IDLE, RUN, WALK or SNEAK, the guard succeeds when a roll in 0..99
		// is below guardPercent, so 60 gives 60%.
		if (stateName.ToUpper().Contains("IDLE") || stateName.ToUpper().Contains("RUN") || stateName.ToUpper().Contains("WALK") || stateName.ToUpper().Contains("SNEAK"))
		{
			int roll = UnityEngine.Random.Range(0, 100);
			if (roll < this.guardPercent)
			{
				return true;
			}
		}
		return false;
	}
}
