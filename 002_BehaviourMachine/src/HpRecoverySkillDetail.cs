/*
 * Heals living players or enemies by the coefficient ratio plus fixed_rising. The HP change
 * happens only on the master client, while the effect and sound play on every client.
 */
using UnityEngine;

/// <summary>HP回復</summary>
public class HpRecoverySkillDetail : BaseSkillDetail
{
	
	public HpRecoverySkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}
	
	public override void Init()
	{
	}
	
	protected override void ApplyToPlayer( PlayerBodyGroup playerBody )
	{
		base.ApplyToPlayer( playerBody );

		PlayerCharacter player = playerBody._Player;
		// Characters at 0 HP or below are not healed, so this never revives anyone.
		if( player._BattleParam.hp <= 0 ) return;
		
		// A coefficient of 20 gives a ratio of 0.2, passed together with the flat fixed_rising.
		float	coefficient = _SkillDetailData.coefficient * 0.01f;
		int		fixValue    = _SkillDetailData.fixed_rising;
		
		if( PhotonNetwork.isMasterClient )
		{
			player.HpRecovery( coefficient, fixValue );
		}
		
		ApplyHpRecoveryFx( player );
		
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 2, 26, 0, false, -1, 0.05f );
	}
	
	protected override void ApplyOwn()
	{
		base.ApplyOwn();
		
		ApplyToPlayer( _SkillFx._Player._MainBodyGroup );
	}
	
	protected override void ApplyToEnemy( EnemyBodyGroup enemyBody )
	{
		base.ApplyToEnemy( enemyBody );
		
		EnemyCharacter enemy = enemyBody._Enemy;
		// The enemy path uses the same guard and values as the player path.
		if( enemy._BattleParam.hp <= 0 ) return;
		
		float	coefficient = _SkillDetailData.coefficient * 0.01f;
		int		fixValue    = _SkillDetailData.fixed_rising;
		
		if( PhotonNetwork.isMasterClient )
		{
			enemy.HpRecovery( coefficient, fixValue );
		}
		
		ApplyHpRecoveryFx( enemy );
		
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE( 2, 26, 0, false, -1, 0.05f );
	}
	
	protected override void RunAppliedActions( BattleCharacter chara )
	{
		// Applied actions are skipped for characters at 0 HP, which matches the guards on the
		// apply paths.
		if( chara._BattleParam.hp <= 0 ) return;
		
		base.RunAppliedActions( chara );
	}
}
