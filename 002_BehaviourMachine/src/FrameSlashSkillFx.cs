/*
 * Runs a dash slash with repeated hit checks. Awake caches every particle system under the slash
 * effect. MoveStart fires one hit, tweens the seed object forward, and on arrival sends an FSM
 * event and stops those particles. StartLash and StopLash start and stop an endless HitActivate
 * loop through a stored coroutine handle. Each hit also plays a sound.
 */
using System.Collections;
using UnityEngine;
/// <summary>
/// 烈火暴炎剣スキルのスキルエフェクト
/// </summary>
public class FrameSlashSkillFx : BaseSkillFx
{
    public float _moveX;
    public float _time;
    public float _delay;
    public LeanTweenType _moveTweenType = LeanTweenType.linear;
    public float _hitTimeSpan;

    public ParticleSystem _SlashAttackPS;
    public ParticleSystem _SwordEndParticlePS;
    public ParticleSystem _SwordParticlePS;
    private ParticleSystem[] _SlashAttackPSChidren;
    private Coroutine _StartLashRoutine;

    protected override void Awake()
    {
        base.Awake();
        _WeaponCollGroup.gameObject.SetActive(false);
        // The true argument includes inactive children, so particle systems that are currently
        // switched off are also stopped when the move completes.
        _SlashAttackPSChidren = _SlashAttackPS.gameObject.GetComponentsInChildren<ParticleSystem>(true);
    }

    public void MoveStart()
    {
        HitActivate();
        float posX = _Player.actualTransform.position.x + _Player._direction * _moveX;
        LeanTween.moveX(_Player.seed.gameObject, posX, _time).setDelay(_delay).setEase(_moveTweenType).setOnComplete(() =>
            {
                // The event ID is sent to the FSM exactly when the dash tween finishes.
                _Fsm.SendEvent(-489674914);
                foreach (var ps in _SlashAttackPSChidren)
                {
                    ps.Stop();
                }
            }
        );
    }

    public override void OnHit(BodyCollGroup aBodyCollGroup)
    {
        base.OnHit(aBodyCollGroup);
        PlaySE(2, 3, 0f);
    }

    public void StartLash()
    {
        // Keeps the handle so that StopLash can stop this particular loop.
        _StartLashRoutine = StartCoroutine(StartLashRoutine());
    }

    private IEnumerator StartLashRoutine()
    {
        // Never ends on its own. It calls HitActivate every _hitTimeSpan seconds until StopLash
        // stops it.
        while (true)
        {
            HitActivate();
            yield return new WaitForSeconds(_hitTimeSpan);
        }
    }

    public void StopLash()
    {
        if (_StartLashRoutine != null)
        {
            StopCoroutine(_StartLashRoutine);
        }
    }
}
