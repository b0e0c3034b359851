/*
 * Applies a down_def change to living players. It stores entries keyed by this instance in the
 * additive and multiplicative BattleParam dictionaries and recomputes the parameters. Cancelling
 * removes those entries and recomputes. The list of changed players lets CancelEffectAll undo them
 * all.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>物理防御力ダウン</summary>
public class DownDefValueSkillDetail : BaseSkillDetail
{
	private List<PlayerCharacter>	_changedPlayers = new List<PlayerCharacter>();

	public DownDefValueSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}
	
	public override void Init()
	{
	}
	
	protected override void ApplyToPlayer( PlayerBodyGroup playerBody )
	{
		base.ApplyToPlayer( playerBody );
		
		PlayerCharacter player = playerBody._Player;
		if( player._isDead ) return;

		// A repeat application first cancels the old entries, which keeps the dictionary Add calls
		// from meeting an existing key.
		if( _changedPlayers.Contains( player ) )
		{
			CancelEffect( player );
		}

		_changedPlayers.Add( player );
		
		// The last branch that runs sets value. coefficient 40 gives 0.4, or fixed_rising is used
		// when only the flat branch runs, or it stays 0 when neither runs. It is used only for the
		// status effect display.
		float value = 0;
		if( _SkillDetailData.fixed_type > 0 )
		{
			value = _SkillDetailData.fixed_rising;
			
			BattleParam data = BattleParam.zero;
			data.down_def += value;
			
			player._BattleParamAddDic.Add( this, data );
		}
		
		if( _SkillDetailData.coefficient > 0 )
		{
			value = _SkillDetailData.coefficient * 0.01f;
			
			BattleParam data = BattleParam.zero;
			data.down_def += value;

			player._BattleParamMulDic.Add( this, data );
		}
		
		player.UpdateBattleParam();
		
		ApplyStatusUpFx( player, BattleParameterType.PhyAtk, value );
	}
	
	protected override void ApplyOwn()
	{
		base.ApplyOwn();
		ApplyToPlayer( _SkillFx._Player._MainBodyGroup );
	}
	
	public override void CancelEffectAll()
	{
		base.CancelEffectAll();
		
		// Iterates in reverse because CancelEffect shrinks the list.
		for( int i=_changedPlayers.Count-1; i>=0; i-- )
		{
			CancelEffect( _changedPlayers[i] );
		}
	}
	
	public override void CancelEffect( BattleCharacter chara )
	{
		base.CancelEffect( chara );
		
		PlayerCharacter player = chara as PlayerCharacter;
		if( !_changedPlayers.Contains( player ) ) return;

		_changedPlayers.Remove( player );

		// Only the entries whose conditions held at apply time exist, hence the ContainsKey
		// checks.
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
	
}
