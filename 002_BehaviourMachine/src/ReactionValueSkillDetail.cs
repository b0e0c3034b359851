/*
 * Raises a player's stagger_atk multiplier by coefficient/100 through an entry keyed by this
 * detail in _BattleParamMulDic. Re-applying replaces the entry instead of stacking, and cancel
 * removes it.
 */
using UnityEngine;
using System.Collections.Generic;

public class ReactionValueSkillDetail : BaseSkillDetail {
    
    private float _ChangedValue;
    private List<PlayerCharacter> _ChangedPlayers = new List<PlayerCharacter>();

    public ReactionValueSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}

    public override void Init() {
    }

    protected override void ApplyToPlayer(
        PlayerBodyGroup playerBody ) {
      base.ApplyToPlayer( playerBody );
      var player = playerBody._Player;
      if ( player._isDead ) return;
      
      // Removing the previous entry first keeps one entry per player.
      if ( _ChangedPlayers.Contains( player ) ) {
        CancelEffect( player );
      }
      
      _ChangedPlayers.Add( player );
      // A coefficient of 30 gives 0.3 on stagger_atk.
      _ChangedValue = _SkillDetailData.coefficient / 100f;

      var stuck_param = BattleParam.zero;
      stuck_param.stagger_atk += _ChangedValue;
      player._BattleParamMulDic.Add( this, stuck_param );

      player.UpdateBattleParam();
      // The fx is shown with the PhyAtk type, because that is the type passed here, even though
      // the field changed is stagger_atk.
      ApplyStatusUpFx( player,
          BattleParameterType.PhyAtk, _ChangedValue);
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

      var player = chara as PlayerCharacter;
      if ( !_ChangedPlayers.Contains( player ) ) return;
      // After the entry is removed, UpdateBattleParam recomputes without it.
      player._BattleParamMulDic.Remove( this );
      _ChangedPlayers.Remove( player );
      player.UpdateBattleParam();
    }
  }
