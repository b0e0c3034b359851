/*
 * Fires a pre-placed projectile object in a single tick. It moves _shotObj to the character,
 * offsets it by the skeleton's local x plus _width, and activates it. It then hands speed, angle,
 * gravity, facing and origin to whichever of GoblinArcherBow or MagicBullet the object carries.
 * Last, it clears the PlayerAtk hit list, fires the "start" animator trigger and returns Success.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine {
[NodeInfo(
	category = "Extends/Action/", 
	icon = "Math",
	description = "T"
	)]
public class GoblinArcherShotAction : CharacterAction
{
	/// <summary>
	/// 発射体です
	/// </summary>
	public GameObject _shotObj;

	/// <summary>
	/// 発射先を調整します
	/// </summary>
	public float _angle;

	/// <summary>
	/// 発射してから弾道を一次関数に基づいて変化させます
	/// </summary>
	public float _curve;
	
	[HideInInspector]
	public PlayerWeapon _PlayerWeapon;
	[HideInInspector]
	public EnemyWeapon _EnemyWeapon;
	public SkeletonAnimation _skeleton;

	public float _height = 1.5f;
	public float _width;

	/// <summary>
	/// 弾速です。
	/// </summary>
	public float _speed;

	/// <summary>
	/// 重力です。0を設定すれば重力の影響は受けません。
	/// </summary>
	public float _gravity;
	
	/// <summary>
	/// Falls back to the character's own skeleton only when none was assigned in the Inspector.
	/// </summary>
	public override void Awake()
	{
		base.Awake ();
		if(null != character && null == _skeleton)
		{
			_skeleton = character.skeletonAnimation;
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();
	}
	
	public override Status Update()
	{
		base.OnTick();

		if(null == _skeleton && null == _skeleton)
		{
			if(null != character.skeletonAnimation)
				{
				_skeleton = character.skeletonAnimation;
			}
		}
		_shotObj.transform.position = character.transform.position;
		_shotObj.transform.rotation = character.transform.rotation;
		// Position and rotation are copied first, so the x offset is applied on top of the
		// character's placement.
		_shotObj.transform.SetLocalPositionX( _skeleton.transform.localPosition.x + _width );
		_shotObj.SetActive(true);
		
		GoblinArcherBow bow = _shotObj.GetComponent<GoblinArcherBow>();
		if(null != bow)
		{
			bow.Initialize();
			// Only the bow's bullet body is lifted, by the skeleton's local y plus _height, so the
			// shot leaves from the skeleton's current height (for example 0 plus the default 1.5).
			bow.bulletBody.transform.SetLocalPositionY( _skeleton.transform.localPosition.y + _height );
			bow.direction = character._direction;
			bow.speed = _speed;
			bow.angle = _angle;
			bow.curve = _curve;
			bow.gravity = _gravity;
			bow.origin = character.transform.localPosition;
		}
		else
		{
			// MagicBullet is tried only when no bow is present, and it is given no curve value.
			MagicBullet magicBullet =  _shotObj.GetComponent<MagicBullet>();
			if(null != magicBullet)
			{
				magicBullet.direction = character._direction;
				magicBullet.speed = _speed;
				magicBullet.angle = _angle;
				magicBullet.gravity = _gravity;
				magicBullet.origin = character.transform.localPosition;
			}
		}
		_shotObj.SetActive(true);
		PlayerAtk playerAtk = _shotObj.GetComponentInChildren<PlayerAtk>();
		if(null != playerAtk)
		{
			// Clearing the list lets a reused projectile hit the same body groups again on this
			// shot.
			playerAtk._BodyCollGroupHitList.Clear();
			
		}
		Animator animator = _shotObj.GetComponentInChildren<Animator>();
		if(null != animator)
		{
			animator.SetTrigger("start");
		}

		return Status.Success;
	}
}

}
