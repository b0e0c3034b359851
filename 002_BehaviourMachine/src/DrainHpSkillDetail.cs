/*
 * Heals the skill's own player by the coefficient ratio plus fixed_rising. It does so either once
 * when the on_hit condition fires, or on every positive hit on an enemy that passes
 * CheckEnemyState, through a subscription to the enemy-damage event. The HP change is made only on
 * the master client.
 */
using UnityEngine;

/// <summary>HP吸収</summary>
public class DrainHpSkillDetail : BaseSkillDetail
{
	public DrainHpSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}
	
	public override void Init() {}

	protected override void ApplyToPlayer( PlayerBodyGroup playerBody )
	{
		base.ApplyToPlayer( playerBody );
		
		PlayerCharacter player = playerBody._Player;
		
		SkillRunConditionType condition = _SkillData.GetConditionTypeByDetailId( _SkillDetailData.id );
		if( condition == SkillRunConditionType.on_hit )
		{
			HpRecovery();
		}
		else
		{
			// Remove-then-add keeps one subscription no matter how many times this runs.
			player.OnEnemyDamageEvents.ModifyDamageValue
				 -= ModifyDamageValue;
			
			player.OnEnemyDamageEvents.ModifyDamageValue
				 += ModifyDamageValue;
		}

	}
	
	protected override void ApplyOwn()
	{
		base.ApplyOwn();
		ApplyToPlayer( _Player._MainBodyGroup );
	}
	
	private void ModifyDamageValue( ref float damage, PlayerCharacter player, EnemyCharacter enemy )
	{
		if( CheckEnemyState( enemy ) && damage > 0 )
		{
			// The damage only gates the heal; its size plays no part.
			HpRecovery();
		}
	}
	
	private void HpRecovery()
	{
		if( PhotonNetwork.isMasterClient )
		{
			float	coefficient = _SkillDetailData.coefficient * 0.01f;
			int		fixValue    = _SkillDetailData.fixed_rising;
			
			// The ratio and flat values go straight to HpRecovery, and _Player is healed whichever
			// player the event names.
			_Player.HpRecovery( coefficient, fixValue );
		}
		
		ApplyHpRecoveryFx( _Player );
		
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 2, 26, 0, false, -1, 0.05f );

		// The base is called directly because the override below is empty.
		base.RunAppliedActions( _Player );
	}
	
	protected override void RunAppliedActions( BattleCharacter chara )
	{
	}
	
	public override void CancelEffect( BattleCharacter target )
	{
		base.CancelEffect( target );
		
		SkillRunConditionType condition = _SkillData.GetConditionTypeByDetailId( _SkillDetailData.id );
		// Only the event mode subscribed, so only it unsubscribes.
		if( condition != SkillRunConditionType.on_hit )
		{
			if( target is PlayerCharacter )
			{
				PlayerCharacter player = target as PlayerCharacter;
				
				if( player.OnEnemyDamageEvents != null )
				{
					player.OnEnemyDamageEvents.ModifyDamageValue
						-= ModifyDamageValue;
				}
			}
		}
	}
}
