/*
 * Multiplies outgoing damage by 1 plus the inherited _ChangedValue, but only for finish attacks
 * against enemies that pass CheckEnemyState. A value of 0.3 turns 200 into 260.
 */
using UnityEngine;

/// <summary>フィニッシュ攻撃時のダメージアップ</summary>
public class FinishAttackDamageSkillDetail : AttackDamageSkillDetail
{
	public FinishAttackDamageSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}

	protected override void ModifyDamageValue( ref float damage, PlayerCharacter player, EnemyCharacter enemy )
	{
		if( player._isFinishAttack && CheckEnemyState( enemy ) )
		{
			damage = damage * (1f+_ChangedValue);
			
			BaseRunAppliedActions( player );
		}
	}
	
	protected override void RunAppliedActions( BattleCharacter chara )
	{
	}
}
