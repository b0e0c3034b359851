/*
 * Attaches a sword effect to the player's weapon hand for a limited time and ties its colliders to
 * the player's attack windows. Enabling runs StartFx, which subscribes to the player's attack
 * events and moves the effect to the hand. DeactivationTimer then waits until _fxTimer, counted
 * down in Update, reaches zero and calls Deactivate. Deactivate undoes each subscription and
 * disables the object. The remaining time can be exported through SyncCurrentFxState and restored
 * through ReceiveCurrentFxSync.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class PhantomSwordChildSkillFx : BaseSkillFx
{
    public GameObject _weaponSubCollider;
    private Transform _DefaultParent;
    private BattleInput _BattleInput;
    private PlayerAtk[] _PlayerAtks;
    private float _fxTimer;

    /// <summary>
    /// When false, OnEnable skips StartFx and the timer, so ReceiveCurrentFxSync can start them
    /// itself with a restored remaining time.
    /// </summary>
    private bool _runOnEnable = true;
    
    protected override void Awake()
    {
        base.Awake();
        _DefaultParent = transform.parent;
        _WeaponCollGroup.gameObject.SetActive(false);
        _weaponSubCollider.SetActive(false);
    } 
    
    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);
        _BattleInput = BattleInput.instance;
        _PlayerAtks = player.gameObject.GetComponentsInChildren<PlayerAtk>(true);
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();

        if (!_runOnEnable)
            return;
        
        StartFx();
        StartCoroutine(DeactivationTimer());
    }

    protected override void Update()
    {
        base.Update();
        
        // Clamped at zero so DeactivationTimer's loop ends and SyncCurrentFxState treats the
        // effect as finished.
        if (_fxTimer > 0)
        {
            _fxTimer -= Time.deltaTime;
            
            if (_fxTimer < 0f)
                _fxTimer = 0f;
        }
    }

    private void StartFx()
    {
        // Removing before adding keeps a single subscription if StartFx runs again before
        // Deactivate.
        _Player.OnPlayerAtkEnable -= PlayerAtkOnEnable;
        _Player.OnPlayerAtkEnable += PlayerAtkOnEnable;
        
        _Player.OnPlayerAtkDisable -= PlayerAtkOnDisable;
        _Player.OnPlayerAtkDisable += PlayerAtkOnDisable;
        
        foreach (var playerAtk in _PlayerAtks)
        {
            playerAtk._ReplacedOnHit -= PlayerAtkOnHit;
            playerAtk._ReplacedOnHit += PlayerAtkOnHit;
        }

        transform.ResetTransform(_Player._weaponHand);
        // Rotated -90 degrees on Z relative to the weapon hand after the transform reset.
        transform.localRotation = Quaternion.Euler(0, 0, -90);
        
        if (_Player.isMe)
            _BattleInput.SetCurrentAnotherAtkBtnActive(false);
    }
    
    private IEnumerator DeactivationTimer(float timer = 0)
    {
        // A timer of 0 means a fresh start with _effectTime. A sync passes the time left instead,
        // so 3.2 seconds left restarts the countdown at 3.2.
        _fxTimer = timer == 0 ? _effectTime : timer;

        while (_fxTimer > 0)
            yield return null;
        
        Deactivate();
    }
    
    /// <summary>
    /// Switches the sword colliders on only while the player's own attack is enabled, re-arming the
    /// hit check first.
    /// </summary>
    private void PlayerAtkOnEnable()
    {
        HitActivate();
        _WeaponCollGroup.gameObject.SetActive(true);
        _weaponSubCollider.SetActive(true);
    }

    private void PlayerAtkOnDisable()
    {
        _WeaponCollGroup.gameObject.SetActive(false);
        _weaponSubCollider.SetActive(false);
    }
    
    /// <summary>
    /// Registered on every PlayerAtk's _ReplacedOnHit; the body does nothing with the hit.
    /// </summary>
    private void PlayerAtkOnHit(BodyCollGroup bodyGroup)
    {
    }
    public override void OnHit(BodyCollGroup aBodyCollGroup)
    {
        base.OnHit(aBodyCollGroup);
        PlaySE(3, 3);
    }
    
    public void Deactivate()
    {
        transform.parent = _DefaultParent;
       
        _Player.OnPlayerAtkEnable -= PlayerAtkOnEnable;
        _Player.OnPlayerAtkDisable -= PlayerAtkOnDisable;

        foreach (var playerAtk in _PlayerAtks)
        {
            playerAtk._ReplacedOnHit -= PlayerAtkOnHit;
        }
        
        if (_Player.isMe)
            _BattleInput.SetCurrentAnotherAtkBtnActive(true);
        
        gameObject.SetActive(false);
    }
    
    public override void SyncCurrentFxState(Dictionary<string, object> data = null)
    {
        // Sends nothing while inactive or once time has run out. Otherwise it adds the time left
        // under "remain_time" before the base call.
        if (!gameObject.activeSelf || _fxTimer <= 0)
            return;
        
        if (data == null)
            data = new Dictionary<string, object>();
        
        data.Add("remain_time", _fxTimer);
        
        base.SyncCurrentFxState(data);
    }
    
    public override void ReceiveCurrentFxSync(Dictionary<string, object> data)
    {
        // Ignored while already active, so a running sword keeps its own timer.
        if (gameObject.activeSelf)
            return;
        
        base.ReceiveCurrentFxSync(data);

        // Unboxed straight to float, so the value must arrive boxed as a float.
        var remainTime = (float)data["remain_time"];

        _runOnEnable = false;
        gameObject.SetActive(true);
        _runOnEnable = true;
            
        StartFx();
        StartCoroutine(DeactivationTimer(remainTime));
    }
}
