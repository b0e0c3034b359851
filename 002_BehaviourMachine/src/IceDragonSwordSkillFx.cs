/*
 * Plays a dragon breath attack whose duration can be synchronized across clients. StartBreath
 * starts two coroutines. One shows the breath after _BreathDelay, enables the weapon collider
 * after _BreathHitDelay, and waits until _fxTimer, counted down in Update, reaches zero. The other
 * calls HitActivate every 0.2 s while _breathPlaying is set. StopFx cancels both at once.
 * SyncCurrentFxState sends the remaining time, and ReceiveCurrentFxSync restarts the breath from
 * that value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 氷竜霊断剣スキルのスキルエフェクト
/// </summary>
public class IceDragonSwordSkillFx : BaseSkillFx
{
    public Animator _DragonFxAnim;
    public GameObject _DragonFxObj;
    public GameObject _BreathObj;
    public float _BreathDelay;
    public float _BreathTime;
    public float _BreathHitDelay;
    public GameObject _CameraTarget;
    private ParticleSystem[] _BreathPSList;
    private bool _breathPlaying;
    private Coroutine _fxRoutine;
    private Coroutine _hitRoutine;
    /// <summary>
    /// Seconds of breath remaining. Update counts it down and clamps it at 0, and the breath
    /// routine polls it.
    /// </summary>
    private float _fxTimer = 0;


    protected override void Start()
    {
        base.Start();
        InitCameraMoveForward();
    }

    /// <summary>スキルエフェクトを初期化する</summary>
    /// <param name="player">プレイヤーのキャラクター</param>
    /// <param name="skillId">スキル ID</param>
    /// <param name="slot_no">スキルスロット</param>
    /// <param name="lv">スキルレベル</param>
    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);
        // The true argument includes inactive children, since the breath object is normally off
        // until the breath starts.
        _BreathPSList = _BreathObj.GetComponentsInChildren<ParticleSystem>(true);
        _breathPlaying = false;
    }

    protected override void Update()
    {
        base.Update();
        if(_fxTimer > 0)
        {
            _fxTimer -= Time.deltaTime;
            // Clamps overshoot, so a frame that would leave -0.01 stores 0, and the sync check
            // treats that as finished.
            if(_fxTimer < 0)
            {
                _fxTimer = 0;
            }
        }
    }

    public void StartBreath()
    {
        _fxRoutine =  StartCoroutine(StartBreathRoutine());
        _hitRoutine = StartCoroutine(StartContinuousHit());
        PlaySE(2, 21, 0f);
    }

    /// <summary>
    /// A timer of 0 means a fresh start: wait _BreathDelay, then run for _BreathTime. A non-zero
    /// value resumes a synced breath immediately. With remain_time 1.2, the breath shows at once
    /// and ends after about 1.2 s.
    /// </summary>
    private IEnumerator StartBreathRoutine(float timer = 0)
    {
        MoveCameraForward();

        if(timer == 0)
        {
            yield return new WaitForSeconds(_BreathDelay);
        }
        _BreathObj.SetActive(true);
        _breathPlaying = true;
        // The delayed call is registered on _DragonFxObj, so LeanTween.cancel on that object in
        // StopFx also drops a pending collider enable.
        LeanTween.delayedCall(_DragonFxObj, _BreathHitDelay, () =>
        {
            _WeaponCollGroup.gameObject.SetActive(true);
        }
        );
        _fxTimer = timer == 0 ? _BreathTime : timer;
        while (_fxTimer > 0)
        {
            yield return null;
        }
        _DragonFxAnim.SetTrigger("go_next");
        _breathPlaying = false;
        foreach (var ps in _BreathPSList)
        {
            ps.Stop();
        }
        ReturnCameraPos();
        // The particles are stopped first, and the collider and breath object are switched off 0.3
        // s later.
        yield return new WaitForSeconds(0.3f);
        _WeaponCollGroup.gameObject.SetActive(false);
        _BreathObj.SetActive(false);
        _fxRoutine = null;
    }

    private IEnumerator StartContinuousHit()
    {
        // Waits through _BreathDelay until the breath routine sets _breathPlaying, then hits every
        // 0.2 s until it is cleared.
        while (!_breathPlaying)
        {
            yield return null;
        }
        while (_breathPlaying)
        {
            HitActivate();
            yield return new WaitForSeconds(0.2f);
        }
        _hitRoutine = null;
    }

    public void StopFx()
    {
        LeanTween.cancel(_DragonFxObj);
        ResetCameraPos();
        if (_fxRoutine != null)
        {
            StopCoroutine(_fxRoutine);
        }
        if (_hitRoutine != null)
        {
            StopCoroutine(_hitRoutine);
        }
        _DragonFxObj.SetActive(false);
        _BreathObj.SetActive(false);
        _WeaponCollGroup.gameObject.SetActive(false);
        _breathPlaying = false;
        // Stops the sound only if it is still playing, then drops the reference.
        if (_CurrentPlayingSE != null && _CurrentPlayingSE.isPlaying)
        {
            _CurrentPlayingSE.Stop();
            _CurrentPlayingSE = null;
        }
    }

    /// <summary>演出タイマを同期処理</summary>
    /// <param name="data">同期情報</param>
    public override void SyncCurrentFxState(Dictionary<string, object> data = null)
    {
        // Sends nothing unless a breath is running with time left.
        if (!_breathPlaying || _fxTimer <= 0)
        {
            return;
        }
        if (data == null)
        {
            data = new Dictionary<string, object>();
        }
        // Dictionary.Add throws if the incoming dictionary already holds "remain_time".
        data.Add("remain_time", _fxTimer);
        base.SyncCurrentFxState(data);
    }

    /// <summary>演出タイマを受信して処理</summary>
    /// <param name="data">受信データ</param>
    public override void ReceiveCurrentFxSync(Dictionary<string, object> data)
    {
        // A client that is already playing the breath ignores the sync, so its own timer is not
        // overridden.
        if (_breathPlaying)
        {
            return;
        }
        base.ReceiveCurrentFxSync(data);
        // The unboxing cast requires the value to be a boxed float. A boxed double or int throws
        // InvalidCastException.
        float remainTime = (float)data["remain_time"];
        _fxRoutine = StartCoroutine(StartBreathRoutine(remainTime));
        _hitRoutine = StartCoroutine(StartContinuousHit());
    }
}
