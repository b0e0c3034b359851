/*
 * Fires one magic bullet. It takes the first inactive element from the player's own PlayerEvents
 * list and places it at the player with a height offset. It then activates the element and sets
 * its direction, speed, angle, gravity and origin. It returns Success after launching one, or
 * Running when every element is already active, so it retries each tick until one is free. Unlike
 * PlayerMagicExShot, it leaves the element count alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BehaviourMachine
{
    [NodeInfo(
    category = "Extends/Action/",
    icon = "Math",
    description = "T")]

    public class PlayerMagicNomalShot : CharacterAction
    {
        public GameObjectVar _parent;
        public FloatVar _angle;
        public FloatVar _speed;
        public FloatVar _gravity;

        public FloatVar _attack;
        public IntVar _attackType;
        [HideInInspector]
        public PlayerWeapon _pWeapon;
        [HideInInspector]
        public EnemyWeapon _eWeapon;

        private SkeletonAnimation _skeleton;

        public float _height = 1.5f;

        public override void Reset()
        {
            _angle = new ConcreteFloatVar();
            _speed = new ConcreteFloatVar();
            _gravity = new ConcreteFloatVar();
            _attack = new ConcreteFloatVar();
            _attackType = new ConcreteIntVar();
        }

        public override Status Update()
        {
            base.Update();

            if (_parent.Value == null)
            {
                // Defaults to the tree's parent object when no parent is assigned.
                _parent.Value = tree.transform.parent.gameObject;
            }

            if (_skeleton == null)
            {
                _skeleton = player.skeletonAnimation;
            }
            
            //魔法のオブジェクトを取得
            List<GameObject> _elist = player._PlayerEvents._elementsList;
            
            foreach (GameObject element in _elist)
            {
                // Active elements are already in use; only an inactive one is launched.
                if (element.activeSelf)
                {
                    continue;
                }

                element.transform.position = player.transform.position;
                // Lifts the spawn point by the skeleton's local Y plus _height; for example, a
                // skeleton at 0.2 with the default 1.5 gives 1.7.
                element.transform.AddLocalPositionY(_skeleton.transform.localPosition.y + _height);
                // Local Z takes the player's local Y, so the bullet's depth matches the player's
                // vertical position.
                element.transform.SetLocalPositionZ(player.transform.localPosition.y);
                element.SetActive(true);

                MagicBullet _bullet = element.GetComponent<MagicBullet>();
                if (_bullet != null)
                {
                    _bullet.direction = player._direction;
                    _bullet.speed = _speed.Value;
                    _bullet.angle = _angle.Value;
                    _bullet.gravity = _gravity.Value;
                    _bullet.origin = player.transform.localPosition;
                }
                // Returns after the first launch, so at most one element fires per tick.
                return Status.Success;
            }
            return Status.Running;
        }
    }
}
