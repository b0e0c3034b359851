/*
 * Enemy hurtbox that resolves a player's hit into damage, reactions and bookkeeping. The first
 * OnDamage lets the player's OnEnemyDamageEvents adjust the values. It then rolls weak point,
 * critical and evasion in that order, and reports damage, hate, reaction, ranking and hit effects.
 * The second overload routes hits without a weapon through the player's main weapon group.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnemyBodyGroup : BodyCollGroup
{
	private int hateValue = 1;

	public EnemyCharacter _Enemy;

	public Action _OnDamage;

	public bool _isMainBody;

	private CameraController _CameraController;

	public event Action OnAtkHitAction;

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

	private void Awake()
	{
		if (this._Enemy == null)
		{
			this._Enemy = this.transform.GetComponentFromParent<EnemyCharacter>();
		}
		this._CameraController = SingletonExecInEditNoLateUpdate<CameraController>.instance;
	}

	public override void OnDamage(AttackValues attackValues, WeaponCollGroup weaponCollGroup, ActionFactor factor)
	{
		PlayerWeaponGroup playerWeaponGroup = weaponCollGroup as PlayerWeaponGroup;
		PlayerCharacter playerCharacter = playerWeaponGroup._PlayerCharacter;
		playerCharacter.OnEnemyDamageEvents.RunModifyParameters(ref attackValues, ref this._Enemy._BattleParam, playerCharacter, this._Enemy, false);
		SkillElementType skillElementType = SkillElementType.None;
		// GetDamage also reports, through skillElementType, the element the hit used, which drives
		// the weak point check below.
		float damage = this._Enemy._BattleParam.GetDamage(attackValues, ref skillElementType, 1f);
		BattleDamageType damageType = this.CheckHitEffect(skillElementType, weaponCollGroup._HitEffect);
		BattleHitType hitType = BattleHitType.none;
		System.Collections.Generic.List<SkillElementType> weakDefTypes = this._Enemy._BattleParam.element.GetWeakDefTypes(false);
		if (weakDefTypes.Contains(skillElementType))
		{
			hitType = BattleHitType.weakpoint;
		}
		// Critical and evasion are per-mille rolls against an integer in 0..999. Critical is
		// capped at 1000, so 250 gives 25% and 1000 always crits; a crit doubles damage and
		// replaces a weak point result.
		float criticalRate = playerCharacter._BattleParam.critical;
		if (criticalRate > 1000f)
		{
			criticalRate = 1000f;
		}
		if (UnityEngine.Random.Range(0, 1000) < criticalRate)
		{
			hitType = BattleHitType.critical;
			damage *= 2f;
		}
		damage = this.OtherDamageProcess(damage);
		// Evasion is capped at 300, at most 30%. A miss zeroes damage and cancels the reaction
		// below.
		float avoidRate = this._Enemy._BattleParam.avoid;
		bool isHit = true;
		if (avoidRate > 300f)
		{
			avoidRate = 300f;
		}
		if (UnityEngine.Random.Range(0, 1000) < avoidRate)
		{
			hitType = BattleHitType.miss;
			damage = 0f;
			isHit = false;
		}
		// This flag zeroes damage but leaves isHit set, so the reaction is still applied.
		if (this._Enemy._SkillRelatedInfo.received_damage_0)
		{
			damage = 0f;
		}
		playerCharacter.OnEnemyDamageEvents.RunModifyDamageValue(ref damage, playerCharacter, this._Enemy, false);
		UnityEngine.Vector3 hitPos = weaponCollGroup._HitPos;
		// Life is read before CallOnDamage, so the skill hook below still fires for the hit that
		// kills.
		bool wasAlive = !this._Enemy._isDead;
		if (this._OnDamage != null)
		{
			this._OnDamage();
		}
		this._Enemy.SetLastDamageAndTarget((int)damage, playerCharacter, false);
		this._Enemy.CallOnDamage((int)damage, hitPos, damageType, hitType);
		// The master client, or any client whose copy of the enemy has its network character
		// disabled, adds boss hate directly. Other clients forward the player number and hate
		// value to the master.
		if (PhotonNetwork.isMasterClient || !this._Enemy.networkCharacter.enabled)
		{
			if (this._Enemy is BossCharacter)
			{
				(this._Enemy as BossCharacter).AddHate(playerCharacter, this.hateValue);
			}
		}
		else if (this._Enemy is BossCharacter)
		{
			this._Enemy.CallOnSubClientHateToMaster(playerCharacter.playerNumber, this.hateValue);
		}
		if (isHit)
		{
			if (!factor.isValid)
			{
				factor = ActionFactor.defaultValue;
			}
			BattleParam battleParam = playerCharacter._BattleParam;
			// Stagger and down are the player's power times factor.reaction, truncated: 30 × 1.5
			// gives 45. Knockback is sent in thousandths as shorts, signed by the player's
			// direction, so 0.5 move and 0.1 time give ±500 and 100.
			int stagger = (int)(battleParam.stagger_atk * factor.reaction);
			int down = (int)(battleParam.down_atk * factor.reaction);
			this._Enemy.CallOnAddReactionSync((short)(factor.knock_back_move * playerCharacter._direction * 1000f), (short)(factor.knock_back_time * 1000f), stagger, down, factor.downPermit, factor.rapidStun, factor.blownType, UnityEngine.Random.Range(0, 100));
		}
		if (playerCharacter == PlayerCharacter.LocalPlayer && !SceneManager._isTutorialScene)
		{
			BattleResultRanking.instance.AddDamageNum(playerCharacter, this._Enemy, (int)damage);
		}
		if (this.OnAtkHitAction != null)
		{
			this.OnAtkHitAction();
		}
		if (damage > 0f && hitType != BattleHitType.miss && wasAlive)
		{
			SingletonMonoBehaviour<SkillManager>.instance.OnHit(playerCharacter);
		}
		if (this._Enemy._breakManager != null)
		{
			this._Enemy._breakManager.OnDamage(this, (int)damage);
		}
		if (hitType == BattleHitType.critical && playerCharacter.isMe)
		{
			this._CameraController._CameraShaker.DoZoomShake(0.5f, 0.2f, 0.05f);
		}
		playerCharacter.HitStopFx(hitType);
		playerCharacter._TotalAttackDamage += (ulong)damage;
		if (playerCharacter._MaxAttackDamage < damage)
		{
			playerCharacter._MaxAttackDamage = (ulong)damage;
		}
	}

	public virtual void OnDamage(AttackValues attackValues, PlayerCharacter player, ActionFactor factor, BattleDamageType damageType = BattleDamageType.beated)
	{
		PlayerWeaponGroup mainWeaponGroup = player._MainWeaponGroup;
		BattleDamageType hitEffect = mainWeaponGroup._HitEffect;
		// The main weapon's hit effect is swapped for damageType during the call and restored
		// afterwards. When that weapon overlaps nothing, or has no active component, the body's
		// position is used as the hit position.
		mainWeaponGroup._HitEffect = damageType;
		if (!mainWeaponGroup.HitCheck(this))
		{
			mainWeaponGroup._HitPos = base.transform.position;
		}
		this.OnDamage(attackValues, mainWeaponGroup, factor);
		mainWeaponGroup._HitEffect = hitEffect;
	}

	/// <summary>
	/// Hook for subclasses to change damage after the critical roll and before evasion; here damage
	/// is returned unchanged.
	/// </summary>
	protected virtual float OtherDamageProcess(float damage)
	{
		return damage;
	}
}
