/*
 * Fires a projectile by reusing the single _shotObj. Each Update places it at the character,
 * offsets it by the skeleton position plus _width and _height, and activates it. It then passes
 * direction, speed, angle, gravity and origin to a Bullet, or else to a MagicBullet. Finally it
 * clears the hit list and triggers the projectile's animation.
 */
using BehaviourMachine;
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(category = "Extends/Action/", icon="Math", description = "T")]
	public class ShotAction : CharacterAction
	{
        public GameObject _shotObj;
        public GameObject _target;
        public float _angle;
        public float _speed;
        public float _gravity;
        public float _attack;
		public float _width;
		public float _height = 1.5f;
        public int _attackType;
        [HideInInspector]
        public PlayerWeapon _PlayerWeapon;
        [HideInInspector]
        public EnemyWeapon _EnemyWeapon;
        public Transform _skeleton;

		public ShotAction(){}

		public override void Awake () {
            base.Awake();
        }

		public override void OnEnable ()
        {
            base.OnEnable();
        }

		public override Status Update ()
        {
            base.Update();

            // The skeleton transform is resolved on first use, preferring the player's own and
            // falling back to the character's skeleton animation.
            if (_skeleton == null)
            {
                if (isPlayer)
                {
                    _skeleton = player._skeleton;
                }
                if (_skeleton == null && character.skeletonAnimation != null)
                {
                    _skeleton = character.skeletonAnimation.transform;
                }
            }

            _shotObj.transform.position = character.transform.position;
            _shotObj.transform.rotation = character.transform.rotation;
			//Characetr.height..
			_shotObj.transform.AddLocalPositionY(_skeleton.localPosition.y + _height);
			_shotObj.transform.AddLocalPositionX(_skeleton.localPosition.x + _width);
			_shotObj.transform.SetLocalPositionZ(character.transform.localPosition.y);

            _shotObj.SetActive(true);
            Bullet bullet = _shotObj.GetComponent<Bullet>();
            if (bullet != null)
            {
                bullet.direction = character._direction;
                bullet.speed = _speed;
                bullet.angle = _angle;
                bullet.gravity = _gravity;
                // Bullet takes the world position as its origin, while MagicBullet below takes the
                // local position.
                bullet.origin = character.transform.position;
            }else{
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
            PlayerAtk playerAtk = _shotObj.GetComponentInChildren<PlayerAtk>();
            if (playerAtk != null){
                // The hit list is emptied on each shot, so entries from an earlier firing of the
                // same object do not carry over.
                playerAtk._BodyCollGroupHitList.Clear();
            }

			var anim = _shotObj.GetComponentInChildren <Animator>();
			if (anim != null) {
				// The start trigger fires only when the projectile has an Animator in its
				// hierarchy.
				anim.SetTrigger ("start");
			}

			return Status.Success;
		}

	}
}
