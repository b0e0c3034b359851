/*
 * Pulls enemies toward a wind effect while it deals repeated hits. StartVacuum orients the effect
 * by the player's facing, opens the hit group and starts three coroutines. One calls HitActivate
 * every _hitSpan, one drags enemies in front toward the effect each frame, and Timer closes
 * everything after about three seconds. The hit and pull loops run only while the hit group stays
 * active, so closing it from Timer or StopVacuum ends them.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

public class VacuumAttackSkillFx : BaseSkillFx
{
    [SerializeField] Animator _animator;
    [SerializeField] Transform _fxObj;
    [SerializeField] ParticleRotationChange _windPs1Rot;
    [SerializeField] ParticleRotationChange _windPs2Rot;
    [SerializeField] float _vacuumPower;
    [SerializeField] float _hitSpan;
    [SerializeField] float _shakeIntensity;
    [SerializeField] float _shakeDecay;

    Coroutine _timerRoutine;

    protected override void Awake()
    {
        base.Awake();
        _WeaponCollGroup.gameObject.SetActive(false);
    }

    protected override void Start()
    {
        base.Start();
        InitCameraMoveForward();
    }

    public void StartVacuum()
    {
        if (_Player._direction > 0)
        {
            _fxObj.localRotation = Quaternion.Euler(Vector3.zero);
            _windPs1Rot.SetParticleRotation(0);
            _windPs2Rot.SetParticleRotation(0);
        }
        else
        {
            _fxObj.localRotation = Quaternion.Euler(new Vector3(0, 180, 180));
            _windPs1Rot.SetParticleRotation(-72);
            _windPs2Rot.SetParticleRotation(-72);
        }
            _WeaponCollGroup.gameObject.SetActive(true);
        StartCoroutine(StartHitRoutine());
        StartCoroutine(StartVacuumRoutine());
        _timerRoutine = StartCoroutine(Timer());
    }


    IEnumerator StartHitRoutine()
    {
        WaitForSeconds wait = new WaitForSeconds(_hitSpan);
        while (_WeaponCollGroup.isActiveAndEnabled)
        {
            HitActivate();
            yield return wait;
        }
    }

    IEnumerator StartVacuumRoutine()
    {
        WaitForEndOfFrame endOfFrame = new WaitForEndOfFrame();
        // Enemies are captured once, so enemies appearing later are not pulled.
        EnemyCharacter[] enemies = BattleCharacterList.activeEnemies.ToArray();
        string[] checkStates = new string[] { "atk", "run", "walk", "move" };
        string enableState;
        while (_WeaponCollGroup.isActiveAndEnabled)
        {
            yield return endOfFrame;
            // x follows the animated part, y comes from this object, and z copies y.
            Vector3 effPos = new Vector3(_animator.transform.position.x, transform.position.y, transform.position.y);
            foreach (var enemy in enemies)
            {
                if (enemy._isDead || enemy is BossCharacter)
                    continue;

                if ((_Player._direction > 0 && effPos.x < enemy.transform.position.x)
                    || (_Player._direction < 0 && effPos.x > enemy.transform.position.x))
                {
                    Vector3 diff = effPos - enemy.transform.position;
                    // A fixed step per frame: an enemy at x 10 with the effect at x 4 and power
                    // 0.1 moves to 9.9. Once it crosses the effect it is no longer pulled.
                    Vector3 newPos = diff.normalized * _vacuumPower;
                    enemy.transform.AddPosition(newPos.x, newPos.y, newPos.y);
					enemy._shaker.DoShake(0.3f, _shakeIntensity, _shakeDecay);
                    enableState = enemy._fsm.GetEnabledStateName().ToLower();

                    // States match by substring of the lowercased name, so any state name
                    // containing one of these words counts.
                    if(checkStates.Any(s => enableState.Contains(s)))
                    {
                        enemy._fsm.SendEvent(-3704526);
                    }
                }
            }
        }
        // Zero values stop the shake on every captured enemy, including the skipped ones.
        foreach (var enemy in enemies)
        {
			enemy._shaker.DoShake(0, 0, 0);
        }
    }

    IEnumerator Timer()
    {
        MoveCameraForward();
        yield return new WaitForSeconds(3f);
        _animator.SetTrigger("go_next");
        _Fsm.SendEvent(-489674914);
        // downPermit stays on for _hitSpan + 0.1 s, long enough to cover at least one more
        // HitActivate tick.
        _ActionFactor.downPermit = true;
        yield return new WaitForSeconds(_hitSpan + 0.1f);
        _WeaponCollGroup.gameObject.SetActive(false);
        _ActionFactor.downPermit = false;
        ReturnCameraPos();
    }

    public void StopVacuum()
    {
        ResetCameraPos();
        _WeaponCollGroup.gameObject.SetActive(false);
        _ActionFactor.downPermit = false;
        _animator.SetTrigger("go_next");
        if(_timerRoutine != null)
        {
            // Only Timer needs stopping; closing the hit group above ends the other two loops at
            // their next check.
            StopCoroutine(_timerRoutine);
            _timerRoutine = null;
        }
    }
}
