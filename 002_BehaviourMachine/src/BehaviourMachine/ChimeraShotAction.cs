/*
 * Behaviour-tree action that launches a Chimera shot. Update makes no other call when no shot
 * object is set, and keeps returning Running. With a shot object, it passes a random curve offset,
 * a random angle offset and a random warp vector to the enemy's ChimeraEvents.CallOnFire, then
 * returns Success. Fire takes those same three values and places the shot object at the character.
 * It then configures either a ChimeraBullet2 or a MagicBullet component and activates it.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Action/",
		icon = "Math",
		description = "T"
	)]
	public class ChimeraShotAction : CharacterAction
	{
		public GameObject _shotObj= null;
		public GameObject attack_call= null;
		public float _angle= 0;
		public float _curve= 0;
		public float _speed= 0;
		public float _gravity= 0;
		public float _attack= 0;
		public float _width= 0;
		public float _height= 1.5f;
		public bool random_equality_curve;
		public bool random_equality_angle;
		public float MAX_random_curve;
		public float MAX_random_angle;
		/// <summary>
		/// Offsets added to _curve and _angle in Fire. Reset and OnEnable set them to zero, and
		/// Fire overwrites them only when the matching random_equality flag is on, so with a flag
		/// off the bullet uses the plain base value.
		/// </summary>
		private float add_rand_curve;
		private float add_rand_angle;

		//ねじれるショットの設定
		public bool  willWarp=false;//ねじれるかり
		public Vector3 warp_vec=  Vector3.zero;//現在の下線の傾き
		public Vector3 MIN_warp_vec=  Vector3.zero;
		public Vector3 MAX_warp_vec=  Vector3.zero;
		public float warpStartTime= 0; //ねじれが始まる時間

		public float warpAfter_angle=  0;//ねじれた後を撃ったときに変化する打ち出しの角度
		public float warpAfter_curve= 0;//ねじれた後を撃ったときに変化するカーブ量
		public float warpAfter_speed=  0;//ねじれた後を撃ったときに変化するスピード
		public float warpAfter_gravity=  0; //ねじれた後のグラビティ（危い）

		public int warpAfter_direction= 1;//ねじれた後を撃ったときに変化する進行方向
		[HideInInspector]
		public PlayerWeapon _PlayerWeapon= null;
		[HideInInspector]
		public EnemyWeapon _EnemyWeapon= null;

		public SkeletonAnimation _skeleton;//身体位置取得
		
		public override void Awake()
		{	
			base.Awake ();
			Reset();
		}
		public override void Reset()
		{	
			base.Reset();
			add_rand_curve =0;
			add_rand_angle =0;

			// Takes the skeleton from the character only when none was assigned in the inspector.
			if( character != null && _skeleton == null )
			{
				_skeleton = character.skeletonAnimation;
			}
		}	
		public override void OnEnable()
		{
			base.OnEnable();
			add_rand_curve =0;
			add_rand_angle =0;
		}	

		public override Status Update()
		{
			base.Update ();

			if( _shotObj == null )
			{
				return Status.Running;
			}
			
			var chimeraEvents = enemy._MonsterEvents as ChimeraEvents;
			// Float Random.Range includes both ends, so MAX_random_curve 4 yields a curve offset
			// anywhere from 0 to 4; a maximum of 0 always yields 0.
			chimeraEvents.CallOnFire( this  ,UnityEngine.Random.Range(0,MAX_random_curve) , UnityEngine.Random.Range(0,MAX_random_angle) , warpVector());

			return Status.Success;
		}

		private Vector3 warpVector()
		{
			// Randomises only when no axis of MAX is below MIN and the vectors differ. For
			// example, MIN (0,0,0) and MAX (1,2,0) give x in 0..1, y in 0..2 and z 0. If any axis
			// of MAX is smaller than MIN, the result is Vector3.zero.
			Vector3 sabun = MAX_warp_vec - MIN_warp_vec;
			if( sabun.x >= 0 && sabun.y >= 0 && sabun.z >= 0 &&
			    sabun.sqrMagnitude > 0 )
			{
				return new Vector3(
					UnityEngine.Random.Range(MIN_warp_vec.x,MAX_warp_vec.x) ,
				    UnityEngine.Random.Range(MIN_warp_vec.y,MAX_warp_vec.y) ,
				    UnityEngine.Random.Range(MIN_warp_vec.z,MAX_warp_vec.z) );
			}else{
				return Vector3.zero;
			}
		}


		public void Fire( float _add_rand_curve , float _add_rand_angle , Vector3 _warp_vec)
		{
			// Deactivating before repositioning means the later SetActive(true) runs the shot's
			// disable/enable cycle again for each firing.
			_shotObj.SetActive( false );
			if( random_equality_curve )
				add_rand_curve = _add_rand_curve;
			if( random_equality_angle )
				add_rand_angle = _add_rand_angle;
			_shotObj.transform.position = character.transform.position;
			_shotObj.transform.rotation = character.transform.rotation;

			// X comes from the skeleton's local X plus _width; Y is applied separately to the
			// bullet body below.
			_shotObj.transform.SetLocalPositionX( _skeleton.transform.localPosition.x + _width );
			
			_shotObj.SetActive( true );

			if( attack_call != null )
				attack_call.SetActive( true );

			ChimeraBullet2 bullet = _shotObj.GetComponent<ChimeraBullet2>();
			if( bullet != null )
			{
				bullet.Initialize();

				bullet.direction = character._direction; // 向きを変更する。ポジションがかわらない 
				bullet.speed =_speed;
				// Angle and effangle both receive the same base-plus-offset value.
				bullet.angle = _angle + add_rand_angle;
				bullet.effangle = _angle + add_rand_angle;
				bullet.curve =_curve + add_rand_curve;
				bullet.gravity =_gravity;
				TransformExtension.SetLocalPositionY( bullet.bulletBody.transform , _skeleton.transform.localPosition.y + _height );

				bullet._target = enemy._target;

				bullet.willWarp			=	willWarp;				//ねじれるかり
				// The warp vector comes from the caller, not from the warp_vec field.
				bullet.warp_vec			=	_warp_vec;				//現在の下線の傾き
				bullet.warpStartTime	=	warpStartTime;
				
				bullet.warpAfter_angle		=	warpAfter_angle;
				bullet.warpAfter_curve		=	warpAfter_curve;
				bullet.warpAfter_speed		=	warpAfter_speed;
				bullet.warpAfter_gravity		=	warpAfter_gravity;
				
				bullet.warpAfter_direction	=	warpAfter_direction;
			}
			else
			{
				// The MagicBullet fallback gets no random offsets and no warp settings.
				MagicBullet magicBullet = _shotObj.GetComponent<MagicBullet>();
				if (magicBullet != null)
				{
					magicBullet.direction = character._direction;
					magicBullet.speed = _speed;
					magicBullet.angle = _angle;
					magicBullet.gravity = _gravity;
					magicBullet.origin = character.transform.localPosition;
				}
			}
			_shotObj.SetActive( true );
			if( attack_call != null )
				attack_call.SetActive( true );
			PlayerAtk atk = _shotObj.GetComponentInChildren<PlayerAtk>();
			// Empties the attack's hit list so each firing starts with no recorded hits.
			if( atk != null )atk._BodyCollGroupHitList.Clear();
				
			Animator anim = _shotObj.GetComponentInChildren<Animator>();
			// Fires the "start" trigger so the shot's animation begins again on each launch.
			if (anim != null)
				anim.SetTrigger("start");
		}

	}//ChimeraShotAction class
}//BehaviourMachine namespace
