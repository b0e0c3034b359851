/*
 * Raises the critical parameter of players and enemies. It registers BattleParam entries keyed by
 * this detail instance in each character's additive and multiplicative dictionaries, then
 * recomputes that character's parameters. Lists of changed players and enemies let CancelEffect
 * and CancelEffectAll remove exactly those entries. Reapplying to a tracked character cancels
 * first, which also keeps the dictionary Add calls from meeting a key that already exists, since
 * Add throws on a duplicate key.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>クリティカルUP</summary>
public class CriticalUpSkillDetail : BaseSkillDetail
{
	private List<PlayerCharacter>	_ChangedPlayers		= new List<PlayerCharacter>();
	private List<EnemyCharacter>	_ChangedEnemies		= new List<EnemyCharacter>();
	
	public CriticalUpSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}
	
	public override void Init()
	{
	}
	
	protected override void ApplyToPlayer( PlayerBodyGroup playerBody )
	{
		base.ApplyToPlayer( playerBody );
		
		PlayerCharacter player = playerBody._Player;
		if( player._isDead ) return;

		// Cancelling first removes this instance's keys, so the Add calls below cannot collide.
		if( _ChangedPlayers.Contains( player ) )
		{
			CancelEffect( player );
		}

		_ChangedPlayers.Add( player );
		
		// fixed_rising becomes a flat entry. A positive coefficient becomes a multiplier entry, so
		// 30 becomes 0.3.
		if( _SkillDetailData.fixed_rising > 0 )
		{
			BattleParam data = BattleParam.zero;
			data.critical += _SkillDetailData.fixed_rising;
			
			player._BattleParamAddDic.Add( this, data );
		}
		
		if( _SkillDetailData.coefficient > 0 )
		{
			BattleParam data = BattleParam.zero;
			data.critical += _SkillDetailData.coefficient / 100f;

			player._BattleParamMulDic.Add( this, data );
		}
		
		// This must follow the dictionary changes, since the effective parameters are rebuilt from
		// them.
		player.UpdateBattleParam();

		ApplyStatusUpFx( player, BattleParameterType.PhyAtk, _SkillDetailData.fixed_rising );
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
		// Dead enemies are skipped and never tracked.
		if( enemy._isDead ) return;
		
		if( _ChangedEnemies.Contains( enemy ) )
		{
			CancelEffect( enemy );
		}

		_ChangedEnemies.Add( enemy );
		
		// For enemies the additive entry is made when fixed_type is positive, and its amount is
		// fixed_rising.
		if( _SkillDetailData.fixed_type > 0 )
		{
			BattleParam data = BattleParam.zero;
			data.critical += _SkillDetailData.fixed_rising;

			enemy._BattleParamAddDic.Add( this, data );
		}
		
		if( _SkillDetailData.coefficient > 0 )
		{
			BattleParam data = BattleParam.zero;
			data.critical += _SkillDetailData.coefficient / 100f;

			enemy._BattleParamMulDic.Add( this, data );
		}
		
		enemy.UpdateBattleParam();

		ApplyStatusUpFx( enemy, BattleParameterType.PhyAtk, _SkillDetailData.fixed_rising );
	}
	
	public override void CancelEffectAll()
	{
		base.CancelEffectAll();
		
		// Players are cancelled first, then enemies, each list walked backwards because
		// CancelEffect removes from the list being read.
		for( int i=_ChangedPlayers.Count-1; i>=0; i-- )
		{
			CancelEffect( _ChangedPlayers[i] );
		}

		for( int i=_ChangedEnemies.Count-1; i>=0; i-- )
		{
			CancelEffect( _ChangedEnemies[i] );
		}
	}
	
	public override void CancelEffect( BattleCharacter chara )
	{
		base.CancelEffect( chara );
		
		// The runtime type picks which list to check. A character missing from the matching list
		// is left untouched.
		if( chara is PlayerCharacter )
		{
			PlayerCharacter player = chara as PlayerCharacter;
			if( !_ChangedPlayers.Contains( player ) ) return;

			_ChangedPlayers.Remove( player );

			// The ContainsKey guards are needed because only the entries whose conditions held at
			// apply time exist.
			if( player._BattleParamAddDic.ContainsKey( this ) )
			{
				player._BattleParamAddDic.Remove( this );
			}
			
			if( player._BattleParamMulDic.ContainsKey( this ) )
			{
				player._BattleParamMulDic.Remove( this );
			}
			
			player.UpdateBattleParam();
		}
		else if( chara is EnemyCharacter )
		{
			EnemyCharacter enemy = chara as EnemyCharacter;
			if( !_ChangedEnemies.ContainsTarget( enemy ) ) return;

			_ChangedEnemies.Remove( enemy );

			if( enemy._BattleParamAddDic.ContainsKey( this ) )
			{
				enemy._BattleParamAddDic.Remove( this );
			}
			
			if( enemy._BattleParamMulDic.ContainsKey( this ) )
			{
				enemy._BattleParamMulDic.Remove( this );
			}
			
			enemy.UpdateBattleParam();
		}
	}

	
}
