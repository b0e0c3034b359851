/*
 * Base for hurtable bodies. Each enabled body registers in the list its subclass names, where
 * BattleCollManager tests it against weapons, and it receives hits through OnDamage.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class BodyCollGroup : CollGroup
{
	public float bodyFactor = 1f;

	public AtkTargetType _BodyTargetType;

	public abstract void OnDamage(AttackValues aAttackValues, WeaponCollGroup aWeaponCollGroup, ActionFactor factor);

	/// <summary>
	/// The element is ignored; the caller's default effect is always returned.
	/// </summary>
	protected BattleDamageType CheckHitEffect(SkillElementType element_type, BattleDamageType default_type = BattleDamageType.beated)
	{
		return default_type;
	}

	protected abstract List<BodyCollGroup> managedList { get; }

	private void OnEnable()
	{
		this.managedList.Add(this);
	}

	private void OnDisable()
	{
		this.managedList.Remove(this);
	}

	public abstract BattleCharacter BattleCharacter { get; }
}
