/*
 * Monster AI that, before deferring to MonsterAI's check, can divert to an attack. An HP rage
 * sends TO_ATTACK2 and a set counter flag sends TO_ATTACK1, and both return false.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
	[Serializable]
    [NodeInfo(
        category = "Extends/AI/",
        icon = "Animation",
        description = "T"
        )]
    public class TogemaruAI : MonsterAI
	{
	    public TogemaruEvents _events;

        //---------------------------------------------------------------------------------------------  CONSTRUCTION  ----

		public TogemaruAI()
		{
		}

        protected override bool AfterCheck() {
	        // Rage is tested first, so it wins when both conditions hold.
	        if (_events.HPRage) {
	            character._fsm.SendEvent((int)FsmEventId.TO_ATTACK2);
                return false;
	        }
	        if (_events._counter) {
	            character._fsm.SendEvent((int)FsmEventId.TO_ATTACK1);
                return false;
	        }

            return base.AfterCheck();
        }
	}
}
