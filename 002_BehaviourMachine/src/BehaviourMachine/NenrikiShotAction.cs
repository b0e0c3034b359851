/*
 * Fires a volley from a pool of preset bullet objects. Update chooses how many bullets to fire,
 * deactivates the matching hit objects, and computes a per-bullet curve spread plus optional
 * random offsets. Each non-null bullet is placed at the character with a skeleton-relative offset
 * and reactivated. It is then configured either as a Bullet2, with homing window, enemy target and
 * optional landing follow-up, or as a MagicBullet. Finally its hit list is cleared and its "start"
 * animation triggered. Reset and OnEnable zero the random offsets and counters, and Update returns
 * Success after one frame.
 */
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(category = "Extends/Action/",
		icon = "Math",
		description = "T")]
    public class NenrikiShotAction : CharacterAction
    {
		public GameObject _shotObj;	//撃つゲームオブジェクト
        /// <summary>
        /// The bullet pool. Update fires the first set_random_shot entries in order.
        /// </summary>
        public GameObject[] objlist;    //複数弾用
		/// <summary>
		/// Hit objects paired by index with the bullets. Only the first min(volley size, array
		/// length) are used.
		/// </summary>
		public GameObject[] attack_call;	// 当たり判定
        public GameObject _target;  //狙う対象
        public float _height = 1.5f;	//弾の位置高さ補正
		public float _angle;	//真っ直ぐの角度 上が＋
		public float _curve;	//曲がる量 マイナスは上に行く
		public float _speed;	//初速
		public float _gravity;	//重力
		public float _attack;	
        public float _width;        //身体からの横位置
        public int _attackType;     //弾の属性
        public bool _Homing;        //追尾するフラグ
        public bool _Search;        //対象を探索するかどうか
        public float wait_Time;
        public float _homing_Time;      //追尾できる時間
        public float stay_time;
        public Bullet2[] landing_bullet;    //着弾後に撃つ弾
		[HideInInspector]
		public PlayerWeapon _PlayerWeapon;	//所持武器情報の取得用
		[HideInInspector]
		public EnemyWeapon _EnemyWeapon;	//所持武器情報の取得用
		public SkeletonAnimation _skeleton;

        public HitCollider hitCollision;

        public bool random_equality_curve;

        public bool random_equality_angle;

        public bool random_shuffle;

        public float MAX_random_curve;

        public float MAX_random_angle;

        public float MAX_shuffle_curve;

        public float MAX_shuffle_angle;

        public bool every_direction;
        public bool is_random_shot; 

        public GameObject parent;

        /// <summary>
        /// The lower bound for a random volley size when is_random_shot is set.
        /// </summary>
        public int random_shot = 1;
    

        private float every_direction_curve;

        private float add_rand_curve = 0;

        private float add_rand_angle = 0;

        private int add_curve_equality = 0;
    

        private int set_random_shot = 1;

        private int set_attackcall = 1;

        public GameObject _shadow;      //影

		//constructor
		public NenrikiShotAction() : base()
		{
		}

		//ノードの初期化
		public override void Awake()
		{
			base.Awake();
			if(character != null && _skeleton == null ) _skeleton = character.skeletonAnimation;
		}

		//デフォルト値にセット
		public override void Reset()
		{
			base.Reset();

            every_direction_curve = 0;
            add_rand_curve = 0;
            add_rand_angle = 0;
            add_curve_equality = 0;

            set_random_shot = 1;
            set_attackcall = 1;

            if (character != null && _skeleton == null)
                _skeleton = character.skeletonAnimation;
		}

		//アクティベートされる度実行
		public override void OnEnable()
		{
			base.OnEnable();

            every_direction_curve = 0;
            add_rand_curve = 0;
            add_rand_angle = 0;
            add_curve_equality = 0;

            set_random_shot = 1;
            set_attackcall = 1;

            if (this.attack_call == null)
            {
                this.attack_call = new GameObject[0];
            }
		}

		//update and return Status
		public override Status Update()
		{
			base.Update();
            // Random.Range on ints excludes the upper bound, so random_shot 2 with five bullets
            // gives a volley of 2 to 5.
            if (is_random_shot) 
                set_random_shot = Random.Range(this.random_shot, objlist.Length + 1);
            else
                set_random_shot = objlist.Length;

            // For example, a volley of 4 with 2 hit objects gives 2.
            if (set_random_shot > attack_call.Length) set_attackcall = attack_call.Length;
            else set_attackcall = set_random_shot;

            // Paired hit objects are turned off first so that re-enabling them below restarts
            // them.
            for (int i = 0; i < set_attackcall; i++)
            {
                attack_call[i].SetActive(false);
            }
            
            // 360 / set_random_shot is integer division. Four bullets are spaced 90 apart.
            // Otherwise the step is _curve/n×2, so _curve 30 with 3 bullets gives a step of 20 and
            // curves of 30, 50 and 70.
            if (every_direction) 
                every_direction_curve = 360 / set_random_shot;
            else
                every_direction_curve = _curve / set_random_shot*2;

            // These offsets are drawn once per volley and are shared by every bullet in it.
            if(random_equality_curve) add_rand_curve = Random.Range(0, MAX_random_curve);
            if (random_equality_angle) add_rand_angle = Random.Range(0, MAX_random_angle);

            for (int i = 0; i < set_random_shot; i++)
            {
                if (objlist[i] == null)
                    continue;

                // Shuffle adds to the shared offsets, so the randomness builds up from one bullet
                // to the next as a random walk instead of being drawn fresh each time.
                if (random_shuffle)
                {
                    add_rand_curve += Random.Range(-MAX_shuffle_curve, MAX_shuffle_curve);
                    add_rand_angle += Random.Range(-MAX_shuffle_angle, MAX_shuffle_angle);
                }

                //弾本体の初期化と設定
                objlist[i].transform.position = character.transform.position;
                objlist[i].transform.rotation = character.transform.rotation;
                // Height and sideways offsets come from the skeleton's local position, as in the
                // single-shot actions.
                objlist[i].transform.SetLocalPositionY(_skeleton.transform.localPosition.y + _height);
                objlist[i].transform.SetLocalPositionX(_skeleton.transform.localPosition.x + _width);
                
                objlist[i].SetActive(true);

                //当たり判定の初期化と設定(ボスのみ)
                if(i < set_attackcall) attack_call[i].SetActive(true);

                Bullet2 Magic = objlist[i].GetComponent<Bullet2>();

                if (Magic != null)
                {
                    Magic.Initialize();

                    Magic.direction = character._direction;
                    Magic.speed = _speed;
                    Magic.angle = _angle + add_rand_angle;
                    Magic.curve = _curve + every_direction_curve * i + add_rand_curve;

                    Magic.gravity = _gravity;
                    Magic.origin = character.transform.localPosition;
                    // A positive stay_time makes the bullet pause for that time before its next
                    // phase.
                    if (stay_time > 0.0f)
                    {
                        Magic._NextStayTime = true;
                        Magic._stay_time = this.stay_time;
                    }

                    // Bullet i takes landing_bullet[i] as its follow-up when that slot exists and
                    // is set.
                    if (landing_bullet.Length > i && landing_bullet[i] != null)
                        Magic.Next = this.landing_bullet[i];

                    Magic._target = enemy._target;

                    // Homing runs from wait_Time to wait_Time+_homing_Time. For example, 0.5 and
                    // 1.5 give a window from 0.5 to 2.0.
                    Magic.Search_wait = wait_Time;
                    Magic.startHoming = wait_Time;
                    Magic.endHoming = wait_Time + _homing_Time;
                    Magic.Search = _Search;
                    Magic.homing = _Homing;
                }
                else
                {
                    MagicBullet magicBullet = objlist[i].GetComponent<MagicBullet>();
                    if (magicBullet != null)
                    {
                        magicBullet.direction = character._direction;
                        magicBullet.speed = _speed;
                        // The MagicBullet path uses the plain _angle, with no random offset and no
                        // curve.
                        magicBullet.angle = _angle;
                        magicBullet.gravity = _gravity;
                        magicBullet.origin = character.transform.localPosition;
                    }
                }

                objlist[i].SetActive(true);

                //当たり判定の初期化と設定(ボスのみ)
                if (i < set_attackcall) attack_call[i].SetActive(true);

                PlayerAtk atk = objlist[i].GetComponentInChildren<PlayerAtk>();
                if (atk != null)
                {
                    // Because bullets are reused, the hit list left over from the previous flight
                    // is emptied before the new shot.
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
