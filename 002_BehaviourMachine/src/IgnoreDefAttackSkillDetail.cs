/*
 * Makes a player's attacks ignore both physical and magical defence. Applying hooks a handler onto
 * the player's OnEnemyDamageEvents.ModifyAttackValueOnDamage, which sets both ignore flags on each
 * hit and then runs the base applied actions. _ChangedPlayers records hooked players so that
 * CancelEffect and CancelEffectAll can unhook them.
 */
using UnityEngine;
using System.Collections.Generic;

public class IgnoreDefAttackSkillDetail : BaseSkillDetail {

  private List<PlayerCharacter> _ChangedPlayers = new List<PlayerCharacter>();

  public IgnoreDefAttackSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}

  public override void Init() {
  }

  protected override void ApplyToPlayer(
      PlayerBodyGroup playerBody) {
    base.ApplyToPlayer( playerBody );
    var player = playerBody._Player;
    if ( player._isDead ) return;

    // Re-applying to a player that is already hooked cancels the old entry first, so each player
    // is in the list once.
    if (_ChangedPlayers.Contains(player))
    {
        CancelEffect(player);
    }

    _ChangedPlayers.Add(player);
    // Removing before adding leaves one subscription even when the handler is already attached.
    player.OnEnemyDamageEvents.ModifyAttackValueOnDamage -= ModifyOwnAttackValue;
    player.OnEnemyDamageEvents.ModifyAttackValueOnDamage += ModifyOwnAttackValue;
  }

  private void ModifyOwnAttackValue(ref AttackValues atkValue, PlayerCharacter player, EnemyCharacter enemy)
  {
    atkValue.phy_def_ignore = true;
    atkValue.mag_def_ignore = true;
    base.RunAppliedActions(player);
  }

  /// <summary>
  /// Left empty so that the base actions run from ModifyOwnAttackValue on each damaging hit, not at
  /// apply time.
  /// </summary>
  protected override void RunAppliedActions(
      BattleCharacter chara) {
    // なにもしない
  }

  protected override void ApplyOwn() {
    base.ApplyOwn();
    ApplyToPlayer( _SkillFx._Player._MainBodyGroup );
  }

  public override void CancelEffectAll() {
    base.CancelEffectAll();

    // Walks backwards because CancelEffect removes entries from _ChangedPlayers.
    for (var i = _ChangedPlayers.Count - 1; i >= 0; i--)
    {
        CancelEffect(_ChangedPlayers[i]);
    }
  }

  public override void CancelEffect( BattleCharacter chara ) {
    base.CancelEffect( chara );

    var player = chara as PlayerCharacter;
    if (!_ChangedPlayers.Contains(player))
    {
        return;
    }

    if (player != null && player.OnEnemyDamageEvents != null)
    {
        player.OnEnemyDamageEvents.ModifyAttackValueOnDamage -= ModifyOwnAttackValue;
    }
    _ChangedPlayers.Remove(player);
  }
}
