/*
 * Each tick, sends positive when the events report attack style and negative otherwise. The event
 * goes to the character's state machine if _isSendParentState is set, or to this tree. Unlike
 * PillbugOneMoreCheck, it runs on every client.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
    [NodeInfo(
		category = "Extends/Action/"
	)]
	public class ReadyCheck : CharacterAction
    {
        public FsmEvent positive;
        public FsmEvent negative;

        public HeishiEvents events;

        public bool _isSendParentState;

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
            FsmEvent _event = negative;
            if (events.isAtkStyle)
            {
                _event = positive;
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
