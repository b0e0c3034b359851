/*
 * Launches a volley of pooled projectile objects from the character in a single Update, then
 * returns Success. It picks how many entries of objlist to fire, spreads their curve values
 * evenly, optionally adds random offsets, places each object at the character, and configures it
 * through Bullet3 or, failing that, MagicBullet. Matching attack_call warning objects are switched
 * off and then back on for the fired shots. Any PlayerAtk hit list is cleared so reused bullets
 * can hit again.
 */
using UnityEngine;
using BehaviourMachine;
    
namespace BehaviourMachine {
    /// <summary>
    /// BossShotAction: 射出物の設置.
    /// </summary>

    [NodeInfo(category = "Extends/Action/",  icon = "Math", description = "T")]
    public class BossShotAction : CharacterAction {
		public float _height = 1.5f;
		public GameObject _shotObj = null;
		public GameObject[] objlist = null;
		public GameObject[] attack_call = null;

		public GameObject _target = null;

		public float _angle;
		public float _curve;
		public float _speed;
		public float _gravity;
		public float _attack;
		public float _width;
		public int _attackType;
		public bool _Homing;
		public bool _Search;
		public float  wait_Time;
		public float _homing_Time;
		public float stay_time;
		public HitCollider hitCollision;
		public bool random_equality_curve;
		public bool random_equality_angle;
		public bool random_shuffle;

		public float MAX_random_curve;
		public float MAX_random_angle;

		public float MAX_shuffle_curve;
		public float MAX_shuffle_angle;

		public bool every_direction;

		public GameObject _shadow;

		public int random_shot = 1;

		[HideInInspector]
		public PlayerWeapon _PlayerWeapon = null;
		[HideInInspector]
        public EnemyWeapon _EnemyWeapon = null;

		public bool is_random_shot;

		public Spine.Unity.SkeletonAnimation _skeleton;
    	public GameObject parent;

     	private float every_direction_curve = 0;
		private float add_rand_curve = 0;
		private float add_rand_angle = 0;

		private int set_random_shot = 1;
		private int set_attackcall = 1;

		public override void Reset()
		{
			base.Reset ();
			every_direction_curve = 0;
			add_rand_curve = 0;
			add_rand_angle = 0;
			set_random_shot =  1;
			set_attackcall = 1;
			// Falls back to the character's skeleton only when none was assigned; the _height and
			// _width offsets are measured from its local position.
			if (character != null && _skeleton == null) {
				_skeleton = character.skeletonAnimation;
			}
		}

		public override void OnEnable() {
			base.OnEnable ();
			every_direction_curve = 0;
			add_rand_curve = 0;
			add_rand_angle = 0;
			set_random_shot =  1;
			set_attackcall = 1;
			// Ensures a non-null array so Update can read its Length.
			if (attack_call == null) {
				attack_call = new GameObject[0];
			}
		}

  		public override Status Update() {
			base.Update ();
			if (is_random_shot) {
				// The integer Range excludes its upper bound, hence the +1: random_shot 2 with 5
				// objects gives 2 to 5 shots.
				set_random_shot = UnityEngine.Random.Range(random_shot,objlist.Length+1);
			}else {
				set_random_shot = objlist.Length;
			}

			// Warnings are capped at the smaller of the shot count and the attack_call length, so
			// index i is valid whenever it is below set_attackcall.
			if (set_random_shot>attack_call.Length) {
				set_attackcall = attack_call.Length;
			}else {
				set_attackcall = set_random_shot;
			}

			for (int i = 0;i<set_attackcall;i++) {
				attack_call[i].SetActive (false);
			}

			if(every_direction) {
				// Both operands are ints, so this is integer division: 8 shots are 45 degrees
				// apart, 7 shots are 51.
				every_direction_curve = 360 / (set_random_shot)*1;
			}else {
				// Float division: _curve 30 with 3 shots gives 20, so the curves become 30, 50 and
				// 70.
				every_direction_curve = _curve / (set_random_shot)*2;
			}

			// The equality offsets are rolled once per volley and shared by every bullet in it.
			if (random_equality_curve) {
				add_rand_curve = UnityEngine.Random.Range(0,MAX_random_curve);
			}
			if (random_equality_angle) {
				add_rand_angle = UnityEngine.Random.Range(0,MAX_random_angle);
			}

			for(int i=0;i<(set_random_shot);i++) {
				if (objlist[i]==null) {
					continue;
				}
				if (random_shuffle) {
					// Shuffle accumulates from bullet to bullet as a random walk; without the
					// equality option it also carries over between Update calls until Reset or
					// OnEnable clears it.
					add_rand_curve += UnityEngine.Random.Range(-MAX_shuffle_curve,MAX_shuffle_curve);
					add_rand_angle += UnityEngine.Random.Range(-MAX_shuffle_angle,MAX_shuffle_angle);
				}
                objlist[i].transform.position = character.transform.position;
				objlist[i].transform.rotation = character.transform.rotation;
                // Position and rotation are copied from the character first, then local x is
                // replaced by the skeleton's local x plus _width.
                objlist[i].transform.SetLocalPositionX((_skeleton.transform.localPosition.x+_width));
              objlist[i].SetActive (true);
              if (i < set_attackcall) {
                  attack_call[i].SetActive (true);
              }
				Bullet3 bullet = objlist[i].GetComponent<Bullet3>();
				if (bullet != null) {
					bullet.Initialize();
					bullet.bulletBody.transform.SetLocalPositionY((_skeleton.transform.localPosition.y+_height));
					bullet.direction = character._direction;
					bullet.speed = _speed;
					bullet.angle = _angle+add_rand_angle;
					// Bullet i gets the base curve, plus i spread steps, plus the shared random
					// offset.
					bullet.curve = (_curve+every_direction_curve*i+add_rand_curve);
					bullet.gravity = _gravity;
					bullet.origin = character.transform.localPosition;
					if (stay_time>0) {
						bullet._NextStayTime = true;
						bullet._stay_time = stay_time;
					}
                    bullet._target = enemy._target;
					bullet.Search_wait = wait_Time;
					bullet.startHoming = wait_Time;
					// Homing starts after wait_Time and lasts _homing_Time seconds.
					bullet.endHoming = wait_Time+_homing_Time;
					bullet.Search = _Search;
					bullet.homing = _Homing;
				}else {
					// MagicBullet takes only direction, speed, the unrandomised angle, gravity and
					// origin; curve, homing and stay settings do not reach it.
					MagicBullet magicBullet = objlist[i].GetComponent<MagicBullet>();
					if (magicBullet != null) {
						magicBullet.direction = character._direction;
						magicBullet.speed = _speed;
						magicBullet.angle = _angle;
						magicBullet.gravity = _gravity;
		                magicBullet.origin = character.transform.localPosition;
					}

				}

                objlist[i].SetActive (true);

                // 攻撃警告表記
                if (i < set_attackcall) {
                    attack_call[i].SetActive (true);
                }

				//攻撃判定リセット
				PlayerAtk p_atk = objlist[i].GetComponentInChildren<PlayerAtk>();
				if (p_atk != null) {
					p_atk._BodyCollGroupHitList.Clear ();
				}

                Animator animator = objlist[i].GetComponentInChildren<Animator>();
                if (animator != null) {
                    animator.SetTrigger ("start");
                }



			}
			// Success after one volley makes this a one-shot node.
			return Status.Success;
  		} 
    }
}
