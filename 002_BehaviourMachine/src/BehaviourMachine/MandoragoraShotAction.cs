/*
 * Fires one reusable projectile object from the character. Update turns the object off, moves it
 * to the character with a sideways offset taken from the skeleton, turns it on again, and copies
 * direction, speed, angle, curve, gravity and origin into either a MandoragoraMist or a
 * MagicBullet component. It then clears the attack's hit list and triggers the "start" animation,
 * and returns Success after a single frame.
 */
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(category = "Extends/Action/",
		icon = "Math",
		description = "T")]
    public class MandoragoraShotAction : CharacterAction
    {
        public GameObject _shotObj;	//撃つゲームオブジェクト
        public float _height = 1.5f;	//弾の位置高さ補正
		public float _angle;	//真っ直ぐの角度 上が＋
		public float _curve;	//曲がる量 マイナスは上に行く
		public float _speed;	//初速
		public float _gravity;	//重力
        public float _width;        //身体からの横位置
		[HideInInspector]
		public PlayerWeapon _PlayerWeapon;	//所持武器情報の取得用
		[HideInInspector]
		public EnemyWeapon _EnemyWeapon;	//所持武器情報の取得用
		/// <summary>
		/// Falls back to the character's skeleton animation in Reset or Update when it is not
		/// assigned.
		/// </summary>
		public SkeletonAnimation _skeleton;

		//constructor
		public MandoragoraShotAction() : base()
		{
		}

		//ノードの初期化
		public override void Awake()
		{
			base.Awake();
			Reset();
		}

		//デフォルト値にセット
		public override void Reset()
		{
			base.Reset();
            // Reset can run before character is set, so Update repeats this assignment.
            if (character != null && _skeleton == null ) _skeleton = character.skeletonAnimation;
		}

		//アクティベートされる度実行
		public override void OnEnable()
		{
			base.OnEnable();
		}

		//update and return Status
		public override Status Update()
		{
			base.Update();
			if(_skeleton == null && _skeleton == null && character.skeletonAnimation != null) _skeleton = character.skeletonAnimation;
			
            // The component is fetched before the object is turned off, so the same reference is
            // used for both the parent reset and the setup below.
            MandoragoraMist Magic = _shotObj.GetComponent<MandoragoraMist>();

            // Turning the object off and on again makes Unity run its components' disable and
            // enable callbacks, so the projectile starts over even if it is still flying.
            if (_shotObj.activeSelf) _shotObj.SetActive(false);
            if (Magic != null) Magic.ReturnOriginParent();

            _shotObj.transform.position = character.transform.position;
            _shotObj.transform.rotation = character.transform.rotation;
            // The local x becomes the skeleton's local x plus _width. For example, 0.2 plus 1.0
            // gives 1.2.
            _shotObj.transform.SetLocalPositionX(_skeleton.transform.localPosition.x + _width);
			_shotObj.SetActive(true);

            if (Magic != null)
            {
                Magic.Initialize();
                // The height offset goes on the bullet's own skeleton child, not on the shot
                // object.
                Magic.bulletSkeleton.transform.SetLocalPositionY(_skeleton.transform.localPosition.y + _height);
                Magic.direction = character._direction;
                Magic.speed = _speed;
                Magic.angle = _angle;
                Magic.curve = _curve;
                Magic.gravity = _gravity;
                // Origin is the character's local position, while the object itself was placed
                // using world position.
                Magic.origin = character.transform.localPosition;
            }
            else 
            {
                // A MagicBullet gets no curve value. Only MandoragoraMist receives _curve.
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
			_shotObj.SetActive(true);

            PlayerAtk atk = _shotObj.GetComponentInChildren<PlayerAtk>();
            if (atk != null)
            {
                // The object is reused between shots, so whatever was recorded in the hit list
                // from its last flight is emptied here.
                atk._BodyCollGroupHitList.Clear();
            }
            Animator anim = _shotObj.GetComponentInChildren<Animator>();

            if (anim != null)
            {
                anim.SetTrigger("start");
            }

            return Status.Success;
        }
    }
}
