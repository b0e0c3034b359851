/*
 * Raises one element slot of the battle parameters for players and enemies, with the slot chosen
 * by fixed_type. It adds entries keyed by this instance to each character's additive and
 * multiplicative dictionaries and recomputes the parameters. Changed players and enemies are
 * listed so CancelEffect can remove exactly those entries. Reapplying to a tracked character
 * cancels first, so the dictionary Add calls never meet an existing key.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>属性攻撃力を上昇</summary>
public class ElementValueSkillDetail : BaseSkillDetail
{
	/// <summary>
	/// Rewritten on every application from fixed_type, so all targets share one value.
	/// </summary>
	private SkillElementParamType		_changedElementType;
	private List<PlayerCharacter>		_changedPlayers		 = new List<PlayerCharacter>();
	private List<EnemyCharacter>		_changedEnemies		 = new List<EnemyCharacter>();

	public ElementValueSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}
	
	public override void Init()
	{
	}
	
	protected override void ApplyToPlayer( PlayerBodyGroup playerBody )
	{
		base.ApplyToPlayer( playerBody );
		
		PlayerCharacter player = playerBody._Player;

		if( _changedPlayers.ContainsTarget( player ) )
		{
			CancelEffect( player );
		}

		_changedPlayers.Add( player );
		
		// fixed_type serves both as the element index and as the gate for the additive entry, so a
		// fixed_type of 0 never adds a flat bonus.
		_changedElementType = (SkillElementParamType)_SkillDetailData.fixed_type;
		
		float value = 0f;
		if( _SkillDetailData.fixed_type > 0 )
		{
			value = _SkillDetailData.fixed_rising;
			
			BattleParam data = BattleParam.zero;
			data.element[_changedElementType] += value;
			
			player._BattleParamAddDic.Add( this, data );
		}
		
		if( _SkillDetailData.coefficient > 0 )
		{
			// coefficient 50 becomes a 0.5 multiplier entry for the chosen element.
			value = _SkillDetailData.coefficient / 100f;
			
			BattleParam data = BattleParam.zero;
			data.element[_changedElementType] += value;

			player._BattleParamMulDic.Add( this, data );
		}
		
		player.UpdateBattleParam();
		
		// value reflects the last branch that ran and is used only for the effect display.
		ApplyStatusUpFx( player, BattleParameterType.MagAtk, value );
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

		// A tracked enemy is cancelled first, so its old entries are removed before new ones are
		// added.
		if( _changedEnemies.ContainsTarget( enemy ) )
		{
			CancelEffect( enemy );
		}

		_changedEnemies.Add( enemy );
		
		// The slot and gate rules match the player side.
		_changedElementType = (SkillElementParamType)_SkillDetailData.fixed_type;
		
		float value = 0f;
		if( _SkillDetailData.fixed_type > 0 )
		{
			value = _SkillDetailData.fixed_rising;
			
			BattleParam data = BattleParam.zero;
			data.element[_changedElementType] += value ;
			
			enemy._BattleParamAddDic.Add( this, data );
		}
		
		if( _SkillDetailData.coefficient > 0 )
		{
			value = _SkillDetailData.coefficient / 100f;
			
			BattleParam data = BattleParam.zero;
			data.element[_changedElementType] += value ;

			enemy._BattleParamMulDic.Add( this, data );
		}
		
		enemy.UpdateBattleParam();
		
		// The enemy's effect uses the same value rule as the player path.
		ApplyStatusUpFx( enemy, BattleParameterType.MagAtk, value );
	}
	
	public override void CancelEffectAll()
	{
		base.CancelEffectAll();
		
		// Players are cancelled before enemies, each list walked backwards because CancelEffect
		// removes entries.
		for( int i=_changedPlayers.Count-1; i>=0; i-- )
		{
			CancelEffect( _changedPlayers[i] );
		}

		for( int i=_changedEnemies.Count-1; i>=0; i-- )
		{
			CancelEffect( _changedEnemies[i] );
		}
	}
	
	public override void CancelEffect( BattleCharacter chara )
	{
		base.CancelEffect( chara );
		
		// The runtime type picks the list. A character not in it is left unchanged.
		if( chara is PlayerCharacter )
		{
			PlayerCharacter player = chara as PlayerCharacter;
			if( !_changedPlayers.ContainsTarget( player ) ) return;

			_changedPlayers.Remove( player );

			// The keys are checked because an entry exists only if its branch ran when applied.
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
			if( !_changedEnemies.ContainsTarget( enemy ) ) return;

			_changedEnemies.Remove( enemy );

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
