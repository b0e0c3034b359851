/*
 * Converts a player's current physical defence into an equal flat attack bonus, held under this
 * detail in _BattleParamAddDic. It also hooks a handler on OnOwnDamageEvents that sets
 * phy_def_ignore on the attack values and then runs the base applied actions. Cancel removes the
 * bonus, unhooks the handler and recomputes the parameters.
 */
using UnityEngine;
using System.Collections.Generic;

public class PhyDefToPhyAtkSkillDetail : BaseSkillDetail {
    
    private List<PlayerCharacter> _ChangedPlayer = new List<PlayerCharacter>();

    public PhyDefToPhyAtkSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}
    

    public override void Init() {
    }

    protected override void ApplyToPlayer(
        PlayerBodyGroup playerBody ) {
      base.ApplyToPlayer( playerBody );
      var player = playerBody._Player;
      if ( player._isDead ) return;
      
      // Re-applying cancels first, so the defence read below excludes the previous bonus and the
      // Add finds no existing key.
      if ( _ChangedPlayer.Contains( player ) ) {
        CancelEffect( player );
      }

      _ChangedPlayer.Add( player );

      var add_param = BattleParam.zero;
      // A snapshot of def at apply time: def 80 adds 80 atk, and the bonus stays the same until
      // the skill is applied again.
      float changed_val = player._BattleParam.def;
      add_param.atk = changed_val;
      player._BattleParamAddDic.Add( this, add_param );
      
      // Unsubscribing and then subscribing keeps the handler attached once.
      player.OnOwnDamageEvents.ModifyAttackValueOnDamage -= ModifyEnemyAttackValues;
      player.OnOwnDamageEvents.ModifyAttackValueOnDamage += ModifyEnemyAttackValues;

      player.UpdateBattleParam();
      ApplyStatusUpFx( player, BattleParameterType.PhyAtk, changed_val );
    }

    private void ModifyEnemyAttackValues(ref AttackValues atkValue, PlayerCharacter player, EnemyCharacter enemy)
    {
      atkValue.phy_def_ignore = true;
      base.RunAppliedActions(player);
    }

    /// <summary>
    /// Left empty so that the base actions run from the damage handler, not at apply time.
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

      player.UpdateBattleParam();
    }
  }
