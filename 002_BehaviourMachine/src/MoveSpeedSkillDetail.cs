/*
 * Multiplies a player's _MoveSpeed and move motion speed by coefficient/100 while applied, and
 * divides them back on cancel. Tracked players are undone in reverse by CancelEffectAll.
 */
using UnityEngine;
using System.Collections.Generic;

public class MoveSpeedSkillDetail : BaseSkillDetail {

  private float _ChangedValue;
  private List<PlayerCharacter> _ChangedPlayers = new List<PlayerCharacter>();
  
  public MoveSpeedSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}

  public override void Init() {
  }

  protected override void ApplyToPlayer(
      PlayerBodyGroup playerBody) {
    
    base.ApplyToPlayer( playerBody );
    var player = playerBody._Player;
    if ( player._isDead ) return;

    // Cancelling first restores the old speed, so applies replace each other instead of
    // compounding.
    if ( _ChangedPlayers.Contains( player ) ) {
      CancelEffect( player );
    }

    // A coefficient of 150 gives 1.5, which turns a speed of 4 into 6; cancel divides by 1.5 to
    // return to 4.
    float ratio = _SkillDetailData.coefficient / 100f;
    // One field serves all players, so cancel divides by the ratio from the latest apply.
    _ChangedValue = ratio;
    _ChangedPlayers.Add( player );
    player._MoveSpeed *= ratio;
    player.motionSpeedRatio.Move *= ratio;
	
}

  protected override void ApplyOwn() {
    base.ApplyOwn();
    ApplyToPlayer( _SkillFx._Player._MainBodyGroup );
  }

  public override void CancelEffectAll() {
    base.CancelEffectAll();
    
    for ( int i = _ChangedPlayers.Count - 1; i >= 0; i-- ) {
      CancelEffect( _ChangedPlayers[i] );
    }
  }

  public override void CancelEffect( BattleCharacter chara ) {
    base.CancelEffect( chara );

    if ( chara is PlayerCharacter ) {
      var player = chara as PlayerCharacter;
      if ( !_ChangedPlayers.Contains( player ) ) return;
      // A zero ratio skips the division to avoid dividing by zero.
      if ( _ChangedValue != 0 ) {
        player._MoveSpeed /= _ChangedValue;
        player.motionSpeedRatio.Move /= _ChangedValue;
      }
      _ChangedPlayers.Remove( player );
    }
  }
}
