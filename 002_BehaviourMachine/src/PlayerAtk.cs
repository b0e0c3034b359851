/*
 * Player attack hitbox that turns hits on enemy bodies into damage for the local player. Each
 * enable resets the hit counter, reads the ActionFactor for the player's current child state and
 * notifies the player. OnHit then targets the enemy and applies damage, combo and stage callbacks.
 * It ends the attack once hitMax hits land. Range bodies take a separate zero-damage path.
 */
using System;
using UnityEngine;

public class PlayerAtk : HitComponent
{
	private int _hitCount;

	private ActionFactor _factor;

	public bool _DeactivateOnStart = true;

	/// <summary>
	/// A negative hitMax places no limit on hits.
	/// </summary>
	public int hitMax = -1;

	public event Action<BodyCollGroup> _ReplacedOnHit;

	public virtual void Awake()
	{
		if (this._DeactivateOnStart)
		{
			base.gameObject.SetActive(false);
		}
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		this._hitCount = 0;
		PlayerWeaponGroup playerWeaponGroup = this._WeaponCollGroup as PlayerWeaponGroup;
		PlayerCharacter playerCharacter = playerWeaponGroup._PlayerCharacter;
		this._factor = playerCharacter._ActionFactorSet[playerCharacter._ChildFsmEnabledStateName];
		playerCharacter.RunOnPlayerAtkEnable();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		PlayerWeaponGroup playerWeaponGroup = this._WeaponCollGroup as PlayerWeaponGroup;
		PlayerCharacter playerCharacter = playerWeaponGroup._PlayerCharacter;
		playerCharacter.RunOnPlayerAtkDisable();
	}

	public override void OnHit(BodyCollGroup aBodyCollGroup)
	{
		base.OnHit(aBodyCollGroup);
		// Range bodies get zero attack with neutral factors and return before _isAtkTarget or the
		// local player is checked.
		if (aBodyCollGroup is EnemyRangeBodyGroup)
		{
			AttackValues aAttackValues = new AttackValues(0f, 0f, 1f, 1f, SkillElementType.None, Element.zero, true);
			aBodyCollGroup.OnDamage(aAttackValues, this._WeaponCollGroup, this._factor);
			return;
		}
		if (this._isAtkTarget && base.enabled)
		{
			PlayerWeaponGroup playerWeaponGroup = this._WeaponCollGroup as PlayerWeaponGroup;
			PlayerCharacter playerCharacter = playerWeaponGroup._PlayerCharacter;
			if (!(playerCharacter != PlayerCharacter.LocalPlayer))
			{
				if (!playerCharacter._isDead)
				{
					EnemyBodyGroup enemyBodyGroup = aBodyCollGroup as EnemyBodyGroup;
					EnemyCharacter enemy = enemyBodyGroup._Enemy;
					enemy._target = playerCharacter.gameObject;
					enemy._targetPlayerChara = playerCharacter;
					// A subscriber to _ReplacedOnHit takes over the rest of the hit once the enemy
					// target is set; no damage, combo or hit count follows here.
					if (this._ReplacedOnHit != null)
					{
						this._ReplacedOnHit(aBodyCollGroup);
						return;
					}
					if (this._factor.guardBreak)
					{
						enemy._isGuard = false;
					}
					if (this._factor.knock_back_move <= 0f && this._factor.knock_back_time <= 0f)
					{
						this._factor.knock_back_move = 0.5f;
						this._factor.knock_back_time = 0.1f;
					}
					if (playerCharacter._isFinishAttack)
					{
						SingletonMonoBehaviour<SkillManager>.instance.OnFinishAttack(playerCharacter);
					}
					BattleParam battleParam = playerCharacter._BattleParam;
					SkillElementType attributeType = (SkillElementType)playerCharacter._CurrentMainWeaponMEquip.attribute_id;
					AttackValues attackValues = new AttackValues(battleParam.atk, battleParam.spell_atk, this._factor.attack_motion, aBodyCollGroup.bodyFactor, attributeType, battleParam.element, true);
					// With a current HAtkRange, both attack values are scaled by its
					// _collSizeFactor.
					if (playerCharacter._PlayerEvents._currentHAtkRange != null)
					{
						attackValues.atk *= playerCharacter._PlayerEvents._currentHAtkRange._collSizeFactor;
						attackValues.spell_atk *= playerCharacter._PlayerEvents._currentHAtkRange._collSizeFactor;
					}
					aBodyCollGroup.OnDamage(attackValues, this._WeaponCollGroup, this._factor);
					SingletonMonoBehaviour<ComboLabel>.instance.AddCombo(playerCharacter, this._factor.skill_gauge_up);
					if (SceneManager._isTutorialScene)
					{
						TutorialBattleStage.instance.OnAttack(playerCharacter, enemy);
					}
					else
					{
						SingletonPhotonMonoBehaviour<BattleStage>.instance.OnAttack(playerCharacter, enemy);
					}
					// Only hits that reach damage are counted. With hitMax 3, the third such hit
					// breaks a Bullet on this object or else deactivates it; hitMax 0 ends the
					// attack on the first.
					if (this.hitMax >= 0)
					{
						this._hitCount++;
						if (this._hitCount >= this.hitMax)
						{
							Bullet bullet = base.gameObject.GetComponent<Bullet>();
							if (bullet != null)
							{
								bullet.BreakEffect();
							}
							else
							{
								base.gameObject.SetActive(false);
							}
						}
					}
				}
			}
		}
	}
}
