/*
 * Enemy attack hitbox that turns a hit on a player body into damage and effects. On enable it
 * picks the ActionFactor for the enemy's current state, unless SetFactor supplied one. On a hit it
 * accepts only the local, intruded player whose movement is not overwritten, and runs the base
 * target filter. It then may clear the player's guard, end counter-attacker status and roll a bad
 * status, and finally passes AttackValues built from the enemy's BattleParam to the body's
 * OnDamage.
 */
using System;
using UnityEngine;


public class EnemyAtk : HitComponent
{
	private ActionFactor _factor = new ActionFactor(string.Empty);

	public BehaviourMachine.StateMachine _fsm;

	public EnemyCharacter _EnemyCharacter;

	public bool _DeactivateOnStart;

	public bool noRegetActionFactor;

	/// <summary>あたり判定のみを適用したい場合</summary>
	[Tooltip("あたり判定のみを適用したい場合")]
	public bool onHitCheckOnly;

	/// <summary>
	/// Setting a factor also sets noRegetActionFactor, so later OnEnable calls keep this factor
	/// instead of looking one up by state name.
	/// </summary>
	public ActionFactor SetFactor
	{
		set
		{
			this.noRegetActionFactor = true;
			this._factor = value;
		}
	}

	public virtual void Awake()
	{
		if (this._DeactivateOnStart)
		{
			base.gameObject.SetActive(false);
		}
		if (this._EnemyCharacter == null)
		{
			this._EnemyCharacter = base.gameObject.GetComponentFromParent<EnemyCharacter>();
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (!this.noRegetActionFactor)
		{
			// Bosses are looked up by their child state machine's enabled state name, and other
			// enemies by the enabled state of _fsm. With no enabled state, the previous factor is
			// kept and an error is logged.
			if (this._EnemyCharacter is BossCharacter)
			{
				this._factor = this._EnemyCharacter._ActionFactorSet[this._EnemyCharacter._ChildFsmEnabledStateName];
			}
			else
			{
				BehaviourMachine.InternalStateBehaviour enabledState = this._EnemyCharacter._fsm.enabledState;
				if (enabledState != null)
				{
					this._factor = this._EnemyCharacter._ActionFactorSet[enabledState.stateName];
				}
				else
				{
					Debug.LogError("can't find action factor because enabledState is null.", base.gameObject);
				}
			}
		}
	}

	public override void OnHit(BodyCollGroup aBodyCollGroup)
	{
		PlayerBodyGroup playerBodyGroup = aBodyCollGroup as PlayerBodyGroup;
		PlayerCharacter player = playerBodyGroup._Player;
		if (!player.isMe)
		{
			return;
		}
		if (!player._Intruded)
		{
			return;
		}
		if (player.isMoveOverwritted)
		{
			return;
		}
		base.OnHit(aBodyCollGroup);
		// _isAtkTarget was just set by the base filter. onHitCheckOnly stops here, so the hit is
		// recorded without damage.
		if (!this._isAtkTarget || aBodyCollGroup == null || player._isDown || this.onHitCheckOnly)
		{
			return;
		}
		if (this._factor.guardBreak)
		{
			player._isGuard = false;
		}
		EnemyCharacter enemyCharacter = (this._WeaponCollGroup as global::EnemyWeaponGroup)._EnemyCharacter;
		if (enemyCharacter.isCounterAttacker)
		{
			SingletonMonoBehaviour<EnemyManager>.instance.InActiveCounterAttacker(enemyCharacter);
		}
		// A factor with no knockback at all gets 0.5 move and 0.1 time, written into _factor.
		if (this._factor.knock_back_move <= 0f && this._factor.knock_back_time <= 0f)
		{
			this._factor.knock_back_move = 0.5f;
			this._factor.knock_back_time = 0.1f;
		}
		global::EnemyWeaponGroup enemyWeaponGroup = this._WeaponCollGroup as global::EnemyWeaponGroup;
		int badStatusAtkType = enemyWeaponGroup.GetBadStatusAtkType();
		BadStatusType badStatusType = enemyWeaponGroup.GetBadStatusType();
		int abnomalRate = enemyWeaponGroup.GetAbnomalRate();
		// A bad status type of 0 means none is applied. Otherwise roll lies in 0..100 and the
		// status lands when abnomalRate plus the attack-minus-defence rate reaches it: rate 20,
		// attack 10 and defence 5 give 25, about one in four. The attack-minus-defence time goes
		// to the factory and the sync call as the duration offset.
		if (badStatusAtkType != 0)
		{
			float roll = UnityEngine.Random.Range(0f, 100f);
			float atkRate = enemyCharacter._BattleParam.badstatus_ratio.GetAtkRate(badStatusType);
			float defRate = player._BattleParam.badstatus_ratio.GetDefRate(badStatusType);
			if (abnomalRate + (atkRate - defRate) >= roll)
			{
				float atkTime = enemyCharacter._BattleParam.badstatus_ratio.GetAtkTime(badStatusType);
				float defTime = player._BattleParam.badstatus_ratio.GetDefTime(badStatusType);
				float timeOffset = atkTime - defTime;
				global::BaseBadStatus.factory(player, badStatusAtkType, timeOffset);
				player.CallOnBadStatusApplySync(badStatusAtkType, timeOffset);
			}
		}
		BattleParam battleParam = enemyCharacter._BattleParam;
		SkillElementType primaryType = battleParam.element.GetPrimaryType();
		AttackValues aAttackValues = new AttackValues(battleParam.atk, battleParam.spell_atk, this._factor.attack_motion, aBodyCollGroup.bodyFactor, primaryType, battleParam.element, false);
		aBodyCollGroup.OnDamage(aAttackValues, this._WeaponCollGroup, this._factor);
	}
}
