/*
 * Boss AI for the dragon: it takes its event settings from the enemy's monster events and
 * redirects a requested event to TO_ATTACK8 whenever the character stands inside the inner band of
 * its movable area.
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
    public class DragonAI : BossAI
    {
        public DragonEvents events;

        public DragonAI()
        {
        }

        public override void Awake()
        {
            base.Awake();

            if (events == null)
            {
                // The as cast leaves events null when the monster events are of another type.
                events = enemy._MonsterEvents as DragonEvents;
            }
        }

        // チェック対象を追加
        protected override FsmEventId InterRuptSendEventID(FsmEventId eventid)
        {

            // The band is strict: with xMin 0, xMax 20, min 4 and max 4, an x between 4 and 16
            // gives TO_ATTACK8, and any other x keeps eventid.
            if (character.transform.position.x > character.movableRect.xMin + events.forceRunDirection.min &&
                character.transform.position.x < character.movableRect.xMax - events.forceRunDirection.max)
            {
                return FsmEventId.TO_ATTACK8;
            }

            return eventid;
        }
    }
}
