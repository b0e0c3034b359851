/*
 * On the master client only, asks the pillbug events whether the first attack should loop. If so,
 * it turns the enemy to face its target and sends positive; otherwise it sends negative. The event
 * goes to the character's own state machine or to this tree, depending on _isSendParentState.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
    [NodeInfo(
		category = "Extends/Action/"
	)]
	public class PillbugOneMoreCheck : CharacterAction
    {
        public FsmEvent positive;
        public FsmEvent negative;

        public PillbugEvents events;

        public bool _isSendParentState;

        /// <summary>
        /// Left empty, so the base OnEnable is not run for this node.
        /// </summary>
        public override void OnEnable()
        {
        }

        public override Status Update()
        {
            Status ret = base.Update();
            ModeCheck();
            return ret;
        }

        protected virtual void ModeCheck()
        {
            // Other clients send nothing and leave the direction unchanged.
            if (PhotonNetwork.isMasterClient)
            {
                FsmEvent _event = negative;
                if (events.Atk1LoopCheck())
                {
                    _event = positive;
                    // A target exactly level in X counts as being to the right, giving direction
                    // 1.
                    if (enemy._target.transform.position.x < enemy.transform.position.x)
                    {
                        enemy._direction = -1;
                    }
                    else
                    {
                        enemy._direction = 1;
                    }
                }
                
                if (_isSendParentState)
                {
                    character._fsm.SendEvent(_event.id);
                }
                else
                {
                    tree.SendEvent(_event.id);
                }
            }
        }
    }
}
