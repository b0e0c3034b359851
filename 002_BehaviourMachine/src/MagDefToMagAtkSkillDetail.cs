/*
 * Converts a player's current magic defence into an equal flat magic attack bonus, stored under
 * this detail in _BattleParamAddDic. It also hooks a handler on the player's OnOwnDamageEvents
 * that sets mag_def_ignore on the attack values and then runs the base applied actions. Cancel
 * removes the bonus, unhooks the handler and recomputes the parameters.
 */
using UnityEngine;
using System.Collections.Generic;

public class MagDefToMagAtkSkillDetail : BaseSkillDetail {
    
    private List<PlayerCharacter> _ChangedPlayer = new List<PlayerCharacter>();

    public MagDefToMagAtkSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}
    
    public override void Init() {
    }

    protected override void ApplyToPlayer(
        PlayerBodyGroup playerBody ) {

      base.ApplyToPlayer( playerBody );
      var player = playerBody._Player;
      if ( player._isDead ) return;

      // Cancelling first removes the earlier bonus and recomputes, so spell_def is read without
      // the old entry and the Add finds no existing key.
      if ( _ChangedPlayer.Contains( player ) ) {
        CancelEffect( player );
      }

      _ChangedPlayer.Add( player );

      var add_param = BattleParam.zero;
      // The value is a snapshot taken now: a spell_def of 120 adds 120 spell_atk. Later defence
      // changes do not adjust it until the skill is applied again.
      float changed_val = player._BattleParam.spell_def;
      add_param.spell_atk = changed_val;
      player._BattleParamAddDic.Add( this, add_param );
      
      // Unsubscribing first keeps the handler attached once per player.
      player.OnOwnDamageEvents.ModifyAttackValueOnDamage -= ModifyEnemyAttackValues;
      player.OnOwnDamageEvents.ModifyAttackValueOnDamage += ModifyEnemyAttackValues;

      player.UpdateBattleParam();
      ApplyStatusUpFx( player, BattleParameterType.MagAtk, changed_val );
    }

    private void ModifyEnemyAttackValues(ref AttackValues atkValue, PlayerCharacter player, EnemyCharacter enemy)
    {
      atkValue.mag_def_ignore = true;
      base.RunAppliedActions(player);
    }

    /// <summary>
    /// Left empty so that the base actions run only from the damage handler.
    /// </summary>
    protected override void RunAppliedActions( BattleCharacter chara ) {
        // なにもしない
    }
    
    protected override void ApplyOwn() {
      base.ApplyOwn();
      ApplyToPlayer( _SkillFx._Player._MainBodyGroup );
    }
    
    public override void CancelEffectAll() {

      base.CancelEffectAll();
      for ( int i = _ChangedPlayer.Count - 1; i >= 0; i-- ) {
        CancelEffect( _ChangedPlayer[i] );
      }
    }

    public override void CancelEffect( BattleCharacter chara ) {
      base.CancelEffect( chara );

      var player = chara as PlayerCharacter;
      if ( !_ChangedPlayer.Contains( player ) ) return;
      player._BattleParamAddDic.Remove( this );
      _ChangedPlayer.Remove( player );

      if (player != null && player.OnOwnDamageEvents != null)
      {
          player.OnOwnDamageEvents.ModifyAttackValueOnDamage -= ModifyEnemyAttackValues;
      }
      // Recomputes after the add entry is gone, so the bonus no longer counts.
      player.UpdateBattleParam();
    }
  }
