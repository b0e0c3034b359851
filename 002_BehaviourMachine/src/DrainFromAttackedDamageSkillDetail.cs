/*
 * Heals a player out of the damage they deal. When this detail's run condition is on_hit, it heals
 * once from the player's last attack. Otherwise it subscribes to the player's enemy-damage event,
 * so every positive hit on an enemy that passes CheckEnemyState heals. The HP change happens only
 * on the master client, while the effect, sound and applied actions run on every client.
 */
using UnityEngine;

/// <summary>与ダメージのn割をHP吸収</summary>
public class DrainFromAttackedDamageSkillDetail : BaseSkillDetail
{
	public DrainFromAttackedDamageSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}
	
	public override void Init() {}

	protected override void ApplyToPlayer( PlayerBodyGroup playerBody )
	{
		base.ApplyToPlayer( playerBody );
		
		PlayerCharacter player = playerBody._Player;
		
		SkillRunConditionType condition = _SkillData.GetConditionTypeByDetailId( _SkillDetailData.id );
		if( condition == SkillRunConditionType.on_hit )
		{
			float damage = player._LastAttacked.damage;
			HpRecovery( damage, player );
		}
		else
		{
			// Removing before adding keeps exactly one subscription however often this is applied.
			// Removing a handler that is not subscribed does nothing.
			player.OnEnemyDamageEvents.ModifyDamageValue
				 -= ModifyDamageValue;
			
			player.OnEnemyDamageEvents.ModifyDamageValue
				 += ModifyDamageValue;

		}

	}

	/// <summary>
	/// The handler reads the damage but leaves it unchanged.
	/// </summary>
	private void ModifyDamageValue( ref float damage, PlayerCharacter player, EnemyCharacter enemy )
	{
		if( CheckEnemyState( enemy ) && damage > 0 )
		{
			HpRecovery( damage, player );
		}
	}

	private void HpRecovery( float damage, PlayerCharacter player = null )
	{
		if( player == null )
		{
			// When no player is given, the heal falls back to the skill's own player.
			player = _Player;
		}

		if( PhotonNetwork.isMasterClient )
		{
			float	coefficient = _SkillDetailData.coefficient * 0.01f;
			int		fixValue    = _SkillDetailData.fixed_rising;
			
			// 400 damage, coefficient 10 and fixed_rising 5 give 45. This is passed as the flat
			// amount with a ratio of 0.
			int		healVal		= (int)( damage * coefficient + fixValue );
			
			player.HpRecovery( 0, healVal );
		}
		
		ApplyHpRecoveryFx( player );
		
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 2, 26, 0, false, -1, 0.05f );

		// Calls the base version directly because the override below is empty, so applied actions
		// run only after an actual heal.
		base.RunAppliedActions( player );
	}
	
	protected override void RunAppliedActions( BattleCharacter chara )
	{
	}
	
	protected override void ApplyOwn()
	{
		base.ApplyOwn();
		ApplyToPlayer( _Player._MainBodyGroup );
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
