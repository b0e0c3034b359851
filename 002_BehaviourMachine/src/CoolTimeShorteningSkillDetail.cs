/*
 * Lowers the cool-time ratio on the SkillMeter singleton by coefficient percent each time a living
 * player is affected. The player is tracked so that each cancel adds the amount back. Reapplying
 * to a tracked player cancels the earlier change first.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>発動ゲージクール短縮</summary>
public class CoolTimeShorteningSkillDetail : BaseSkillDetail
{
	private float					_ChangedValue	= 0;
	private List<PlayerCharacter>	_ChangedPlayers	= new List<PlayerCharacter>();
	
	public CoolTimeShorteningSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}
	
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

		float value = _SkillDetailData.coefficient / 100f;
		
		// The ratio is shared by the meter, not kept per player. Two players at coefficient 10
		// lower it by 0.2 in total, and each cancel restores 0.1.
		SingletonMonoBehaviour<SkillMeter>.instance._CoolTimeRatio -= value;

		_ChangedValue = value;
		_ChangedPlayers.Add( player );
		// The status effect is shown with the percentage value.
		ApplyStatusUpFx( player, BattleParameterType.MagAtk, value );
	}
	
	protected override void ApplyOwn()
	{
		base.ApplyOwn();

		ApplyToPlayer( _SkillFx._Player._MainBodyGroup );
	}
	
	public override void CancelEffectAll()
	{
		base.CancelEffectAll();
		
		// Walks backwards because CancelEffect removes from the list it reads.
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
		
		SingletonMonoBehaviour<SkillMeter>.instance._CoolTimeRatio += _ChangedValue;
		_ChangedPlayers.Remove( player );
	}
	
}
