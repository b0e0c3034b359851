/*
 * Deals a skill hit to enemies. The hit is computed only on the client whose player owns the
 * skill. Each enemy it hits takes damage built from the caster's battle parameters, the caster's
 * element and this detail's percentage data.
 */
using UnityEngine;

/// <summary>吹き飛ばし</summary>
public class BlowSkillDetail : BaseSkillDetail
{
	public BlowSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}
	
	public override void Init()
	{
	}
	
	/// <summary>
	/// When the caster is not the local player, nothing is applied here, so the damage is computed
	/// once, by the owning client.
	/// </summary>
	protected override void ApplyInternal( BodyCollGroup target )
	{
		if( _SkillFx._Player.isMe )
		{
			base.ApplyInternal( target );
		}
	}

	protected override void ApplyToEnemy( EnemyBodyGroup enemyBody )
	{
		base.ApplyToEnemy( enemyBody );
		
		PlayerCharacter player		= _SkillFx._Player;
		BattleParam     playerParam = player._BattleParam;

		SkillElementType element_type	= (SkillElementType)_SkillFx._SkillData.attribute_type;
		// damage_factor is stored as a percentage; 150 becomes 1.5.
		float			 damage_factor	= _SkillDetailData.damage_factor * 0.01f;
		// Both values are percentages: missile_damage 200 with an enemy rate of 50 gives 200 * 0.5
		// = 100.
		float			 missileDamage	= _SkillDetailData.missile_damage * ( enemyBody._Enemy._mQuestMapBattleWaveEnemy.skill_missile_damage_rate * 0.01f );

		Element          element	   = playerParam.element + _SkillDetailData.GetElement() * player._BattleParamMul.element;
		
		AttackValues attackValues = new AttackValues( playerParam.atk, playerParam.spell_atk, _SkillFx._ActionFactor.attack_motion, element_type, element, missileDamage, damage_factor, true );
		// The skill effect may adjust the values before they reach the enemy.
		_SkillFx.ModifyAttackValues( attackValues );
		
		// With a weapon collider the damage is attributed to the weapon; without one it goes to
		// the player with the beated damage type.
		if( _SkillFx._WeaponCollGroup != null )
		{
			enemyBody.OnDamage( attackValues, _SkillFx._WeaponCollGroup, _SkillFx._ActionFactor );
		}
		else
		{
			enemyBody.OnDamage( attackValues, _SkillFx._Player, _SkillFx._ActionFactor, BattleDamageType.beated );
		}
	}
	
}
