/*
 * Each time it is enabled, it detaches from its parent and arcs forward, dropping back to the
 * player's height. It turns its weapon colliders on after 3 seconds, then reattaches and hides
 * itself after 4 seconds.
 */
using UnityEngine;

public class EnergyMineShotChildSkillFx : BaseSkillFx {

	private Transform _DefaultParent;

	protected override void Awake()
	{
		base.Awake();
		_WeaponCollGroup.gameObject.SetActive(false);
		// Saved here so the 4-second callback can put the effect back under its original parent.
		_DefaultParent = transform.parent;
	}

	protected override void OnEnable() {
		base.OnEnable();

		var pos = _Player.transform.position;
		var len = _Player._direction;

		transform.parent = null;
		// With direction 1 it starts 2 units ahead and 2.5 up, and ends 5 units ahead at the
		// player's height.
		transform.position = new Vector3(pos.x + 2 * len, pos.y + 2.5f, pos.z);
		
		var throw_time = 1f;

		LeanTween.moveX(gameObject, pos.x + 5 * len, throw_time);

		LeanTween.delayedCall(throw_time / 2f, () =>
		{
			LeanTween.moveY(gameObject, pos.y, throw_time / 2f).setEase(LeanTweenType.easeInSine);
		});

		LeanTween.delayedCall(3f, () =>
		{
			_WeaponCollGroup.gameObject.SetActive(true);
		});

		LeanTween.delayedCall(4f, () =>
		{
			transform.parent = _DefaultParent;
			_WeaponCollGroup.gameObject.SetActive(false);
			gameObject.SetActive(false);
		});
	}
}
