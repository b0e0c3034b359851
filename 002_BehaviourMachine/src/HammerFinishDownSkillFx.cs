/*
 * Timed arm-aura effect: while it runs, the player's finishing hits show an extra effect object on
 * the enemy. Init creates a separate base aura filtered to the hammer weapon type and copies
 * _delayTimeToApply into the button delay. StartAura hooks ModifyDamageValue on the damage event
 * and starts StopTimer. StopTimer waits for _fxTimer to run down; Update decrements it, and then
 * StopTimer unhooks the handler. Sync sends the time left so the receiver restarts its timer from
 * it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HammerFinishDownSkillFx : ArmAuraCommonSkillFx
{
    [SerializeField]
    private float _delayTimeToApply;

    [SerializeField]
    private GameObject _finishAtkFxObj;

    private float _fxTimer = 0;
    private ArmAuraCommonSkillFx _auraTopFx;

    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        this.InstantiateBaseAuraPref(out _auraTopFx);
        _auraTopFx.RegisterWeaponTypeToFilterList(EquipWeaponType.hammer);

        base.Init(player, skillId, slot_no, lv);

        _delayTimeForOnButton = _delayTimeToApply;
    }

    protected override void Update()
    {
        base.Update();

        // Clamping to zero ends StopTimer's wait loop on the next frame; e.g. 0.01 s left with a
        // 0.016 s frame becomes 0.
        if (_fxTimer > 0)
        {
            _fxTimer -= Time.deltaTime;
            if (_fxTimer < 0)
            {
                _fxTimer = 0f;
            }
        }
    }

    public override void StartAura()
    {
        base.StartAura();

        _Player.OnEnemyDamageEvents.ModifyDamageValue -= ModifyDamageValue;
        _Player.OnEnemyDamageEvents.ModifyDamageValue += ModifyDamageValue;

        StartCoroutine(StopTimer());
    }

    private IEnumerator StopTimer(float timer = 0)
    {
        // A timer argument of 0 means the full _effectTime; a positive value resumes a synced
        // remainder.
        _fxTimer = timer == 0 ? _effectTime : timer;

        // If a second StopTimer is started, both wait on the same _fxTimer and both call
        // Deactivate when it reaches zero.
        while (_fxTimer > 0)
        {
            yield return null;
        }

        Deactivate();
    }

    private void ModifyDamageValue(ref float damage, PlayerCharacter player, EnemyCharacter enemy)
    {
        // Only finishing hits that deal damage spawn the effect, and a hit that lands while the
        // object is still showing is ignored.
        if (_Player._isFinishAttack && damage > 0f && _finishAtkFxObj.activeSelf == false)
        {
            // Placed one unit above the enemy's position.
            _finishAtkFxObj.transform.position = enemy.transform.position + new Vector3(0f, 1f);
            _finishAtkFxObj.SetActive(true);
        }
    }

    public void Deactivate()
    {
        if (_Player != null && _Player.OnEnemyDamageEvents != null)
        {
            _Player.OnEnemyDamageEvents.ModifyDamageValue -= ModifyDamageValue;
        }
    }

    public override void CancelEffect(BattleCharacter target)
    {
        base.CancelEffect(target);

        if (_Player == target)
        {
            Deactivate();
        }
    }

    public override void CancelEffectAll()
    {
        base.CancelEffectAll();

        Deactivate();
        _auraTopFx.CancelEffectAll();
    }

    #region Override Methods
    // ========== VIRTUAL ==========

    public override void SyncCurrentFxState(Dictionary<string, object> data = null)
    {
        // Nothing is sent when there is no parameter-duration effect or less than one second
        // remains.
        if (_ParamStatusDurationFx == null || _fxTimer < 1f) return;

        if (data == null)
        {
            data = new Dictionary<string, object>();
        }

        data.Add("remain_time", _fxTimer);

        base.SyncCurrentFxState(data);
    }

    public override void ReceiveCurrentFxSync(Dictionary<string, object> data)
    {
        base.ReceiveCurrentFxSync(data);

        _Player.OnEnemyDamageEvents.ModifyDamageValue -= ModifyDamageValue;
        _Player.OnEnemyDamageEvents.ModifyDamageValue += ModifyDamageValue;

        // The received remainder starts a new StopTimer that counts down from the sender's time
        // instead of _effectTime.
        float fxRemainTime = (float) data["remain_time"];
        StartCoroutine(StopTimer(fxRemainTime));
    }

    #endregion
}
