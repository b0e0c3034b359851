/*
 * Adds coefficient percent to a living player's combo_up_ratio and records the player, so
 * CancelEffect can subtract the same amount. If the player already holds the change, it is
 * cancelled first, so one detail never stacks on one player.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>ターン短縮</summary>
public class ComboUpSkillDetail : BaseSkillDetail
{
	/// <summary>
	/// Holds the last amount added. Every tracked player is reduced by this one shared value on
	/// cancel.
	/// </summary>
	private float					_ChangedValue	= 0;
	private List<PlayerCharacter>	_ChangedPlayers	= new List<PlayerCharacter>();
	
	public ComboUpSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}
	
	public override void Init()
	{
	}
	
	protected override void ApplyToPlayer( PlayerBodyGroup playerBody )
	{
		base.ApplyToPlayer( playerBody );
		
		PlayerCharacter player = playerBody._Player;
		if( player._isDead ) return;
		
		if( _ChangedPlayers.ContainsTarget( player ) )
		{
			CancelEffect( player );
		}

		// A coefficient of 20 gives 0.2.
		float value = _SkillDetailData.coefficient / 100f;
		_ChangedPlayers.Add( player );
		
		_ChangedValue = value;
		player._SkillRelatedInfo.combo_up_ratio += value;
	}
	
	protected override void ApplyOwn()
	{
		base.ApplyOwn();
		ApplyToPlayer( _SkillFx._Player._MainBodyGroup );
	}
	
	public override void CancelEffectAll()
	{
		base.CancelEffectAll();
		
		// Walks backwards because CancelEffect removes entries from this list.
		for( int i=_ChangedPlayers.Count-1; i>=0; i-- )
		{
			CancelEffect( _ChangedPlayers[i] );
		}
	}
	
	public override void CancelEffect( BattleCharacter chara )
	{
		base.CancelEffect( chara );
		
		PlayerCharacter player = chara as PlayerCharacter;
		if( !_ChangedPlayers.ContainsTarget( player ) ) return;
		
		player._SkillRelatedInfo.combo_up_ratio -= _ChangedValue;
		_ChangedPlayers.Remove( player );
	}
	
}
