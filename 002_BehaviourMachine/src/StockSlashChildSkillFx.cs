/*
 * A single slash: on enable it detaches and places itself beside the player. It keeps its weapon
 * colliders off for 0.5 s, then counts down _time and triggers "go_next" with a sound; a hit
 * triggers the same step early. _isActive marks it as busy for the root, and disabling returns it
 * to its parent at the end of the frame.
 */
using System.Collections;
using UnityEngine;

public class StockSlashChildSkillFx : BaseSkillFx
{
	[HideInInspector]
	public bool _isActive;

	public Animator _SlashAnim;

	private Transform _DefaultParent;

	public float _time = 5.0f;
	private float _fxTimer;
	public float FxTimer { get { return _fxTimer; } }
	private bool _runOnEnable = true;

	protected override void Awake()
	{
		base.Awake();
		_DefaultParent = transform.parent;
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		if (_runOnEnable == false)
			return;

		AdjustTransform();
		StartCoroutine(StartFx());
	}

	protected override void Update()
	{
		base.Update();
		
		if (_fxTimer > 0)
		{
			_fxTimer -= Time.deltaTime;
			if(_fxTimer < 0)			
				_fxTimer = 0;
		}
	}

	public void AdjustTransform()
	{
		var curWeaponCount	= _Player._CurrentWeaponChainCount;

		transform.parent		= null;

		var yFactor				= 2f;
		var xRand					= UnityEngine.Random.Range(-30, 0);
		var yAngle				= 0f;
		var zAngle				= 0f;
		// Facing a positive direction turns the slash 180° about y.
		if (_Player._direction > 0)
			yAngle = 180;

		// A chain count of 2 places it lower, 1 up instead of 2, and flips it 180° on z.
		if (curWeaponCount == 2)
		{
			yFactor = 1f;
			zAngle = 180f;
		}
		
		transform.position	= _Player.transform.position + new Vector3(1.6f * _Player._direction, yFactor, 0f);
		transform.SetEulerAngles(zAngle, yAngle, xRand);
	}

	public IEnumerator StartFx(float timer = 0)
	{
		_isActive = true;

		_WeaponCollGroup.gameObject.SetActive(false);
		yield return new WaitForSeconds(0.5f);
		_WeaponCollGroup.gameObject.SetActive(true);

		// A synced timer loses the 0.5 s collider wait, so a received 3 s gives 2.5 s of
		// countdown.
		_fxTimer = (timer == 0 ? _time : timer - 0.5f);
		while (_fxTimer > 0)
			yield return null;

		_SlashAnim.SetTrigger("go_next");
		this.PlaySE(3, 3);
	}

	public override void OnHit(BodyCollGroup aBodyCollGroup)
	{
		base.OnHit(aBodyCollGroup);

		_SlashAnim.SetTrigger("go_next");
		this.PlaySE(3, 2);
	}

	public void ActivateForFirstSync(float timer, Vector3 pos)
	{
		_runOnEnable = false;
		gameObject.SetActive(true);
		_runOnEnable = true;
		
		AdjustTransform();
		transform.position = pos;
		StartCoroutine(StartFx(timer));
	}

	public void Deactivate()
	{
		if (_DefaultParent != null)
			transform.parent = _DefaultParent;

		_isActive = false;
		gameObject.SetActive(false);
	}

	protected override void OnDisable()
	{
		base.OnDisable();

		_isActive = false;
		// Reparenting is deferred to the end of the frame and run on the player, because
		// coroutines can't start on an inactive object.
		CoroutineExtensions.WaitEndOfFrame(_Player, () =>
		{
			if (_DefaultParent != null)
				transform.parent = _DefaultParent;
		});
	}
}
