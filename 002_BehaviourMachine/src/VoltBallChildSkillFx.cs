/*
 * Throws a ball from in front of the player that travels forward and hides at the end of its path.
 * A hit stops the ball where it is and opens a short-lived bomb collider with its explosion
 * animation.
 */
using UnityEngine;

public class VoltBallChildSkillFx : BaseSkillFx
{
	public float _moveX = 10f;

	public float _time = 1f;

	public LeanTweenType _moveTweenType = LeanTweenType.linear;

	public Animator _BallFxAnim;

	public GameObject _BombColliderObj;

	public float _delay;

	private Transform _DefaultParent;

	protected override void Awake()
	{
		base.Awake();
		_DefaultParent = base.transform.parent;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		// Resets visuals that a previous bomb may have changed.
		_BallFxAnim.gameObject.SetActive(value: true);
		_BombColliderObj.SetActive(value: false);
		base.transform.parent = null;
		base.transform.position = base._Player.transform.position + new Vector3(base._Player._direction * 3f, 2f, 0f);
		base.transform.rotation = base._Player.transform.rotation;
		base._WeaponCollGroup.gameObject.SetActive(value: false);
		LeanTween.delayedCall(base.gameObject, _delay, (System.Action)delegate
		{
			base._WeaponCollGroup.gameObject.SetActive(value: true);
		});
		// Measured from the spawn point 3 units ahead. With _moveX 10 and the player at x 0 facing
		// right, the ball travels from x 3 to x 13.
		float x = base.transform.position.x + base._Player._direction * _moveX;
		LeanTween.moveX(base.gameObject, x, _time).setEase(_moveTweenType).setDelay(_delay)
			.setOnComplete((System.Action)delegate
			{
				Deactivate();
			});
	}

	public override void OnHit(BodyCollGroup aBodyCollGroup)
	{
		base.OnHit(aBodyCollGroup);
		// Hits on an inactive ball are ignored.
		if (base.gameObject.activeSelf)
		{
			StartBomb();
		}
	}

	private void StartBomb()
	{
		// Cancelling stops the move, its scheduled Deactivate and any pending collider enable, so
		// the ball stays where it hit.
		LeanTween.cancel(base.gameObject);
		_BallFxAnim.SetTrigger("go_next");
		_BombColliderObj.SetActive(value: true);
		// The bomb collider lasts 0.5 s, and another hit within that time restarts it.
		LeanTween.delayedCall(base.gameObject, 0.5f, (System.Action)delegate
		{
			_BombColliderObj.SetActive(value: false);
		});
		PlaySE(2, 10);
	}

	public void Deactivate()
	{
		LeanTween.cancel(base.gameObject);
		base.transform.parent = _DefaultParent;
		base.gameObject.SetActive(value: false);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		LeanTween.cancel(base.gameObject);
		// Reparenting waits until the end of the frame through the player, because this object is
		// in the middle of being deactivated.
		base._Player.WaitEndOfFrame(delegate
		{
			base.transform.parent = _DefaultParent;
		});
	}
}
