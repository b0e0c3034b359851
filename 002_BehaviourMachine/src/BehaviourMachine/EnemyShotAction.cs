/*
 * Relaunches a reusable enemy shot object on each Update and returns Success. The shot is
 * deactivated, its bullet sent back to its origin parent, and an optional attack factor applied
 * from the enemy's table. It is then placed at the character with width and height offsets and
 * configured as an EnemyBullet or, failing that, a MagicBullet. Finally the shot is reactivated,
 * its hit list cleared and its animator triggered.
 */
using BehaviourMachine;
using Random = UnityEngine.Random;
using System;
using System.Linq.Expressions;
using UnityEngine;

namespace BehaviourMachine
{ 
	[NodeInfo(
		category = "Extends/Action/",
		icon = "Math",
		description = "T"
	)]
	public class EnemyShotAction : CharacterAction
	{
		public GameObject _shotObj= null;
		public float _angle= 0;
		public float _curve= 0;
		public float _speed= 0;
		public float _gravity= 0;
		public float _width= 0;
		public float _height= 1.5f;
		public float _hitStartTime = 0;
		[HideInInspector]
		public PlayerWeapon _PlayerWeapon= null;
		[HideInInspector]
		public EnemyWeapon _EnemyWeapon= null;

		public SkeletonAnimation _skeleton;//身体位置取得
		public string _setFactor = string.Empty;
		
		public override void Awake()
		{	
			base.Awake ();
			if( character != null && _skeleton == null )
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
			base.Update();
			// Retries the skeleton lookup when Awake ran before the character had one.
			if( _skeleton == null && _skeleton == null && character.skeletonAnimation != null )
			{
				_skeleton = character.skeletonAnimation;
			}
			EnemyBullet bullet = _shotObj.GetComponent< EnemyBullet >();
			// Deactivating first lets the SetActive(true) below run the shot's enable logic again
			// for each launch.
			if( _shotObj.activeSelf == true )
				_shotObj.SetActive(false);
			// The bullet is sent back to its origin parent before the transform is set, so the new
			// position applies under that parent.
			if( bullet != null )
				bullet.ReturnOriginParent();
			// An empty key leaves the factor unchanged; otherwise it is looked up by name in the
			// enemy's _ActionFactorSet.
			if( _setFactor != string.Empty && bullet != null )
				bullet._atkhit_playercheck.SetFactor = enemy._ActionFactorSet[_setFactor];
			
			_shotObj.transform.position 		= character.transform.position ;
			_shotObj.transform.rotation			= character.transform.rotation;
			// Local X is the skeleton's local X plus _width; the height offset is applied to the
			// bullet body only.
			_shotObj.transform.SetLocalPositionX( _skeleton.transform.localPosition.x + _width );
			_shotObj.SetActive( true );
			
			if( bullet != null )
			{
				bullet.Initialize();
				TransformExtension.SetLocalPositionY( bullet.bulletBody.transform , _skeleton.transform.localPosition.y + _height );
				bullet.direction = character._direction; // 向きを変更する。ポジションがかわらない 
				bullet.speed =_speed;
				bullet.angle = _angle;
				bullet.effangle = _angle;
				bullet.curve =_curve;
				bullet.gravity =_gravity;
				// Origin records the character's local position at launch.
				bullet.origin = character.transform.localPosition;
				bullet._hitStartTime = _hitStartTime;
			}else{
				// The MagicBullet fallback receives no curve and no hit start time.
				MagicBullet magicBullet = _shotObj.GetComponent<MagicBullet>();
				if( magicBullet != null )
				{
					magicBullet.direction = character._direction;
					magicBullet.speed = _speed;
					magicBullet.angle = _angle;
					magicBullet.gravity = _gravity;
					magicBullet.origin = character.transform.localPosition;
				}
			}
			_shotObj.SetActive( true );
			
			PlayerAtk atk = _shotObj.GetComponentInChildren<PlayerAtk>();
			// Clears earlier hits so the relaunched shot starts with an empty hit list.
			if( atk != null )atk._BodyCollGroupHitList.Clear();
			
			Animator anim = _shotObj.GetComponentInChildren<Animator>();
			if (anim != null)
				anim.SetTrigger("start");
			
			return Status.Success;
		}
		
	}//EnemyShotAction class
}//BehaviourMachine namespace
