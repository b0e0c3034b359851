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
			if (attack_call == null) {
				attack_call = new GameObject[0];
			}
		}

  		public override Status Update() {
			base.Update ();
			if (is_random_shot) {
				// Range with ints excludes the upper bound, so the result lies between random_shot
				// and objlist.Length inclusive. random_shot must not exceed objlist.Length.
				set_random_shot = UnityEngine.Random.Range(random_shot,objlist.Length+1);
			}else {
				set_random_shot = objlist.Length;
			}

			// Warnings are capped at the number of attack_call objects, so a volley larger than
			// the warning list shows warnings only on its first shots.
			if (set_random_shot>attack_call.Length) {
				set_attackcall = attack_call.Length;
			}else {
				set_attackcall = set_random_shot;
			}

			for (int i = 0;i<set_attackcall;i++) {
				attack_call[i].SetActive (false);
			}

			if(every_direction) {
				// Integer division: with 7 shots, 360/7 gives 51, not 51.43. Zero shots would
				// divide by zero.
				every_direction_curve = 360 / (set_random_shot)*1;
			}else {
				// Splits 2*_curve evenly across the volley: with _curve 30 and 3 shots, each shot
				// is offset by 20 from the last.
				every_direction_curve = _curve / (set_random_shot)*2;
			}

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
					// The shuffle is added to the running value, so the random offset drifts
					// cumulatively from shot to shot rather than being redrawn for each one.
					add_rand_curve += UnityEngine.Random.Range(-MAX_shuffle_curve,MAX_shuffle_curve);
					add_rand_angle += UnityEngine.Random.Range(-MAX_shuffle_angle,MAX_shuffle_angle);
				}
                objlist[i].transform.position = character.transform.position;
				objlist[i].transform.rotation = character.transform.rotation;
                objlist[i].transform.SetLocalPositionX((_skeleton.transform.localPosition.x+_width));
              objlist[i].SetActive (true);
              if (i < set_attackcall) {
                  attack_call[i].SetActive (true);
              }
				Bullet3 item1 = objlist[i].GetComponent<Bullet3>();
				if (item1 != null) {
					item1.Initialize();
					item1.bulletBody.transform.SetLocalPositionY((_skeleton.transform.localPosition.y+_height));
					item1.direction = character._direction;
					item1.speed = _speed;
					item1.angle = _angle+add_rand_angle;
					// Shot i gets the base curve plus i steps of the spread, so shot 0 always sits
					// at _curve plus the random offset.
					item1.curve = (_curve+every_direction_curve*i+add_rand_curve);
					item1.gravity = _gravity;
					// The origin is the local position, while the bullet was placed using the
					// world position above.
					item1.origin = character.transform.localPosition;
					if (stay_time>0) {
						item1._NextStayTime = true;
						item1._stay_time = stay_time;
					}
                    item1._target = enemy._target;
					item1.Search_wait = wait_Time;
					item1.startHoming = wait_Time;
					item1.endHoming = wait_Time+_homing_Time;
					item1.Search = _Search;
					item1.homing = _Homing;
				}else {
					MagicBullet item2 = objlist[i].GetComponent<MagicBullet>();
					if (item2 != null) {
						item2.direction = character._direction;
						item2.speed = _speed;
						item2.angle = _angle;
						item2.gravity = _gravity;
		                item2.origin = character.transform.localPosition;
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
					// Clears the hits from an earlier firing so the pooled object can strike the
					// same bodies again.
					p_atk._BodyCollGroupHitList.Clear ();
				}

                Animator item3 = objlist[i].GetComponentInChildren<Animator>();
                if (item3 != null) {
                    item3.SetTrigger ("start");
                }



			}
			return Status.Success;
  		} 
    }
}
