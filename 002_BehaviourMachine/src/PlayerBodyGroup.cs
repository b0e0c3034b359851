/*
 * Player hurtbox that resolves an enemy weapon's hit into damage and a reaction. OnDamage lets the
 * player's OnOwnDamageEvents adjust the values, computes damage using the wave's min_damage, and
 * rolls critical and evasion. It then reports the damage, triggers hit stop on the enemy, notifies
 * SkillManager and applies knockback.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PlayerBodyGroup : BodyCollGroup
{
	public PlayerCharacter _Player;

	protected override List<BodyCollGroup> managedList
	{
		get
		{
			return BattleCollManager.gPlayerBodyList;
		}
	}

	public override BattleCharacter BattleCharacter
	{
		get
		{
			return this._Player;
		}
	}

	private void Awake()
	{
		if (this._Player == null)
		{
			this._Player = this.transform.GetComponentFromParent<PlayerCharacter>();
		}
	}

	public override void OnDamage(AttackValues attackValues, WeaponCollGroup weaponCollGroup, ActionFactor factor)
	{
		EnemyWeaponGroup enemyWeaponGroup = weaponCollGroup as EnemyWeaponGroup;
		EnemyCharacter enemyCharacter = enemyWeaponGroup._EnemyCharacter;
		this._Player.OnOwnDamageEvents.RunModifyParameters(ref attackValues, ref this._Player._BattleParam, this._Player, enemyCharacter, false);
		SkillElementType skillElementType = SkillElementType.None;
		// The wave's min_damage goes to GetDamage as its third argument, where EnemyBodyGroup
		// passes 1.
		float damage = enemyCharacter._mQuestMapBattleWaveEnemy.min_damage;
		float hitDamage = this._Player._BattleParam.GetDamage(attackValues, ref skillElementType, damage);
		BattleDamageType damageType = this.CheckHitEffect(skillElementType, weaponCollGroup._HitEffect);
		BattleHitType hitType = BattleHitType.none;
		// Critical, capped at 1000, and evasion, capped at 300, are rolled against 0..999. A
		// critical of 250 gives 25% and doubles damage; a miss zeroes damage and drops the
		// reaction.
		float criticalChance = enemyCharacter._BattleParam.critical;
		if (criticalChance > 1000f)
		{
			criticalChance = 1000f;
		}
		if (UnityEngine.Random.Range(0, 1000) < criticalChance)
		{
			hitType = BattleHitType.critical;
			hitDamage *= 2f;
		}
		float avoidChance = this._Player._BattleParam.avoid;
		bool applyReaction = true;
		if (avoidChance > 300f)
		{
			avoidChance = 300f;
		}
		if (UnityEngine.Random.Range(0, 1000) < avoidChance)
		{
			hitType = BattleHitType.miss;
			hitDamage = 0f;
			applyReaction = false;
		}
		// Unlike on enemies, this flag also drops the reaction.
		if (this._Player._SkillRelatedInfo.received_damage_0)
		{
			hitDamage = 0f;
			applyReaction = false;
		}
		this._Player.OnOwnDamageEvents.RunModifyDamageValue(ref hitDamage, this._Player, enemyCharacter, false);
		bool wasAlive = !this._Player._isDead;
		this._Player.SetLastDamageAndTarget((int)hitDamage, enemyCharacter, false);
		this._Player.CallOnDamage((int)hitDamage, weaponCollGroup._HitPos, damageType, hitType);
		enemyCharacter.HitStopFx(hitType);
		if (hitDamage > 0f && hitType != BattleHitType.miss && wasAlive)
		{
			SingletonMonoBehaviour<SkillManager>.instance.OnDamage(this._Player, enemyCharacter);
		}
		if (applyReaction)
		{
			if (!factor.isValid)
			{
				factor = ActionFactor.defaultValue;
			}
			// Stagger and down are the enemy's power times factor.reaction, truncated. Knockback
			// is applied directly in thousandths, signed by the enemy's direction.
			BattleParam battleParam = enemyCharacter._BattleParam;
			int stagger = (int)(battleParam.stagger_atk * factor.reaction);
			int down = (int)(battleParam.down_atk * factor.reaction);
			this._Player.AddReaction((short)(factor.knock_back_move * enemyCharacter._direction * 1000f), (short)(factor.knock_back_time * 1000f), stagger, down, factor.downPermit, factor.rapidStun, factor.blownType, UnityEngine.Random.Range(0, 100));
		}
	}
}
