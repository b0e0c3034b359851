/*
 * Controls one floating sword that trails a tracer object and can be fired. On enable it detaches
 * from its parent, schedules FxEnd after effectTime, and eases towards the tracer each FixedUpdate
 * while not attacking. ShotSword turns on the collider and plays the shot triggers. The attacking
 * state is cleared when the animator leaves "sword despawn". FxEnd plays "sword end", then after
 * one second reparents and disables the sword.
 */
using System;
using System.Collections;
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class ShootingSwordChildSkillFx : BaseSkillFx
{
    public Animator animator;
    
    [ReadOnly]
    public ObservableStateMachineTrigger smTrigger;
    
    [ReadOnly]
    public bool isAttacking = false;
    
    [ReadOnly]
    public int swordNo;
    
    [ReadOnly]
    public GameObject tracerObj;
    
    [SerializeField]
    private float _followSmooth;
    
    private Transform _defaultParent;
    private bool _fxEnding = false;
    private IDisposable _followDisposable;
    
    public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
    {
        base.Init(player, skillId, slot_no, lv);

        tracerObj = new GameObject(gameObject.name + " tracer");
        // Created under the sword's parent during Init, so it stays in that parent's space while
        // the sword itself is detached.
        tracerObj.ResetTransform(transform.parent.gameObject);
    }
    
    protected override void Awake()
    {
        base.Awake();
        _defaultParent = transform.parent;
        _WeaponCollGroup.gameObject.SetActive(false);
    } 
    
    protected override void OnEnable()
    {
        base.OnEnable();
        
        _fxEnding = false;
        isAttacking = false;

        // Looked up once and then reused across later enables.
        if (smTrigger == null)
        {
            smTrigger = animator.GetBehaviour<ObservableStateMachineTrigger>();
        }
        
        transform.parent = null;
        CoroutineExtensions.WaitThenCallbackRoutine(this, effectTime, FxEnd);

        _followDisposable?.Dispose();
        IDisposable disposable = null;
        // This subscription is not tied to the object's lifetime. It therefore checks activeSelf
        // and disposes itself once the sword has been disabled.
        _followDisposable = disposable = Observable.EveryFixedUpdate().Subscribe(_ => {
            if (!gameObject.activeSelf)
            {
                disposable.Dispose();
                return;
            }
            
            if (!isAttacking)
            {
                // The lerp factor is _followSmooth times the fixed step. With 10 and 0.02 that is
                // 0.2, so each step covers a fifth of the remaining distance.
                transform.position = Vector3.Lerp(transform.position, tracerObj.transform.position, _followSmooth * Time.fixedDeltaTime);

                if (_Player._direction > 0)
                    transform.rotation = Quaternion.Euler(0, 0, 0);
                else
                    transform.rotation = Quaternion.Euler(0, 180, 0);
            }
        });
    }
    
    public void ShotSword()
    {
        isAttacking = true;
        _WeaponCollGroup.gameObject.SetActive(true);
        HitActivate();
        StartCoroutine(ShotSwordRoutine());
        
        var stateNameHash = Animator.StringToHash("sword despawn");
        // First completes after the first exit from that state, so each shot's listener removes
        // itself; AddTo(this) also covers destruction.
        smTrigger.OnStateExitAsObservable()
            .First(info => info.StateInfo.shortNameHash == stateNameHash)
            .Subscribe(info => {
                isAttacking = false;
                _WeaponCollGroup.gameObject.SetActive(false);
            })
            .AddTo(this);
    }

    private IEnumerator ShotSwordRoutine()
    {
        animator.SetTrigger("sword run");
        // Holds 0.12 seconds between the run and shock wave triggers.
        yield return new WaitForSeconds(0.12f);
        animator.SetTrigger("shock wave");
    }

    private void FxEnd()
    {
        
        if (_fxEnding)
            return;

        _fxEnding = true;

        // A coroutine cannot start on an inactive object, so the end animation is skipped.
        // _fxEnding stays set until the next OnEnable.
        if (gameObject.activeInHierarchy)
        {
            StartCoroutine(EndFxAnim());
        }
    }
    
    private IEnumerator EndFxAnim()
    {
        animator.SetTrigger("sword end");
        yield return new WaitForSeconds(1);
        transform.parent = _defaultParent;
        transform.localRotation = Quaternion.identity;
        gameObject.SetActive(false);
    }
    
    public void Deactivate()
    {
        FxEnd();
    }
    
    /// <summary>
    /// Cancelling all effects ends the sword the same way its timer does.
    /// </summary>
    public override void CancelEffectAll()
    {
        base.CancelEffectAll();
        
        FxEnd();
    }
}
