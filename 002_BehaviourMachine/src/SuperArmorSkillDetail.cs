/*
 * Sets is_super_armor in a player's _SkillRelatedInfo while the skill is applied and clears it on
 * cancel. _ChangedPlayers records the flagged players so CancelEffectAll can clear each one.
 */
using UnityEngine;
using System.Collections.Generic;

public class SuperArmorSkillDetail : BaseSkillDetail {

    private List<PlayerCharacter> _ChangedPlayers = new List<PlayerCharacter>();

    public SuperArmorSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}

    public override void Init() {
    }

    protected override void ApplyToPlayer(PlayerBodyGroup playerBody) {
      base.ApplyToPlayer( playerBody );
      var player = playerBody._Player;
      if ( player._isDead ) return;

      // A repeat apply cancels first, so the player appears once in the list.
      if ( _ChangedPlayers.Contains( player ) ) {
        CancelEffect( player );
      }

      _ChangedPlayers.Add( player );

      player._SkillRelatedInfo.is_super_armor = true;
    }
    
    protected override void ApplyOwn() {
      base.ApplyOwn();
      ApplyToPlayer( _SkillFx._Player._MainBodyGroup );
    }
    
    public override void CancelEffectAll() {

      base.CancelEffectAll();
      // Counts down because CancelEffect removes entries.
      for ( int i = _ChangedPlayers.Count - 1; i >= 0; i-- ) {
        CancelEffect( _ChangedPlayers[i] );
      }
    }

    public override void CancelEffect( BattleCharacter chara ) {
      base.CancelEffect( chara );

      var player = chara as PlayerCharacter;
      // Characters this detail did not flag are ignored.
      if ( !_ChangedPlayers.Contains( player ) ) return;

      player._SkillRelatedInfo.is_super_armor = false;
      _ChangedPlayers.Remove( player );
    }
}
