/*
 * Player weapon that registers by HitType. friend goes to player-to-player, opponent_friend to the
 * mixed list, and any other value to player-to-enemy.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerWeaponGroup : WeaponCollGroup
{
	public PlayerCharacter _PlayerCharacter;

	public override BattleCharacter _BattleCharacter
	{
		get
		{
			return this._PlayerCharacter;
		}
	}

	protected override List<WeaponCollGroup> managedList
	{
		get
		{
			switch (this.hitType)
			{
			default:
				return BattleCollManager.gPlayerToEnemyList;
			case WeaponCollGroup.HitType.friend:
				return BattleCollManager.gPlayerToPlayerList;
			case WeaponCollGroup.HitType.opponent_friend:
				return BattleCollManager.gPlayerToPlayerAndEnemyList;
			}
		}
	}
}
