/*
 * Fires a volley from a fixed list of shot objects within one Update that returns Success. Update
 * first decides how many shots to use, either all of objlist or a random count, caps the matching
 * attack_call objects at the same number, switches those off, and then walks the shots in order.
 * Each shot is placed at the character with _height and _width offsets from the skeleton and
 * switched on together with its attack_call. It receives speed, angle, curve, gravity, origin and
 * the enemy's target through Bullet2 or, failing that, MagicBullet, has any PlayerAtk hit list
 * cleared, and gets the Animator "start" trigger.
 */
using UnityEngine;
namespace BehaviourMachine
{
    [NodeInfo(
    category = "Extends/Enemy/",
    icon = "Math",
    description = "T")]
    public class OrochiShotAction : CharacterAction
    {
        public GameObject[] objlist;
        public GameObject[] attack_call;
        public float _angle;
        public float _curve;
		public float _speed;
		public float _gravity;
		public float _attack;
        public float _height = 1.5f;
        public float _width;
		public int _attackType;
        /// <summary>
        /// Lowest shot count for random volleys; the upper bound is objlist.Length.
        /// </summary>
        public int random_shot = 1;
        public bool random_shuffle;
        public float MAX_shuffle_curve;
        public float MAX_shuffle_angle;
        public bool is_random_shot;


        private int set_random_shot = 1;
        private int set_attackcall = 1;

        /// <summary>
        /// Running offsets for shuffled volleys; they are cleared only by Reset and OnEnable, so
        /// each shot adds to the previous one and the sum carries into later Update calls.
        /// </summary>
        private float add_rand_curve;
        private float add_rand_angle;

        [HideInInspector]
		public PlayerWeapon _PlayerWeapon;
		[HideInInspector]
        public EnemyWeapon _EnemyWeapon;

        public SkeletonAnimation _skeleton;

        public override void Awake()
        {
            base.Awake();

            if (character != null && _skeleton == null)
            {
                _skeleton = character.skeletonAnimation;
            }
        }

        public override void Reset()
        {
            base.Reset();
            add_rand_curve = 0;
            add_rand_angle = 0;
            set_random_shot = 1;
            set_attackcall = 1;
            
            if (character != null && _skeleton == null)
            {
                _skeleton = character.skeletonAnimation;
            }
        }

        public override void OnEnable()
        {
            base.OnEnable();
            add_rand_curve = 0;
            add_rand_angle = 0;
            set_random_shot = 1;
            set_attackcall = 1;

            // An unset attack_call becomes an empty array so the length checks in Update need no
            // null test.
            if (attack_call == null)
            {
                attack_call = new GameObject[0];
            }
        }

        public override Status Update()
        {
            base.Update();
            if (is_random_shot)
            {
                // Random.Range with ints excludes the maximum, so random_shot 1 with three shots
                // gives a count of 1, 2 or 3.
                set_random_shot = Random.Range(random_shot, objlist.Length + 1);
            }
            else
            {
                set_random_shot = objlist.Length;
            }

            if (set_random_shot > attack_call.Length)
            {
                set_attackcall = attack_call.Length;
            }
            else
            {
                set_attackcall = set_random_shot;
            }

            // Switching these off first means the SetActive(true) in the loop turns each one on
            // afresh, which runs its OnEnable again.
            for (int j = 0; j < set_attackcall; j++)
            {
                attack_call[j].SetActive(false);
            }

            for (int i = 0; i < set_random_shot; i++)
            {
                
                if (objlist[i] == null)
                {
                    // A missing shot is skipped along with its attack_call.
                    continue;
                }

                if (random_shuffle)
                {
                    add_rand_curve +=  Random.Range(-MAX_shuffle_curve, MAX_shuffle_curve);
                    
                    // The angle is drawn from the i-th of set_random_shot equal slices of the
                    // range -MAX to MAX: with MAX 30 and three shots, shot 0 draws from -30 to
                    // -10, shot 1 from -10 to 10 and shot 2 from 10 to 30.
                    add_rand_angle +=  Random.Range(-MAX_shuffle_angle + MAX_shuffle_angle * 2 /set_random_shot * i, MAX_shuffle_angle - MAX_shuffle_angle * 2/set_random_shot * ( set_random_shot - i - 1));
                }

                objlist[i].transform.position = character.transform.position;
                objlist[i].transform.rotation = character.transform.rotation;
                objlist[i].transform.SetLocalPositionY(_skeleton.transform.localPosition.y + _height);
                objlist[i].transform.SetLocalPositionX(_skeleton.transform.localPosition.x + _width);

                objlist[i].SetActive(true);
                if (i < set_attackcall)
                {
                    attack_call[i].SetActive(true);
                }
                Bullet2 bullet = objlist[i].GetComponent<Bullet2>();
                if (bullet != null)
                {
                    bullet.Initialize();
                    bullet.direction = character._direction;
                    bullet.speed = _speed;
                    bullet.angle = _angle + add_rand_angle;
                    bullet.curve = _curve +add_rand_curve;
                    bullet.gravity = _gravity;
                    bullet.origin = character.transform.localPosition;
                    // Only Bullet2 receives the shuffled angle and curve and the target; a
                    // MagicBullet gets the plain angle and no curve.
                    bullet._target = enemy._target;
                }
                else
                {
                    MagicBullet magicBullet = objlist[i].GetComponent<MagicBullet>();
                    if (magicBullet != null)
                    {
                        magicBullet.direction = character._direction;
                        magicBullet.speed = _speed;
                        magicBullet.angle = _angle;
                        magicBullet.gravity = _gravity;
                        magicBullet.origin = character.transform.localPosition;
                    }
                }
                
                objlist[i].SetActive(true);
                if (i < set_attackcall)
                {
                    attack_call[i].SetActive(true);
                }

                PlayerAtk atk = objlist[i].GetComponentInChildren<PlayerAtk>();
                if (atk != null)
                {
                    atk._BodyCollGroupHitList.Clear();
                }

                Animator anim = objlist[i].GetComponentInChildren<Animator>();
                if (anim != null)
                {
                    anim.SetTrigger("start");
                }
            }
            
			
            return Status.Success;

        }


    }
}
