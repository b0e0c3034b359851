/*
 * Heals a player out of the damage they receive. When this detail's run condition is on_damage, it
 * heals once from the player's last received damage. Otherwise it subscribes to the player's
 * own-damage event, so every positive hit from an enemy that passes CheckEnemyState heals. The HP
 * is changed only on the master client, while the effect, sound and applied actions run
 * everywhere.
 */
using UnityEngine;

/// <summary>敵攻撃のn割をHP吸収</summary>
public class DrainFromReceivedDamageSkillDetail : BaseSkillDetail
{
	public DrainFromReceivedDamageSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}
	
	public override void Init() {}

	protected override void ApplyToPlayer( PlayerBodyGroup playerBody )
	{
		base.ApplyToPlayer( playerBody );
		
		PlayerCharacter player = playerBody._Player;
		
		SkillRunConditionType condition = _SkillData.GetConditionTypeByDetailId( _SkillDetailData.id );
		if( condition == SkillRunConditionType.on_damage /*条件：被ダメージ*/ )
		{
			float damage = player._LastReceivedDamage.damage;

			HpRecovery( damage, player );
		}
		else
		{
			// Unsubscribing before subscribing leaves a single handler even after repeated
			// applications.
			player.OnOwnDamageEvents.ModifyDamageValue
				 -= ModifyDamageValue;
			
			player.OnOwnDamageEvents.ModifyDamageValue
				 += ModifyDamageValue;
		}

	}

	/// <summary>
	/// The damage is read to size the heal but is not modified.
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
			player = _Player;
		}
		
		if( PhotonNetwork.isMasterClient )
		{
			float	coefficient = _SkillDetailData.coefficient * 0.01f;
			int		fixValue    = _SkillDetailData.fixed_rising;
			
			// 250 received damage at coefficient 20 plus fixed_rising 10 gives 60, truncated to an
			// int and passed as the flat amount.
			int		healVal		= (int)( damage * coefficient + fixValue );
			
			player.HpRecovery( 0, healVal );
		}
		
		ApplyHpRecoveryFx( player );
		
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 2, 26, 0, false, -1, 0.05f );

		// The base version is called directly because the override is empty, which ties applied
		// actions to real heals.
		base.RunAppliedActions( player );
	}
	
	protected override void ApplyOwn()
	{
		base.ApplyOwn();
		ApplyToPlayer( _Player._MainBodyGroup );
	}
	
	/// <summary>
	/// Left empty so the base applied actions run only from HpRecovery.
	/// </summary>
	protected override void RunAppliedActions( BattleCharacter chara )
	{
	}
	
	public override void CancelEffect( BattleCharacter target )
	{
		base.CancelEffect( target );
		
		SkillRunConditionType condition = _SkillData.GetConditionTypeByDetailId( _SkillDetailData.id );
		// Only the event mode added a handler, so only it removes one.
		if( condition != SkillRunConditionType.on_damage /*条件：被ダメージ*/ )
		{
			if( target is PlayerCharacter )
			{
				PlayerCharacter player = target as PlayerCharacter;
				
				if( player.OnOwnDamageEvents != null )
				{
					player.OnOwnDamageEvents.ModifyDamageValue
						-= ModifyDamageValue;
				}
			}
		}
	}
}
