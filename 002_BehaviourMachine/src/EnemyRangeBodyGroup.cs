/*
 * Enemy body that deals no damage; a hit only decides whether a fixed event goes to the enemy's
 * state machine. Both overloads use the same gate. The enemy must not be guarding, frozen, stunned
 * or dead. Its enabled state name must contain IDLE, RUN, WALK or SNEAK. The hitting weapon, or
 * the player's main weapon, must be long range while the enemy has a guard.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyRangeBodyGroup : EnemyBodyGroup
{
	protected override List<BodyCollGroup> managedList
	{
		get
		{
			return BattleCollManager.gEnemyBodyList;
		}
	}

	public override BattleCharacter BattleCharacter
	{
		get
		{
			return this._Enemy;
		}
	}

	public override void OnDamage(AttackValues aAttackValues, WeaponCollGroup aWeaponCollGroup, ActionFactor factor)
	{
		if (this._Enemy._isGuard)
		{
			return;
		}
		if (this._Enemy.isFreezing)
		{
			return;
		}
		if (this._Enemy.isStunning)
		{
			return;
		}
		if (this._Enemy._isDead)
		{
			return;
		}
		string stateName = this._Enemy._fsm.enabledState.stateName;
		// Names are upper-cased first, so a state named "EnemyRun01" passes through its RUN part.
		if (!stateName.ToUpper().Contains("IDLE") && !stateName.ToUpper().Contains("RUN") && !stateName.ToUpper().Contains("WALK") && !stateName.ToUpper().Contains("SNEAK"))
		{
			return;
		}
		PlayerWeaponGroup playerWeaponGroup = aWeaponCollGroup as PlayerWeaponGroup;
		if (playerWeaponGroup.atkType == AtkType.long_range && this._Enemy._haveGuard)
		{
			this._Enemy._fsm.SendEvent(-131444903);
		}
	}

	public override void OnDamage(AttackValues attackValues, PlayerCharacter player, ActionFactor factor, BattleDamageType damageType = BattleDamageType.beated)
	{
		if (this._Enemy._isGuard)
		{
			return;
		}
		if (this._Enemy.isFreezing)
		{
			return;
		}
		if (this._Enemy.isStunning)
		{
			return;
		}
		if (this._Enemy._isDead)
		{
			return;
		}
		string stateName = this._Enemy._fsm.enabledState.stateName;
		if (!stateName.ToUpper().Contains("IDLE") && !stateName.ToUpper().Contains("RUN") && !stateName.ToUpper().Contains("WALK") && !stateName.ToUpper().Contains("SNEAK"))
		{
			return;
		}
		PlayerWeaponGroup mainWeaponGroup = player._MainWeaponGroup;
		if (mainWeaponGroup.atkType == AtkType.long_range && this._Enemy._haveGuard)
		{
			this._Enemy._fsm.SendEvent(-131444903);
		}
	}
}
