/*
 * Fires a beam from in front of the player that slides horizontally. It plays its closing
 * animation shortly before arriving, then hides and returns to its original parent.
 */
using UnityEngine;

public class SaintBrightChildSkillFx : BaseSkillFx
{
	public float _moveX = 10f;

	public float _time = 1f;

	public LeanTweenType _moveTweenType = LeanTweenType.linear;

	public Transform _beamBody;

	public Transform _beamHead;

	public Animator _beamBodyAnim;

	public Animator _beamHeadAnim;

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
		base.transform.parent = null;
		// Spawns 4 units ahead in the facing direction and 2 units up.
		base.transform.position = base._Player.transform.position + new Vector3(base._Player._direction * 4f, 2f, 0f);
		base.transform.rotation = base._Player.transform.rotation;
		base._WeaponCollGroup.gameObject.SetActive(value: false);
		LeanTween.delayedCall(base.gameObject, _delay, (System.Action)delegate
		{
			base._WeaponCollGroup.gameObject.SetActive(value: true);
		});
		// Measured from the player, not from the spawn point. With _moveX 10 and the player at x 0
		// facing right, the beam starts at x 4 and stops at x 10.
		float x = base._Player.transform.position.x + base._Player._direction * _moveX;
		LeanTween.moveX(base.gameObject, x, _time).setEase(_moveTweenType).setDelay(_delay)
			.setOnComplete((System.Action)delegate
			{
				Deactivate();
			});
		// Fires 0.4 s before the move ends. For example, _delay 0.2 and _time 1 trigger the
		// animation at 0.8 s.
		LeanTween.delayedCall(base.gameObject, _delay + _time - 0.4f, (System.Action)delegate
		{
			_beamBodyAnim.SetTrigger("go_next");
			_beamHeadAnim.SetTrigger("go_next");
		});
	}

	public override void OnHit(BodyCollGroup aBodyCollGroup)
	{
		base.OnHit(aBodyCollGroup);
		PlaySE(3, 3);
	}

	public void Deactivate()
	{
		// Cancelling pending jobs keeps a stopped shot from re-enabling its colliders or
		// deactivating a second time.
		LeanTween.cancel(base.gameObject);
		base.transform.parent = _DefaultParent;
		base.gameObject.SetActive(value: false);
	}
}
