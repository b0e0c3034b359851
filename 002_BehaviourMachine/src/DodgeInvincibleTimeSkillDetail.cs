/*
 * Extends a living player's dodge invincibility by adding coefficient percent to
 * invincibleTimeSkillRatio. The player is recorded so cancellation subtracts the amount again.
 * Reapplying to a tracked player undoes the earlier addition first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>回避無敵時間増加</summary>
public class DodgeInvincibleTimeSkillDetail : BaseSkillDetail
{
	private float					_ChangedValue	= 0;
	private List<PlayerCharacter>	_ChangedPlayers	= new List<PlayerCharacter>();
	
	public DodgeInvincibleTimeSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}
	
	public override void Init()
	{
	}
	
	protected override void ApplyToPlayer( PlayerBodyGroup playerBody )
	{
		base.ApplyToPlayer( playerBody );
		
		PlayerCharacter player = playerBody._Player;
		if( player._isDead ) return;

		if( _ChangedPlayers.Contains( player ) )
		{
			CancelEffect( player );
		}

		_ChangedPlayers.Add( player );
		
		// A coefficient of 25 gives 0.25. The value sits in one shared field, so a cancel
		// subtracts the latest amount from whichever player it names.
		_ChangedValue = _SkillDetailData.coefficient * 0.01f;
		player.invincibleTimeSkillRatio += _ChangedValue;
		
		// The status effect is shown with a fixed value of 1.
		ApplyStatusUpFx( player, BattleParameterType.PhyAtk, 1 );
	}
	
	protected override void ApplyOwn()
	{
		base.ApplyOwn();
		ApplyToPlayer( _SkillFx._Player._MainBodyGroup );
	}
	
	public override void CancelEffectAll()
	{
		base.CancelEffectAll();
		
		// Walks backwards because CancelEffect removes entries.
		for( int i=_ChangedPlayers.Count-1; i>=0; i-- )
		{
			CancelEffect( _ChangedPlayers[i] );
		}
	}
	
	public override void CancelEffect( BattleCharacter chara )
	{
		base.CancelEffect( chara );
		
		PlayerCharacter player = chara as PlayerCharacter;
		if( !_ChangedPlayers.Contains( player ) ) return;

		player.invincibleTimeSkillRatio -= _ChangedValue;
		_ChangedPlayers.Remove( player );
	}

	
}
