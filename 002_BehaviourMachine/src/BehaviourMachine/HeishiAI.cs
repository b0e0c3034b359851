/*
 * Soldier AI that widens the base checks while its events are not in attack style. Hit boxes and
 * event ids on its lists count as matches before the MonsterAI checks are asked. Awake takes its
 * events from the enemy's _BaseFsmEvents.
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
    public class HeishiAI : MonsterAI
    {
        public HeishiEvents events;
        public FsmEvent[] checkIdList;
        public HitBox[] checkHitBox;

        public HeishiAI()
        {
        }

        public override void Awake()
        {
            base.Awake();

            if (events == null)
            {
                events = enemy._BaseFsmEvents as HeishiEvents;
            }
        }
        
        // hitボックスをチェック
        protected override bool CheckHitBox(HitBox box)
        {
            // The isAtkStyle test sits in the loop condition, so in attack style the loop never
            // runs and the base result alone decides.
            for (int i = 0; i < checkHitBox.Length && events.isAtkStyle == false; i++)
            {
                if (box == checkHitBox[i])
                {
                    return true;
                }
            }
            return base.CheckHitBox(box);
        }

        // チェック対象を追加
        protected override bool CheckEventID(FsmEventId eventid)
        {
            for (int i = 0; i < checkIdList.Length && events.isAtkStyle == false; i++)
            {
                // A match compares the enum value of eventid with the id of each listed FsmEvent.
                if ((int)eventid == checkIdList[i].id)
                {
                    return true;
                }
            }
            return base.CheckEventID(eventid);
        }
    }
}
