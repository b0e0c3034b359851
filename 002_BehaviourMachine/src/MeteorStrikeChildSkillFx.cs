/*
 * On each enable it detaches and starts above and behind a random point near the player. It tweens
 * down to that point in 0.5 s with the ball shown, swaps to the explosion, then reparents and
 * disables itself 0.5 s later.
 */
using UnityEngine;

public class MeteorStrikeChildSkillFx : BaseSkillFx
{
	public GameObject _BallExpObj;
	public GameObject _BallRootObj;

	private Transform _DefaultParent;

	protected override void Awake()
	{
		base.Awake();
		_DefaultParent = transform.parent;
	}

	protected override void OnEnable()
	{
		base.OnEnable();

		transform.parent = null;

		_BallExpObj.SetActive(false);
		_BallRootObj.SetActive(false);

		var pos			= _Player.transform.position;
		var direction	= _Player._direction;
		var randX		= Random.Range(-7f + pos.x, 7f + pos.x);
		var randY		= Random.Range(-4f, 0f);
		
		var newPos		= new Vector3(randX, randY, randY);
		
		transform.localPosition = newPos;
		// For direction 1 the start is 6 units left, 10 up and 10 deeper than the target.
		transform.localPosition += new Vector3(-6 * direction, 10, 10);

		transform.rotation = Quaternion.Euler(0, 0, 25 * direction);

		_BallRootObj.SetActive(true);
		LeanTween.moveLocal(gameObject, new Vector3(randX, randY, randY), 0.5f).setOnComplete(() =>
		{
			_BallRootObj.SetActive(false);
			_BallExpObj.SetActive(true);

			LeanTween.delayedCall(0.5f, () =>
			{
				transform.parent = _DefaultParent;
				gameObject.SetActive(false);
			});
		});
	}
}
