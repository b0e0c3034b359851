/*
 * Strikes back at the enemy recorded as the source of the caster's last received damage, for a
 * percentage of that damage, as magic damage.
 */
using UnityEngine;

/// <summary>反撃</summary>
public class CounterAttackSkillDetail : BaseSkillDetail
{
	public int _SkillGaugeUse;

	public CounterAttackSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}
	
	public override void Init()
	{
	}
	
	protected override void ApplyToEnemy( EnemyBodyGroup enemyBody )
	{
		base.ApplyToEnemy( enemyBody );

		PlayerCharacter player = _SkillFx._Player;
		// The damaged enemy comes from the recorded hit. enemyBody only supplies the position.
		EnemyCharacter enemy   = player._LastReceivedDamage.target as EnemyCharacter;

		// 300 damage at coefficient 50 gives 150. The result is truncated to an int, and anything
		// negative is clamped to 0 below.
		int		   value		  = (int)( (float)player._LastReceivedDamage.damage * _SkillDetailData.coefficient / 100f );
		
		if( value <= 0 )
		{
			value = 0;
		}
		
		Vector3    offset         = enemyBody.transform.position;
		BattleDamageType damageType    = BattleDamageType.magic;
		BattleHitType    battleHitType = BattleHitType.none;

		enemy.CallOnDamage( value, offset, damageType, battleHitType );
	}


}
