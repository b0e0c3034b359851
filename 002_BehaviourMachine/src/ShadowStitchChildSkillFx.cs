/*
 * A single falling stitch. Its parent places it in a grid cell near the player, and it shows its
 * visual at once but enables colliders and sound only after _moveTime.
 */
using UnityEngine;

public class ShadowStitchChildSkillFx : BaseSkillFx
{
	public GameObject _StitchObj;

	public Animator _StitchAnim;

	public float _moveTime = 1f;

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
		// Switching it off and then on restarts the stitch visual.
		_StitchObj.SetActive(value: false);
		base._WeaponCollGroup.gameObject.SetActive(value: false);
		_StitchObj.SetActive(value: true);
		LeanTween.delayedCall(base.gameObject, _moveTime, (System.Action)delegate
		{
			base._WeaponCollGroup.gameObject.SetActive(value: true);
			PlaySE(2, 23);
		});
	}

	public void SetPositionAndRotation(Vector3 player_pos, Vector3 randpos, float direction)
	{
		// Example: player at (10, 0), cell (4, 2) and direction -1 give x 6 and y 0.5, and the
		// object turns 180 degrees.
		float x = player_pos.x + randpos.x * direction;
		float y = player_pos.y + randpos.y / 2f - 0.5f;
		// Depth is set to follow height.
		Vector3 position = new Vector3(x, y, y);
		base.transform.position = position;
		float yAngle = 0f;
		if (direction < 0f)
		{
			yAngle = 180f;
		}
		base.transform.SetEulerAngles(0f, yAngle, 0f);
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
		// Reparenting is deferred to the end of the frame through the player, because Unity
		// rejects parent changes while an object is being deactivated.
		base._Player.WaitEndOfFrame(delegate
		{
			base.transform.parent = _DefaultParent;
		});
	}
}
