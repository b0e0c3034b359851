/*
 * Stacks a multiplier bonus on battle parameters each time the skill is applied. Every apply adds
 * coefficient/100 to the chosen fields of an entry keyed by this detail in the target's
 * _BattleParamMulDic, then calls UpdateBattleParam and plays the status-up fx. Players and enemies
 * follow parallel paths with separate tracking lists. Cancelling removes the whole accumulated
 * entry at once, not one step of it.
 */
using UnityEngine;
using System.Collections.Generic;
public class IterativeParameterSkillDetail : BaseSkillDetail {

    /// <summary>
    /// Set from float_type only when a target is first added, and shared by every target. It
    /// therefore holds the type from the most recent first application.
    /// </summary>
    private BattleParameterType _ChangedParamType;
    private List<PlayerCharacter> _ChangedPlayers = new List<PlayerCharacter>();
    private List<EnemyCharacter> _ChangedEnemies = new List<EnemyCharacter>();

    public IterativeParameterSkillDetail(BaseSkillFx skillFx) : base(skillFx) { }

    public override void Init() {
    }

    protected override void ApplyToPlayer(
        PlayerBodyGroup playerBody) 
    {
        base.ApplyToPlayer( playerBody );
        var player = playerBody._Player;
        if ( player._isDead ) return;
        // Coefficient is a percentage: 10 gives 0.1 per apply, so three applies leave 0.3 on each
        // affected field.
        float increment = _SkillDetailData.coefficient / 100f;
        var stuck_param = BattleParam.zero;
        // A first apply starts from BattleParam.zero and records the target. Later applies load
        // the stored entry and add on top of it.
        if (!player._BattleParamMulDic.ContainsKey(this))
        {
            _ChangedPlayers.Add( player );
            _ChangedParamType = (BattleParameterType)_SkillDetailData.float_type;
        }
        else
        {
            stuck_param = player._BattleParamMulDic[this];
        }

        // Types not listed leave the value unchanged, so a new target still receives an all-zero
        // entry.
        switch ( _ChangedParamType )
        {
          case BattleParameterType.PhyAtk:
            stuck_param.atk += increment;
            break;
          case BattleParameterType.PhyDef:
            stuck_param.def += increment;
            break;
          case BattleParameterType.MagAtk:
            stuck_param.spell_atk += increment;
            break;
          case BattleParameterType.MagDef:
            stuck_param.spell_def += increment;
            break;
          case BattleParameterType.PhyAtkDef:
            stuck_param.atk += increment;
            stuck_param.def += increment;
            break;
          case BattleParameterType.MagAtkDef:
            stuck_param.spell_atk += increment;
            stuck_param.spell_def += increment;
            break;
          case BattleParameterType.PhyMagAtkDef:
            stuck_param.atk += increment;
            stuck_param.def += increment;
            stuck_param.spell_atk += increment;
            stuck_param.spell_def += increment;
            break;
        }

        // The key is checked again because the entry is written only after the switch. An existing
        // entry is overwritten with the accumulated value.
        if (!player._BattleParamMulDic.ContainsKey(this))
        {
            player._BattleParamMulDic.Add( this, stuck_param );
        }
        else
        {
            player._BattleParamMulDic[this] = stuck_param;
        }
        // Runs after the dictionary is written, so it sees the accumulated entry.
        player.UpdateBattleParam();
        ApplyStatusUpFx( player,
                _ChangedParamType, increment);
        // Cleared after every apply and set back to true by CancelEffect.
        _fxListCountUpFlag = false;
    }
    
    protected override void ApplyOwn() {
        base.ApplyOwn();
        ApplyToPlayer( _SkillFx._Player._MainBodyGroup );
    }
    
    /// <summary>
    /// Enemy version of ApplyToPlayer, tracked in _ChangedEnemies; it stacks the same way through
    /// the enemy's _BattleParamMulDic.
    /// </summary>
    protected override void ApplyToEnemy( 
        EnemyBodyGroup enemyBody ) {

      base.ApplyToEnemy( enemyBody );
      var enemy = enemyBody._Enemy;
      float increment = _SkillDetailData.coefficient / 100f;
      var stuck_param = BattleParam.zero;
      if ( !enemy._BattleParamMulDic.ContainsKey( this ) )
      {
        _ChangedEnemies.Add( enemy );
        _ChangedParamType = (BattleParameterType)_SkillDetailData.float_type;
      }
      else
      {
        stuck_param = enemy._BattleParamMulDic[this];
      }
      switch ( _ChangedParamType )
      {
        case BattleParameterType.PhyAtk:
          stuck_param.atk += increment;
          break;
        case BattleParameterType.PhyDef:
          stuck_param.def += increment;
          break;
        case BattleParameterType.MagAtk:
          stuck_param.spell_atk += increment;
          break;
        case BattleParameterType.MagDef:
          stuck_param.spell_def += increment;
          break;
        case BattleParameterType.PhyAtkDef:
          stuck_param.atk += increment;
          stuck_param.def += increment;
          break;
        case BattleParameterType.MagAtkDef:
          stuck_param.spell_atk += increment;
          stuck_param.spell_def += increment;
          break;
        case BattleParameterType.PhyMagAtkDef:
          stuck_param.atk += increment;
          stuck_param.def += increment;
          stuck_param.spell_atk += increment;
          stuck_param.spell_def += increment;
          break;
      }

      if ( !enemy._BattleParamMulDic.ContainsKey( this ) )
      {
        enemy._BattleParamMulDic.Add( this, stuck_param );
      }
      else
      {
        enemy._BattleParamMulDic[this] = stuck_param;
      }
      enemy.UpdateBattleParam();
      ApplyStatusUpFx( enemy,
          _ChangedParamType, increment);
      _fxListCountUpFlag = false;
    }
    
    public override void CancelEffectAll() {

      base.CancelEffectAll();
      // Both loops count down because each cancel removes from the list being walked.
      for ( int i = _ChangedPlayers.Count - 1; i >= 0; i-- ) {
        CancelEffect( _ChangedPlayers[i] );
      }
      for ( int i = _ChangedEnemies.Count - 1; i >= 0; i-- ) {
        CancelEffect( _ChangedEnemies[i] );
      }
    }

    public override void CancelEffect( BattleCharacter chara ) {
      base.CancelEffect( chara );

      // Dispatches to the private overload that matches the runtime type. Other character types
      // get only the base cancel and the flag reset.
      if ( chara is PlayerCharacter ) {
        CancelEffect( ( chara as PlayerCharacter ) );
      }
      else if ( chara is EnemyCharacter ) {
        CancelEffect ( ( chara as EnemyCharacter ) );
      }
      _fxListCountUpFlag = true;
    }

    /// <summary>
    /// Removes the whole stacked entry in one step, so after any number of applies the player has
    /// no entry from this detail. A player not in the list is left alone.
    /// </summary>
    private void CancelEffect( PlayerCharacter player ) {
      if ( !_ChangedPlayers.Contains( player ) ) return;
      player._BattleParamMulDic.Remove( this );
      _ChangedPlayers.Remove( player );
      player.UpdateBattleParam();
    }

    private void CancelEffect( EnemyCharacter enemy ) {
      if ( !_ChangedEnemies.ContainsTarget( enemy ) ) return;
      enemy._BattleParamMulDic.Remove( this );
      _ChangedEnemies.Remove( enemy );
      enemy.UpdateBattleParam();
    }
  }
