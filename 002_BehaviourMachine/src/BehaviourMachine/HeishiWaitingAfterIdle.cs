/*
 * Soldier version of WaitingAfterIdle: while the enemy's monster events are not in attack style,
 * any box in checkHitBox counts as a hit before the base check is asked.
 */
using System;
using UnityEngine;


namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Action/",
        icon = "UnityEditor.AnimationWindow",
        description = "Waits an interval of time to tick its child")]
    public class HeishiWaitingAfterIdle : WaitingAfterIdle
    {
        public HeishiEvents events;
        public HitBox[] checkHitBox;

        public override void Awake()
        {
            base.Awake();

            if (events == null)
            {
                // Taken from _MonsterEvents; the as cast leaves events null for other event types.
                events = enemy._MonsterEvents as HeishiEvents;
            }
        }

        protected override bool CheckHitBox(HitBox box)
        {
            // In attack style the loop never runs, so only the base check decides.
            for (int i = 0; i < checkHitBox.Length && events.isAtkStyle == false; i++)
            {
                if (box == checkHitBox[i])
                {
                    return true;
                }
            }
            return base.CheckHitBox(box);
        }
    }
}
