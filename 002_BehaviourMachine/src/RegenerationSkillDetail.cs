/*
 * Heals a player at a fixed interval while the skill is applied. Applications that share a player
 * and an interval pool into one static AttachedFx, which sums ratio and fixedValue and counts
 * applications. A single coroutine, started on the first applying skill fx, drives that record.
 * Cancel subtracts this detail's share and stops the coroutine when the last application is
 * removed.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

public class RegenerationSkillDetail : BaseSkillDetail {

  private float _changedRatio;
  private int _changedFixedValue;
  private AttachedFx _attachedFx;
  private List<PlayerCharacter> _changedPlayer = new List<PlayerCharacter>();
  private Dictionary<PlayerCharacter, AttachedFx> _playerFx = new Dictionary<PlayerCharacter, AttachedFx>();

  public RegenerationSkillDetail( BaseSkillFx skillFx ) : base( skillFx ) {}
  
  public override void Init() {
  }

  /// <summary>
  /// One pooled heal per player and interval. count is the number of live applications, and starter
  /// is the fx that runs the coroutine.
  /// </summary>
  private class AttachedFx {
    public BattleCharacter attached_chara;
    public float interval;
    public float ratio;
    public int fixedValue;
    public int count;
    public BaseSkillFx starter;
    public AttachedFx( BattleCharacter chara,
        float interval, float ratio, int fixedValue ) {
      attached_chara = chara;
      this.interval = interval;
      this.ratio = ratio;
      this.fixedValue = fixedValue;
      count = 1;
    }
    public PlayerCharacter player {
      get { return attached_chara as PlayerCharacter; }
    }
  }
  /// <summary>
  /// Static, so the pools and their coroutines are shared by every instance of this class.
  /// </summary>
  private static List<AttachedFx> _attachedFxList = new List<AttachedFx>();
  private static Dictionary<AttachedFx, Coroutine> 
    _coroutineList = new Dictionary<AttachedFx, Coroutine>();

  protected override void ApplyToPlayer(
      PlayerBodyGroup playerBody ) {
    base.ApplyToPlayer( playerBody );
    var player = playerBody._Player;
    if ( player._isDead ) return;

    if ( _changedPlayer.Contains( player ) ) {
      CancelEffect( player );
  }
    _changedPlayer.Add( player );

    // A coefficient of 5 gives a ratio of 0.05. These fields keep this instance's share so that
    // cancel can subtract it.
    _changedRatio = _SkillDetailData.coefficient * 0.01f;
    _changedFixedValue = _SkillDetailData.fixed_rising;
    float interval = _SkillDetailData.effect_interval;
    
    // Two applications with the same interval join one record: ratios 0.05 and 0.03 heal at 0.08,
    // with a count of 2.
    _attachedFx = _attachedFxList.FirstOrDefault( d =>
        d.attached_chara == player && d.interval == interval );
    if ( _attachedFx != null ) {
      _attachedFx.ratio += _changedRatio;
      _attachedFx.fixedValue += _changedFixedValue;
      _attachedFx.count++;
    }
    else {
      _attachedFx = new AttachedFx( player, interval,
          _changedRatio, _changedFixedValue );
      _attachedFxList.Add( _attachedFx );
    }
    
    _playerFx[player] = _attachedFx;
    // Unity runs a coroutine up to its first yield inside StartCoroutine, so RegenerationRoutine
    // copies _attachedFx before anything can change that field.
    if ( !_coroutineList.ContainsKey( _attachedFx ) ) {
      var coroutine = _SkillFx.StartCoroutine(
          RegenerationRoutine() );
      _attachedFx.starter = _SkillFx;
      _coroutineList.Add( _attachedFx, coroutine );
    }
  }

  private IEnumerator RegenerationRoutine() {
    var fx = _attachedFx;
    // The interval is in milliseconds: 2000 gives a wait of 2 seconds.
    var span = fx.interval * 0.001f;
    var player = fx.player;
    while ( true ) {

      // 回復計算はホストがやる
      if ( PhotonNetwork.isMasterClient )
      {
          player.HpRecovery( fx.ratio,
              fx.fixedValue );
      }

      // Runs on every client, unlike the heal above.
      ApplyHpRecoveryFx( player, false );

      yield return new WaitForSeconds( span );
    }
  }
  
  protected override void ApplyOwn() {
      base.ApplyOwn();
      ApplyToPlayer( _SkillFx._Player._MainBodyGroup );
  }
  
  public override void CancelEffectAll() {
    base.CancelEffectAll();
    for ( int i = _changedPlayer.Count - 1; i >= 0; i-- ) {
      CancelEffect( _changedPlayer[i] );
    }
  }
  public override void CancelEffect( BattleCharacter chara ) {
    base.CancelEffect( chara );
    var player = chara as PlayerCharacter;
  if ( !_changedPlayer.Contains( player ) ) return;
    _changedPlayer.Remove( player );
    var fx = _playerFx[player];
    _playerFx.Remove( player );
    // If other applications are still pooled, only this instance's share is taken out. The last
    // one removes the record and stops the coroutine on the fx that started it.
    if ( fx.count > 1 ) {
      fx.ratio -= _changedRatio;
      fx.fixedValue -= _changedFixedValue;
      fx.count--;
    }
    else {
      _attachedFxList.Remove( fx );
      if ( _coroutineList.ContainsKey( fx ) ) {
        fx.starter.StopCoroutine( _coroutineList[fx] );
        _coroutineList.Remove( fx );
      }
    }
  }
	
}
