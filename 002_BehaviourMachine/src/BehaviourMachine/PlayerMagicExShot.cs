/*
 * Launches every magic element the player currently has active. For each active element in the
 * parent's PlayerEvents list, it calls UseScript on its MagicBullet. It then passes the bullet the
 * player's facing, the configured speed, angle and gravity, and the player's position as origin.
 * Afterwards the player's element count is set to zero; MagicAttack reads that count to choose
 * between adding elements and firing. The node finishes in a single tick with Success.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine
{
    [NodeInfo(
    category = "Extends/Action/",
    icon = "Math",
    description = "T")]

    public class PlayerMagicExShot : CharacterAction
    {
        /// <summary>
        /// 魔法の親となるオブジェクト
        /// </summary>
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
            // When no parent is assigned, the tree's parent object is used and stored in the
            // variable for later ticks.
            if(_parent.Value == null)
            {
                _parent.Value = tree.transform.parent.gameObject;
            }

            if(_skeleton == null)
            {
                _skeleton = player.skeletonAnimation;
            }

            //魔法のオブジェクトを取得
            List<GameObject> _elist = _parent.Value.GetComponent<PlayerEvents>()._elementsList;

            foreach (GameObject element in _elist)
            {

                // Only active elements are launched; PlayerMagicNomalShot does the reverse and
                // picks an inactive one.
                if (!element.activeSelf)
                {
                    continue;
                }

                
                element.GetComponent<MagicBullet>().UseScript();

                MagicBullet _bullet = element.GetComponent<MagicBullet>();
                if (_bullet != null)
                {
                    _bullet.direction = player._direction;
                    _bullet.speed = _speed.Value;
                    _bullet.angle = _angle.Value;
                    _bullet.gravity = _gravity.Value;
                    _bullet.origin = player.transform.localPosition;
                }

            }
            // Zeroed even if no element was active.
            player._eCount = 0;
            return Status.Success;
        }
    }
}
