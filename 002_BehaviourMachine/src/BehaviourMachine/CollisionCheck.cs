/*
 * Checks once per activation whether the enemy's target lies inside a hit box and branches the FSM
 * with one of two events. OnEnable does the whole check on the Photon master client, and Update
 * keeps the node Running until the sent event moves the state on.
 */
using System;
using UnityEngine;


namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Action/",
        icon = "Action",
        description = "T")]
    public class CollisionCheck : CharacterAction
    {
        [VariableInfo(requiredField = false, nullLabel = "Use Point")]
        public HitBox _hitBox;

        public Transform _target;
        public FsmEvent _eventOnHit;
        public FsmEvent _eventOnNotHit;

        public CollisionCheck()
        {
        }

        public override void Reset()
        {
            base.Reset();
        }

        public override void OnEnable()
        {
            base.OnEnable();

            // enemy is filled from character when it is unset, so this node needs an
            // EnemyCharacter owner.
            if (enemy == null)
            {
                enemy = character as EnemyCharacter;
            }

            _target = enemy._target.transform;

            if (PhotonNetwork.isMasterClient)
            {
                // A missing hit box counts as a miss and sends _eventOnNotHit.
                if (_hitBox != null && _hitBox.HitCheck(_target.position))
                {
                    tree.fsm.SendEvent(_eventOnHit.id);
                }
                else
                {
                    tree.fsm.SendEvent(_eventOnNotHit.id);
                }
            }

        }

        public override Status Update()
        {
           return Status.Running;
        }
    }
}
