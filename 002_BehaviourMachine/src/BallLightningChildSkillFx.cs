/*
 * Launches a lightning ball from two units ahead of and two units above the player, with no
 * parent, so it moves in world space. After _delay seconds it turns on its weapon colliders and
 * tweens along x to a target _move units ahead of the player. On arrival it bursts: two sparks
 * appear at random tilts, down is permitted, and hits are re-enabled every _hitActiveTimeSpan
 * seconds. Disabling cancels its tweens and restores the parent at the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallLightningChildSkillFx : BaseSkillFx {
    [SerializeField]
    private Transform _BallFx;
    [SerializeField]
    private Transform _SparkFx;
    [SerializeField]
    private Transform _Spark2Fx;
    [SerializeField]
    private Animator _BallFxAnim;
    [SerializeField]
    private Animator _SparkFxAnim;
    [SerializeField]
    private float _move;
    [SerializeField]
    private float _time;
    [SerializeField]
    private float _delay;
    [SerializeField]
    private LeanTweenType _moveTweenType = LeanTweenType.linear;
    [SerializeField]
    private float _hitActiveTimeSpan = 0.3f;

    private Transform _defaultParent;
	
	protected override void Awake()
	{
		base.Awake();
		
		_defaultParent = transform.parent;
	}
    protected override void OnEnable()
	{
        base.OnEnable();

        transform.parent = null;

		transform.position = _Player.transform.position + new Vector3(_Player._direction * 2f, 2f, 0f);
		
		_SparkFx.gameObject.SetActive(false);
		_Spark2Fx.gameObject.SetActive(false);
		
		_WeaponCollGroup.gameObject.SetActive(false);
		
		// Down is not permitted while the ball is flying; StartBomb permits it again at the burst.
		_ActionFactor.downPermit = false;
		
		StartCoroutine(ActiveRoutine());
	}
	
	private IEnumerator ActiveRoutine()
	{
		_BallFx.gameObject.SetActive(true);
		yield return new WaitForSeconds(_delay);
		
		_WeaponCollGroup.gameObject.SetActive(true);
		
		// The target is measured from the player's x at this moment, not from the ball's x; with
		// player x 5, _direction -1 and _move 8, the target is -3.
		float distX = _Player.transform.position.x + _Player._direction * _move;
		LeanTween.moveX(gameObject, distX, _time).setEase(_moveTweenType).setOnComplete(StartBomb);
	}
	
	public override void OnHit(BodyCollGroup aBodyCollGroup)
	{
        base.OnHit(aBodyCollGroup);
    }

    private void StartBomb()
	{
		_BallFxAnim.SetTrigger("go_next");
		_SparkFx.gameObject.SetActive(true);
		_SparkFx.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(-10f, 10f));
		_Spark2Fx.gameObject.SetActive(true);
		_Spark2Fx.transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(45f, 135f));
		
		StartCoroutine(HitActiveContinuously());
		
		_ActionFactor.downPermit = true;
		
		PlaySE(2, 10);
	}

    private IEnumerator HitActiveContinuously()
    {
        // The loop has no exit of its own and ends only when the coroutine stops, such as when the
        // GameObject is deactivated.
        while (true)
        {
            HitActivate();
            yield return new WaitForSeconds(_hitActiveTimeSpan);
        }
    }

    public void Deactivate()
    {
        LeanTween.cancel(gameObject);

		transform.parent = _defaultParent;
			
        gameObject.SetActive(false);
    }

    protected override void OnDisable()
    {
        base.OnDisable();

        LeanTween.cancel(gameObject);

		// The reparent runs at the end of the frame, hosted by _Player rather than by this object,
		// which is being disabled.
		CoroutineExtensions.WaitEndOfFrame(_Player, () =>
        {
			transform.parent = _defaultParent;
        });
    }
}
