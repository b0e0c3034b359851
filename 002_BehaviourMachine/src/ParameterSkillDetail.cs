/*
 * Applies one non-stacking multiplier bonus of coefficient/100 to the battle parameters chosen by
 * float_type, for players and enemies. Each target gets one entry keyed by this detail in its
 * _BattleParamMulDic. Re-applying cancels the old entry before adding a fresh one, and cancelling
 * removes the entry and recomputes. Separate lists track changed players and enemies so that
 * CancelEffectAll can undo every target.
 */
using UnityEngine;
using System.Collections.Generic;

public class ParameterSkillDetail : BaseSkillDetail {

  /// <summary>
  /// Rewritten from float_type on each apply and shared by all targets. It is read within the same
  /// apply call that sets it.
  /// </summary>
  private BattleParameterType _changedParamType;
  private List<PlayerCharacter> _changedPlayers = new List<PlayerCharacter>();
  private List<EnemyCharacter> _changedEnemies = new List<EnemyCharacter>();

  public ParameterSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}
  
  public override void Init() {
  }

  protected override void ApplyToPlayer(
      PlayerBodyGroup playerBody ) {

    base.ApplyToPlayer( playerBody );
    var player = playerBody._Player;
    if ( player._isDead ) return;

    // Cancelling first removes the previous entry, so the Add below finds no existing key and
    // bonuses never stack: applying coefficient 20 twice still leaves 0.2.
    if ( _changedPlayers.Contains( player ) ) {
      CancelEffect( player );
    }
    float ratio = _SkillDetailData.coefficient / 100f;
    _changedPlayers.Add( player );
    _changedParamType = (BattleParameterType)_SkillDetailData.float_type;
		
    var stuck_param = BattleParam.zero;
    // Combined types add the same ratio to each of their fields, so PhyMagAtkDef with 0.2 puts 0.2
    // on atk, def, spell_atk and spell_def.
    switch ( _changedParamType )
    {
      case BattleParameterType.PhyAtk:
        stuck_param.atk += ratio;
        break;
      case BattleParameterType.PhyDef:
        stuck_param.def += ratio;
        break;
      case BattleParameterType.MagAtk:
        stuck_param.spell_atk += ratio;
        break;
      case BattleParameterType.MagDef:
        stuck_param.spell_def += ratio;
        break;
      case BattleParameterType.PhyAtkDef:
        stuck_param.atk += ratio;
        stuck_param.def += ratio;
        break;
      case BattleParameterType.MagAtkDef:
        stuck_param.spell_atk += ratio;
        stuck_param.spell_def += ratio;
        break;
      case BattleParameterType.PhyMagAtkDef:
        stuck_param.atk += ratio;
        stuck_param.def += ratio;
        stuck_param.spell_atk += ratio;
        stuck_param.spell_def += ratio;
        break;
      // On the player path, a parameter type that is not listed throws.
      default:
        throw new UnityException("parameter skill detail : unknown param type : " + _changedParamType);
    }
    player._BattleParamMulDic.Add( this, stuck_param );
    player.UpdateBattleParam();

    ApplyStatusUpFx( player,
        _changedParamType, ratio);
  }

  protected override void ApplyOwn() {
    base.ApplyOwn();

    ApplyToPlayer( _SkillFx._Player._MainBodyGroup );
  }

  protected override void ApplyToEnemy( 
      EnemyBodyGroup enemyBody ) {

    base.ApplyToEnemy( enemyBody );
    var enemy = enemyBody._Enemy;
    if ( enemy._isDead ) return;
    
    if( _changedEnemies.Contains( enemy ) ) {
      CancelEffect( enemy );
    }
    
    float ratio = _SkillDetailData.coefficient / 100f;
    _changedEnemies.Add( enemy );

    _changedParamType = (BattleParameterType)_SkillDetailData.float_type;
    var stuck_param = BattleParam.zero;
    // The enemy path has no default case, so a type that is not listed gives the enemy an all-zero
    // entry.
    switch ( _changedParamType )
    {
      case BattleParameterType.PhyAtk:
        stuck_param.atk += ratio;
        break;
      case BattleParameterType.PhyDef:
        stuck_param.def += ratio;
        break;
      case BattleParameterType.MagAtk:
        stuck_param.spell_atk += ratio;
        break;
      case BattleParameterType.MagDef:
        stuck_param.spell_def += ratio;
        break;
      case BattleParameterType.PhyAtkDef:
        stuck_param.atk += ratio;
        stuck_param.def += ratio;
        break;
      case BattleParameterType.MagAtkDef:
        stuck_param.spell_atk += ratio;
        stuck_param.spell_def += ratio;
        break;
      case BattleParameterType.PhyMagAtkDef:
        stuck_param.atk += ratio;
        stuck_param.def += ratio;
        stuck_param.spell_atk += ratio;
        stuck_param.spell_def += ratio;
        break;
    }
    
    enemy._BattleParamMulDic.Add( this, stuck_param );
    enemy.UpdateBattleParam();

    ApplyStatusUpFx( enemy,
        _changedParamType, ratio);
  }

  public override void CancelEffectAll() {
    base.CancelEffectAll();

    // Both loops count down because CancelEffect removes the current element.
    for ( var i = _changedPlayers.Count - 1; i >= 0; i-- ) {
      CancelEffect( _changedPlayers[i] );
    }
    for ( var i = _changedEnemies.Count - 1; i >= 0; i-- ) {
      CancelEffect( _changedEnemies[i] );
    }
  }

  /// <summary>
  /// Players and enemies are handled separately. A character this detail never changed returns
  /// without its parameters being touched.
  /// </summary>
  public override void CancelEffect( BattleCharacter chara ) {
    base.CancelEffect( chara );
    if( chara is PlayerCharacter ) {
      var player = chara as PlayerCharacter;
      if ( !_changedPlayers.Contains( player ) ) return;

      player._BattleParamMulDic.Remove( this );
      _changedPlayers.Remove( player );
      player.UpdateBattleParam();
    }
    else if ( chara is EnemyCharacter ) {
      var enemy = chara as EnemyCharacter;
      if ( !_changedEnemies.ContainsTarget( enemy ) ) return;
      enemy._BattleParamMulDic.Remove( this );
      _changedEnemies.Remove( enemy );
      enemy.UpdateBattleParam();
    }
  }
}
