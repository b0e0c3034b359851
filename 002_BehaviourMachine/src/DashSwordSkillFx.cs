/*
 * Runs a forward dash followed by a delayed slash. StartMove tweens the seed object along the
 * facing direction after _moveDelay. OnStep3 advances the wind and spark animators and stops the
 * sword particles. After _slashDelay it shows the slash and enables its hit collider for 0.5 s,
 * and a coroutine re-triggers hits for as long as that collider stays active.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 迅脚剣スキルのスキルエフェクト
/// </summary>
public class DashSwordSkillFx : BaseSkillFx
{
    public Animator _SwordSparkAnim;
    public Animator _SlashAnim;
    public Animator _WindAnim;
    public GameObject _SlashObj;
    public ParticleSystem _SwordPs;
    public GameObject _slashHitCollider;
    public float _moveX; //移動距離
    public float _moveTime; //移動にかかる時間
    public float _moveDelay; //移動～ホールド開始までの時間
    public float _slashDelay; //ホールド開始～スラッシュ開始までの遅延
    public LeanTweenType _moveTweenType = LeanTweenType.linear; //移動攻撃のイージング

    protected override void Awake()
    {
        base.Awake();
        // Keeps the inherited weapon collision group off. Hits for this skill come from
        // HitActivate calls while _slashHitCollider is active.
        _WeaponCollGroup.gameObject.SetActive(false);
    }

    public void StartMove()
    {
        // Target X is the current world X plus _direction * _moveX, for example 10 + 1 * 4 = 14.
        float posX = _Player.actualTransform.position.x + _Player._direction * _moveX;
        LeanTween.moveX(_Player.seed.gameObject, posX, _moveTime).setDelay(_moveDelay).setEase(_moveTweenType);
    }

    public void OnStep3()
    {
        _WindAnim.SetTrigger("go_next");
        _SwordSparkAnim.SetTrigger("go_next");
        _SwordPs.Stop();
        LeanTween.delayedCall(_slashDelay, () =>
        {
            _SlashObj.SetActive(true);
            _slashHitCollider.SetActive(true);
            // The coroutine polls _slashHitCollider, so its lifetime is tied to the 0.5 s call
            // below. With 0.2 s waits, HitActivate runs at about 0, 0.2 and 0.4 s.
            StartCoroutine(ContinuousHitActive());
            LeanTween.delayedCall(0.5f, () =>
                {
                    _slashHitCollider.SetActive(false);
                }
            );
        }
        );
    }

    private IEnumerator ContinuousHitActive()
    {
        while (_slashHitCollider.activeSelf)
        {
            HitActivate();
            yield return new WaitForSeconds(0.2f);
        }
    }
}
