/*
 * Extends MonsterAI so that when the pillbug's HPRage flag is set it goes straight to the second
 * attack, skipping the inherited wait, walk and idle checks. Otherwise the base checks decide.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
    [System.Serializable]
    [NodeInfo(
		category = "Extends/AI/",
		icon = "Animation",
		description = "T"
    )]
    public class PillbugAI : MonsterAI
    {

        public PillbugEvents _events;

        protected override bool AfterCheck()
        {
            if (_events.HPRage)
            {
                character._fsm.SendEvent((int)FsmEventId.TO_ATTACK2);
                return false;
            }
            if (!base.AfterCheck())
            {
                return false;
            }
            return true;
        }
    }
}
