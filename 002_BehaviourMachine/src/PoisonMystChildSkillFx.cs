/*
 * Launches a projectile from beside the player that drifts forward while bobbing up and down. It
 * sends a state-machine event when the drift ends or when it hits something. The movement and the
 * delayed collider enable are LeanTween jobs tied to this object, so a single cancel in OnHit or
 * Deactivate stops them all.
 */
using UnityEngine;

public class PoisonMystChildSkillFx : BaseSkillFx
{
	public float _moveX;

	public float _timeX;

	public float _moveY;

	public float _timeY;

	public float _delayY;

	public float _delayWeaponGroupActive = 0.5f;

	public GroundFix _shadowBand;

	private Transform _DefaultParent;

	protected override void Awake()
	{
		base.Awake();
		// Awake runs before any enable, so this captures the parent before the first detach.
		_DefaultParent = base.transform.parent;
	}

	public override void Init(PlayerCharacter player, int skillId, string slot_no, int lv)
	{
		base.Init(player, skillId, slot_no, lv);
		_shadowBand._shooter = player.gameObject;
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		base.transform.parent = null;
		// Detached so the projectile no longer follows the player. Init must have set _Player
		// before the first enable.
		base.transform.position = base._Player.transform.position + new Vector3(1f, 2f, 0f);
		base._WeaponCollGroup.gameObject.SetActive(value: false);
		LeanTween.delayedCall(base.gameObject, _delayWeaponGroupActive, (System.Action)delegate
		{
			base._WeaponCollGroup.gameObject.SetActive(value: true);
		});
		// The target is measured from the spawn point. With the player at x 10 facing left and
		// _moveX 8, the projectile moves from x 11 to x 3.
		Vector3 a = base.transform.position + new Vector3(_moveX * base._Player._direction, 0f, 0f);
		LeanTween.moveX(base.gameObject, a.x, _timeX).setOnComplete((System.Action)delegate
		{
			base._Fsm.SendEvent(-10);
		});
		LeanTween.moveY(base.gameObject, a.y + _moveY, _timeY).setDelay(_delayY).setEase(LeanTweenType.easeInOutCubic)
			.setLoopPingPong();
	}

	public override void OnHit(BodyCollGroup aBodyCollGroup)
	{
		base.OnHit(aBodyCollGroup);
		// This also stops a pending collider enable, so a hit during the first delay leaves the
		// colliders off.
		LeanTween.cancel(base.gameObject);
		base._Fsm.SendEvent(-10);
		PlaySE(3, 3);
	}

	public void Deactivate()
	{
		LeanTween.cancel(base.gameObject);
		if (_DefaultParent != null)
		{
			base.transform.parent = _DefaultParent;
		}
		base.gameObject.SetActive(value: false);
	}
}
