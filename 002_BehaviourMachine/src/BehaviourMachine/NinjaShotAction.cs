/*
 * Places one preassigned shot object at the character, configures its projectile component and
 * switches it on, all within a single Update that returns Success. Awake runs Reset, which takes
 * the character's skeleton animation when none was assigned, and Update retries that lookup before
 * using it. The shot copies the character's position and rotation and is then shifted sideways by
 * _width from the skeleton's local x. Speed, angle, gravity, direction and origin go to a
 * GoblinArcherBow or, failing that, a MagicBullet. Any PlayerAtk below the shot has its hit list
 * cleared, and any Animator below it gets the "start" trigger.
 */
using UnityEngine;
namespace BehaviourMachine
{
    [NodeInfo(
    category = "Extends/Action/",
    icon = "Math",
    description = "T")]
    public class NinjaShotAction : CharacterAction
    {
        public GameObject _shotObj;
        public float _angle;
        public float _curve;
		public float _speed;
		public float _gravity;
        /// <summary>
        /// Added to the skeleton's local y to give the height of the GoblinArcherBow's bulletBody;
        /// a MagicBullet gets no height offset.
        /// </summary>
        public float _height = 1.5f;
        public float _width;
        [HideInInspector]
		public PlayerWeapon _PlayerWeapon;
		[HideInInspector]
        public EnemyWeapon _EnemyWeapon;

        public SkeletonAnimation _skeleton;
        public MinotaurEvents _minotaurEvents;
        public override void Awake()
        {
            base.Awake();

            Reset();
        }

        public override void Reset()
        {
            base.Reset();
            
            if (character != null && _skeleton == null)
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

            if (_skeleton == null && _skeleton == null && character.skeletonAnimation != null)
            {
                _skeleton = character.skeletonAnimation;
            }

            _shotObj.transform.position = character.transform.position;
            _shotObj.transform.rotation = character.transform.rotation;
            // Overrides only the local x after the full position copy above, so the shot keeps the
            // character's y and z while x is measured from the skeleton plus _width.
            _shotObj.transform.SetLocalPositionX(_skeleton.transform.localPosition.x + _width);

            _shotObj.SetActive(true);
            GoblinArcherBow bullet = _shotObj.GetComponent<GoblinArcherBow>();
            if (bullet != null)
            {
                // Initialize runs before the fields below are written, so the values from this
                // node are the last ones set here.
                bullet.Initialize();
                bullet.bulletBody.transform.SetLocalPositionY(_skeleton.transform.localPosition.y + _height);
                bullet.direction = character._direction;
                bullet.speed = _speed;
                bullet.angle = _angle;
                bullet.curve = _curve;
                bullet.gravity = _gravity;
                bullet.origin = character.transform.localPosition;
            }
            else
            {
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
