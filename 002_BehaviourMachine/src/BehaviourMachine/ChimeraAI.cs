/*
 * Boss AI for the chimera: it takes its event settings from the enemy's monster events and
 * redirects a requested event to TO_RUN whenever the character stands inside the inner band of its
 * movable area.
 */
using System;
using UnityEngine;


namespace BehaviourMachine
{
    /// <summary>
    /// The main class used to define the AI machine. 
    /// </summary>
    [Serializable]
    [NodeInfo(
        category = "Extends/AI/",
        icon = "Animation",
        description = "T"
    )]
    public class ChimeraAI : BossAI
    {
        public ChimeraEvents events;

        public ChimeraAI()
        {
        }

        public override void Awake()
        {
            base.Awake();

            // The as cast leaves events null when the monster events are of another type.
            if (events == null)
            {
                events = enemy._MonsterEvents as ChimeraEvents;
            }
        }
        
        // チェック対象を追加
        protected override FsmEventId InterRuptSendEventID(FsmEventId eventid)
        {

            // The band is strict: with xMin -10, xMax 10, min 2 and max 3, an x between -8 and 7
            // gives TO_RUN, and any other x passes eventid through.
            if (character.transform.position.x > character.movableRect.xMin + events.forceRunDirection.min &&
                character.transform.position.x < character.movableRect.xMax - events.forceRunDirection.max)
            {
                return FsmEventId.TO_RUN;
            }

            return eventid;
        }
    }
}
