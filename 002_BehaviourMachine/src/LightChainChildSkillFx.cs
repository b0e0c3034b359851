/*
 * Runs one chain-shaped skill effect from enable until its end animation finishes. On enable it
 * detaches from its parent and places itself four units ahead of the player, on the side the
 * player faces. While active, a once-per-second UniRx interval re-arms the hit check as long as
 * the weapon collider group stays on. Each chain's texture scrolls along X after a staggered
 * delay, and the chain shakes when its scroll ends. At the same time, a ping-pong tween pulses the
 * alpha of the chain hue components. FxEnd is reached from the effectTime timer, from Deactivate
 * or from the inspector toggle. It scrolls the textures back, stops the particles, and after
 * _deactiveDelay restores the original parent and disables the object.
 */
using System;
using System.Collections;
using UnityEngine;
using UniRx;
using System.Linq;

public class LightChainChildSkillFx : BaseSkillFx
{
    /// <summary>
    /// Number of shake steps in ShakeChain, each held for two frames. The loop counts up from 0
    /// while below this value, so 4 gives four steps and 4.5 gives five.
    /// </summary>
    [SerializeField, Range(1f, 10f)]
    private float _maxShakeCnt = 4f;

    [SerializeField]
    private Animator _animator;

    [SerializeField]
    private GameObject[] _chainObjs;
    
    [SerializeField]
    private float _matOffsetMoveSpeed;
    
    [SerializeField]
    private float _matOffsetMoveEnd;
    
    [SerializeField]
    private float _shakeWidth = 0.02f;
    
    [SerializeField]
    private double _chainMoveSpan;
    
    /// <summary>
    /// Inspector toggle: when ticked, OnValidate runs FxEnd and clears the flag again.
    /// </summary>
    [SerializeField]
    private bool _fxEnd;

    /// <summary>
    /// One material per entry of _chainObjs at the same index, so MoveMatOffset can pair each
    /// material with its chain object.
    /// </summary>
    private Material[] _materials;
    
    private ParticleSystem[] _particeSystems;
    
    private Transform _defaultParent;

    MatHueTransition[] _matHueTransitions;
    
    MatHueTransition[] _chainMatHueTransitions;

    [SerializeField]
    private float _matAlphaTransitionTime;

    [SerializeField]
    float _matAlphaFrom;
    
    [SerializeField]
    float _matAlphaTo;
    
    LTDescr _matAlphaTween;
    
    /// <summary>
    /// Makes FxEnd run only once per activation; OnEnable clears it.
    /// </summary>
    bool _fxEnding = false;

    /// <summary>
    /// Kept so that a re-enable disposes the previous interval before subscribing a new one.
    /// </summary>
    IDisposable _hitInterval;
    
    [SerializeField]
    private float _deactiveDelay; // 모든 chain이 다 안보이면 SetActive(false) 시켜줌
    
    protected override void Awake()
    {
        base.Awake();
        _defaultParent = transform.parent;
        _WeaponCollGroup.gameObject.SetActive(false);

        _materials = new Material[_chainObjs.Length];
        for (var i = 0 ; i < _chainObjs.Length ; i++)
        {
            var go = _chainObjs[i];
            var rend = go.GetComponent<Renderer>();
            // Renderer.material returns this renderer's own material instance, so the offsets set
            // later stay on this chain only.
            _materials[i] = rend.material;
        }
        
        _particeSystems = GetComponentsInChildren<ParticleSystem>(true);
        _matHueTransitions = GetComponentsInChildren<MatHueTransition>(true);
        // Filters on the GameObject name, so only hue components under objects named with "chain"
        // get the alpha tween.
        _chainMatHueTransitions = _matHueTransitions.Where(comp => comp.name.Contains("chain")).ToArray();
    }
    
    protected override void OnEnable()
    {
        base.OnEnable();
        _fxEnding = false;
        // Detached so the effect stays put in world space instead of following the parent;
        // EndPsFxAnim puts it back under _defaultParent.
        transform.parent = null;
        transform.rotation = Quaternion.identity;
        
        // 처음 생성된 위치에서 각자 위치에 따라 어긋나 보이는 문제 해결
        if (_Player._direction > 0)
            transform.position = _Player.transform.position + new Vector3(4, 0, 0);
        else
            transform.position = _Player.transform.position + new Vector3(-4, 0, 0);
        
        _WeaponCollGroup.gameObject.SetActive(true); // 한번쯤 켜줘야 wepGroup이 새로 만들어져 힛 체크됨
        
        _hitInterval?.Dispose();
        // Declared before assignment so the lambda can dispose its own subscription. This happens
        // once the collider group has been turned off, for example by FxEnd.
        IDisposable disposable = null;
        _hitInterval = disposable = Observable.Interval(TimeSpan.FromSeconds(1)).Subscribe(_ => {
            if (_WeaponCollGroup.gameObject.activeSelf)
            {
                HitActivate();
            }
            else
            {
                disposable.Dispose();
            }
        });

        MoveMatOffset();
        MatAlphaColorTransition();

        CoroutineExtensions.WaitThenCallbackRoutine(this, effectTime, FxEnd);
    }

    /// <summary>
    /// Sets every chain texture to offset X -1. After a per-index delay, it advances the offset
    /// each LateUpdate by deltaTime times _matOffsetMoveSpeed. Once the offset passes
    /// _matOffsetMoveEnd, it snaps to that value, starts the chain shake and stops its own
    /// subscription.
    /// </summary>
    private void MoveMatOffset()
    {
        for (var i = 0 ; i < _materials.Length ; i++)
        {
            var mat = _materials[i];
            var chainObj = _chainObjs[i];
            var curOffsetX = -1f;
            var propName = "_MainTex";

            mat.SetTextureOffset(propName, new Vector2(curOffsetX, 0f));

            var waitTime = _chainMoveSpan * i;
            
            // Worked example with a span of 0.2 and five chains: waits are 0, 0.2, 0.4, 0.5 and
            // 0.6 seconds. The first three are a full span apart and the rest half a span apart.
            if (i >= 2)
                waitTime = _chainMoveSpan * 2 + _chainMoveSpan * 0.5 * (i - 2);
            
            IDisposable disposable = null;
            // Delay shifts each LateUpdate tick by waitTime, so scrolling starts that many seconds
            // later. AddTo(this) ends the subscription if the component is destroyed first.
            disposable = (Observable.EveryLateUpdate().Delay(TimeSpan.FromSeconds(waitTime)).Subscribe(_ => {
                curOffsetX += Time.deltaTime * _matOffsetMoveSpeed;
                mat.SetTextureOffset(propName, new Vector2(curOffsetX, 0f));

                // The sign of the speed picks the direction of the end test, so both positive and
                // negative scroll speeds stop at _matOffsetMoveEnd.
                if ((_matOffsetMoveSpeed > 0 && curOffsetX > _matOffsetMoveEnd) || (_matOffsetMoveSpeed < 0 && curOffsetX < _matOffsetMoveEnd))
                {
                    mat.SetTextureOffset(propName, new Vector2(_matOffsetMoveEnd, 0f));
                    StartCoroutine(ShakeChain(chainObj));
                    disposable.Dispose();
                }
                
            })).AddTo(this);
            
        }
    }

    /// <summary>
    /// 레퍼런스 바로 전에떠 보여지는 [어둡->밝게] 효과의 transition
    /// </summary>
    private void MatAlphaColorTransition()
    {
        // The tween value runs 0 to 1 over _matAlphaTransitionTime and back, lerped into the
        // _matAlphaFrom.._matAlphaTo range. The handle is stored so FxEnd can cancel it.
        _matAlphaTween = LeanTween.value(gameObject, (val) => {
            for (var i = 0 ; i < _chainMatHueTransitions.Length ; i++)
            {
                _chainMatHueTransitions[i].hsbColor.a = Mathf.Lerp(_matAlphaFrom, _matAlphaTo, val);
            }
        }, 0, 1, _matAlphaTransitionTime).setLoopPingPong();
    }

    /// <summary>
    /// reference 도착하면 나타나는 기다란 눈금들 Shake
    /// </summary>
    private IEnumerator ShakeChain(GameObject obj)
    {
        // Alternates local X between +_shakeWidth and -_shakeWidth around the starting position,
        // then restores the start. With width 0.02 and 4 steps, the offsets are +0.02, -0.02,
        // +0.02, -0.02, then back to the start.
        var tra = obj.transform;
        var defaultLPos = tra.localPosition;
        var cnt = 0f;
        var dir = new Vector3(1f, 0f);
        
        while (cnt < _maxShakeCnt)
        {
            tra.localPosition = new Vector3(dir.x * _shakeWidth, 0f) + defaultLPos;
            cnt++;
            dir *= -1f;
            yield return null;
            yield return null;
        }
        
        tra.localPosition = defaultLPos;
    }

    /// <summary>
    /// 이펙트 stop후 최초 상태로 돌림
    /// </summary>
    private void FxEnd()
    {
        if (_fxEnding)
            return;

        _fxEnding = true;
        // Turning the group off also makes the hit interval from OnEnable dispose itself on its
        // next tick.
        _WeaponCollGroup.gameObject.SetActive(false);
        
        // Reverses the scroll right away, with no delay: each texture runs from offset 0 towards
        // -1 at the negated speed, then snaps to -1.
        for (var i = 0 ; i < _materials.Length ; i++)
        {
            var mat = _materials[i];
            var curOffsetX = 0f;
            var endOffsetX = -1f;
            var moveSpeed = _matOffsetMoveSpeed * -1;
            var propName = "_MainTex";

            mat.SetTextureOffset(propName, new Vector2(curOffsetX, 0f));

            IDisposable disposable = null;
            disposable = (Observable.EveryUpdate().Subscribe(_ => {
                curOffsetX += Time.deltaTime * moveSpeed;
                mat.SetTextureOffset(propName, new Vector2(curOffsetX, 0f));

                if ((moveSpeed > 0 && curOffsetX > endOffsetX) || (moveSpeed < 0 && curOffsetX < endOffsetX))
                {
                    mat.SetTextureOffset(propName, new Vector2(endOffsetX, 0f));
                    disposable.Dispose();
                }

            })).AddTo(this);
            
        }
        
        // Stops the alpha pulse and leaves every chain hue component at alpha 0.5.
        _matAlphaTween.cancel();
        for (var i = 0 ; i < _chainMatHueTransitions.Length ; i++)
        {
            _chainMatHueTransitions[i].hsbColor.a = 0.5f;
        }
        
        StartCoroutine(EndPsFxAnim());
    }

    /// <summary>
    /// Fires the "circle end" animator trigger and stops all particle systems. After _deactiveDelay
    /// seconds it returns the object to its original parent and disables it, ready for the next
    /// enable.
    /// </summary>
    private IEnumerator EndPsFxAnim()
    {
        _animator.SetTrigger("circle end");
        
        for (var i = 0 ; i < _particeSystems.Length ; i++)
        {
            _particeSystems[i].Stop();
        }

        yield return new WaitForSeconds(_deactiveDelay);
        transform.parent = _defaultParent;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Entry point used by LightChainSkillFx; calls after the first in one activation return early
    /// through _fxEnding.
    /// </summary>
    public void Deactivate()
    {
        FxEnd();
    }

    /// <summary>
    /// Unity calls this in the editor when inspector values change, which lets _fxEnd act as a test
    /// button.
    /// </summary>
    void OnValidate()
    {
        if (_fxEnd)
        {
            FxEnd();
            _fxEnd = false;
        }
    }
}
