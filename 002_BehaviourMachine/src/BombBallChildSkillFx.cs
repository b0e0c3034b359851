/*
 * Fires a ball from two units ahead of and two units above the player. Its weapon colliders turn
 * on after _delay, and after that same delay it tweens _move units along x, deactivating on
 * arrival if nothing was hit. The first hit while the ball is visible stops the flight, swaps to
 * the bomb visuals and enables a ground collider for one second. During that second, hits are
 * re-enabled every _burnHitTimeSpan seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BombBallChildSkillFx : BaseSkillFx {
	public Transform _BallFx;
	public Transform _BombFx;
	public Animator _BombAnim;
	public GameObject _BombHitColliderObj;
    private Transform _DefaultParent;

    public float _move = 10;
	public float _time = 1f;
	public float _delay = 0.6f;
	public LeanTweenType _moveTweenType = LeanTweenType.linear;
    public float _burnHitTimeSpan = 0.5f;
	
    protected override void Awake()
    {
        base.Awake();

		_DefaultParent = transform.parent;
    }

    protected override void OnEnable()
	{
		base.OnEnable();

        transform.parent = null;

		transform.position = _Player.transform.position + new Vector3(_Player._direction * 2f, 2f, 0f);
		transform.rotation = _Player.transform.rotation;
		_BallFx.gameObject.SetActive(true);
		_BombFx.gameObject.SetActive(false);
		_BombHitColliderObj.SetActive(false);
		
		_WeaponCollGroup.gameObject.SetActive(false);

		LeanTween.delayedCall(gameObject, _delay, () =>
		{
			_WeaponCollGroup.gameObject.SetActive(true);
		});

		// The distance is measured from the ball's own spawn x; with spawn x 7, _direction 1 and
		// _move 10, the target is 17.
		float distX = transform.position.x + _Player._direction * _move;
		LeanTween.moveX(gameObject, distX, _time).setEase(_moveTweenType).setDelay(_delay).setOnComplete(() =>
		{
            Deactivate();
		});
	}

	public override void OnHit(BodyCollGroup aBodyCollGroup)
	{
		base.OnHit(aBodyCollGroup);

		// StartBomb hides the ball, so later hits do not start the bomb again.
		if (_BallFx.gameObject.activeSelf) {
			StartBomb();
		}
	}

	private void StartBomb()
	{
		// Cancelling stops the flight and its pending Deactivate, so the bomb stays where the hit
		// happened.
		LeanTween.cancel(gameObject);
		_BallFx.gameObject.SetActive(false);
		_BombFx.gameObject.SetActive(true);
		_BombHitColliderObj.SetActive(true);
		
		LeanTween.delayedCall(gameObject, 1f, () =>
		{
			_BombHitColliderObj.SetActive(false);
		});
		
		StartCoroutine(BurnGround());
		PlaySE(2, 1);
		PlaySE(2, 5, 0.1f);
		
	}
	
    private IEnumerator BurnGround()
    {
        // The loop ends once the one-second delayed call hides the ground collider.
        while (_BombHitColliderObj.activeSelf)
        {
            HitActivate();
            yield return new WaitForSeconds(_burnHitTimeSpan);
        }
    }

	public void Deactivate()
	{
        LeanTween.cancel(gameObject);

        transform.parent = _DefaultParent;

        _BombHitColliderObj.SetActive(false);
        gameObject.SetActive(false);
	}

    protected override void OnDisable()
    {
        base.OnDisable();

        LeanTween.cancel(gameObject);

        _BombHitColliderObj.SetActive(false);

        CoroutineExtensions.WaitEndOfFrame(_Player, () =>
        {
            transform.parent = _DefaultParent;
        });
    }
}
