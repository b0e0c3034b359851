/*
 * Homing ice shot that flies from beside the player and turns toward the nearest active enemy. On
 * enable it detaches from its parent, appears 2 units ahead and 1 up, and starts a hit loop every
 * _hitSpan seconds. It also subscribes a LateUpdate handler that counts remainTime down, picks a
 * target on the owning client, reports target changes to the parent HomingIceSkillFx, turns
 * curAngle toward the target and moves along that angle. FxEnd is reached by timeout, by leaving
 * the range, or through Deactivate and OnDisable, and acts once per activation.
 */
using System;
using System.Collections;
using UnityEngine;
using UniRx;

public class HomingIceChildSkillFx : BaseSkillFx
{
    [SerializeField]
    private HomingIceSkillFx _parentFx;
    [SerializeField]
    private Animator _animator;
    [SerializeField]
    private float _hitSpan;
    [SerializeField]
    private float _moveSpeed;
    [SerializeField]
    private float _moveSmooth;
    
    /// <summary>
    /// Captured in Awake so FxEnd can reattach the shot after each flight.
    /// </summary>
    private Transform _defaultParent;
    private Coroutine _hitRoutine;

    [ReadOnly] 
    public EnemyCharacter target;
    private EnemyCharacter _prevTarget;
    [ReadOnly]
    public float curAngle;
    [ReadOnly]
    public float remainTime;

    [HideInInspector]
    public int targetViewId;
    /// <summary>
    /// Disposed before each re-subscription and in FxEnd, so only one LateUpdate handler drives the
    /// shot.
    /// </summary>
    private IDisposable _homingWatcher;
    /// <summary>
    /// Makes FxEnd act once per activation even though timeout, the range check, Deactivate and
    /// OnDisable can all call it; OnEnable resets it.
    /// </summary>
    private bool _fxEnding;

    protected override void Awake()
    {
        base.Awake();

        _defaultParent = transform.parent;
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        _fxEnding = false;

        transform.parent = null;
        transform.rotation = Quaternion.identity;
        if (_Player._direction > 0)
        {
            transform.position = _Player.transform.position + new Vector3(2f, 1f);
        }
        else
        {
            transform.position = _Player.transform.position + new Vector3(-2f, 1f);
        }

        // Drops any watcher left from a previous activation before Homing subscribes a new one.
        if (_homingWatcher != null)
        {
            _homingWatcher.Dispose();
        }

        Homing();
        _hitRoutine = StartCoroutine(HitRoutine());
    }

    private void Homing()
    {
        // The starting angle matches facing: 0 degrees points right and 180 points left.
        curAngle = _Player._direction > 0 ? 0f : 180f;
        // StartShotForInitSync and ReceiveCurrentFxDataSync can overwrite this value after it is
        // set.
        remainTime = this.effectTime;
        _homingWatcher = Observable.EveryLateUpdate().Subscribe(_ =>
        {
            remainTime -= Time.deltaTime;
            if (remainTime <= 0f)
            {
                FxEnd();
                return;
            }

            // Only the owner picks targets; other clients receive the target through the parent's
            // sync.
            if (_isMine)
            {
                if (target == null)
                {
                    target = SelectTarget();
                }

                // Changes are pushed once per change rather than every frame, including losing the
                // target, which is sent as view id 0.
                if (target != _prevTarget)
                {
                    targetViewId = target != null ? target.photonView.viewID : 0;
                    _parentFx.SyncChildFxTarget(this);
                    
                    _prevTarget = target;
                }
            }

            // A dead, dying or inactive target is dropped here, and the owner selects a new one on
            // the next frame.
            if (target != null && target.isActiveAndEnabled && !target.isDying && !target._isDead)
            {
                // The aim is taken from a point one unit below the shot.
                var targetDir = target.transform.position - (transform.position + new Vector3(0f, -1f));
                var targetAngle = Mathf.Atan2(targetDir.y, targetDir.x) * Mathf.Rad2Deg;

                var aDelta = Mathf.DeltaAngle(curAngle, targetAngle);

                // Turns a fixed step per frame, and only while the gap is at least one step; e.g.
                // angle 0, target 25, step 10 goes to 10, then 20, then stops because the 5-degree
                // gap is under a step. Non-owners turn 1.1 times the step.
                if (Mathf.Abs(aDelta) >= _moveSmooth)
                {
                    float moveSmooth = this._isMine ? _moveSmooth : _moveSmooth * 1.1f;
                    if (aDelta > 0f)
                    {
                        curAngle += moveSmooth;
                    }
                    else
                    {
                        curAngle -= moveSmooth;
                    }
                }
            }
            else
            {
                target = null;
            }
            
            SetFxPos(curAngle);

            var curPlayerPos = _Player.transform.position;
            var curPos = transform.position;
            
            // Ends when the shot is more than 8 units from y = 0, or more than 16 units
            // horizontally from the player.
            if(Mathf.Abs(curPos.y) > 8f || Mathf.Abs(curPlayerPos.x - curPos.x) > 16f)
            {
                FxEnd();
            }
        });
    }

    private void SetFxPos(float degree)
    {
        // Converts degrees to radians. x moves at _moveSpeed per second along cos, and y at half
        // that along sin; e.g. 90 degrees, speed 10, dt 0.1 gives x 0 and y 0.5.
        var pos = 0.017453292f * degree;

        float x = Mathf.Cos(pos) * _moveSpeed * Time.deltaTime;
        float y = Mathf.Sin(pos) * (0.5f * _moveSpeed * Time.deltaTime);

        // The vertical step is passed as both the second and the third argument.
        transform.AddPosition(x, y, y);
    }
    private EnemyCharacter SelectTarget()
    {
        var list = BattleCharacterList.activeEnemies;
        if(list.Count == 0) return null;

        EnemyCharacter nearestTarget = null;
        // The 1000-unit seed means only enemies closer than 1000 units can be chosen; with the
        // strict comparison, equal distances keep the earlier enemy.
        var distanceVec = new Vector3(1000f, 0f, 0f);

        foreach (var info in list)
        {
            var delta = info.transform.position - transform.position;

            if(distanceVec.sqrMagnitude > delta.sqrMagnitude)
            {
                nearestTarget = info;
                distanceVec = delta;
            }
        }

        return nearestTarget;
    }
    private void FxEnd()
    {
        if (_fxEnding) return;
        _fxEnding = true;

        if (_homingWatcher != null)
        {
            _homingWatcher.Dispose();
            _homingWatcher = null;
        }
        if (_hitRoutine != null)
        {
            StopCoroutine(_hitRoutine);
            _hitRoutine = null;
        }
            
        if (this.transform != null)
        {
            transform.parent = _defaultParent;
        }

        if (this._animator != null)
        {
            _animator.SetTrigger("go next");
        }
    }

    private IEnumerator HitRoutine()
    {
        // One WaitForSeconds is reused. The first hit happens on enable, and the loop runs until
        // FxEnd stops it.
        var wait = new WaitForSeconds(_hitSpan);
        while (true)
        {
            this.HitActivate();
            yield return wait;
        }
    }

    /// <summary>
    /// Activating runs OnEnable, which sets a fresh position and remainTime; the synced time and
    /// position then replace those values.
    /// </summary>
    public void StartShotForInitSync(float remainTime, Vector3 pos)
    {
        gameObject.SetActive(true);
        this.remainTime = remainTime;
        this.transform.position = pos;
    }

    public void Deactivate()
    {
        FxEnd();
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        FxEnd();
    }
}
