/*
 * On enable, the master client draws a weighted event and may redraw based on whether the target
 * stands inside that event's hit box. OnHitBoolArr[i] states whether event i wants the target
 * inside its box. A mismatch triggers a recursive redraw, and a match sends the event to the state
 * machine. Once roopMaxCount draws are used up, roopMaxEvent is sent instead. All the per-event
 * arrays are indexed together.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
    [System.Serializable]
    [NodeInfo(
		category = "Extends/Action/",
		icon = "Animation",
		description = "T"
    )]
	public class SelectEvent2 : CharacterAction
    {
        [VariableInfo(nullLabel = "Use Point", requiredField = false)]
        public FsmEvent[] eventArr;
        public GameObject target;
        public HitBox[] hitBoxArr;
        public float[] eventPercentageArr;
        public bool[] OnHitBoolArr;
        public int roopMaxCount;
        public FsmEvent roopMaxEvent;

        /// <summary>
        /// Counts the draws made since enable; it is reset only in OnEnable.
        /// </summary>
        private int roopCount;

        public override void OnEnable()
        {
            if (!PhotonNetwork.isMasterClient)
            {
                return;
            }
            roopCount = 0;
            float sum = 0;
            foreach (float f in eventPercentageArr)
            {
                sum += f;
            }
            SelectEvent(sum);
            
        }

        private void SelectEvent(float sum)
        {
            if (enemy == null)
            {
                SetCharacterComponent();
            }

            if (enemy._target != null)
            {
                // Keeps the previous target when the enemy has none.
                target = enemy._target;
            }

            roopCount++;
            // Example: roopMaxCount 3 allows draws on calls 1 to 3 and sends roopMaxEvent on the
            // 4th; with 0 it sends roopMaxEvent straight away.
            if (roopCount <= roopMaxCount)
            {
                float random = UnityEngine.Random.Range(0f, sum);
                float Min = 0, Max = 0;

                for (int i = 0; i < eventPercentageArr.Length; i++)
                {
                    Max += eventPercentageArr[i];
                    if (Min <= random && random < Max)
                    {
                        // An empty hit box array, or a null first entry, skips the hit test for
                        // every entry. A missing target counts as outside the hit box.
                        if (hitBoxArr.Length == 0 || hitBoxArr[0] == null)
                        {
                            DebFunc.Log("event selected = " + eventArr[i].name);
                            tree.fsm.SendEvent(eventArr[i].id);
                        }
                        else
                        {
                            // With the target inside the box, the event is sent if it wants a hit;
                            // otherwise the draw is repeated.
                            if (target != null && hitBoxArr[i].HitCheck(target.transform.position))
                            {
                                if (OnHitBoolArr[i])
                                {
                                    DebFunc.Log("event selected = " + eventArr[i].name);
                                    tree.fsm.SendEvent(eventArr[i].id);
                                }
                                else
                                {
                                    SelectEvent(sum);
                                }
                            }
                            else
                            {
                                // With the target outside the box or missing, the draw is repeated
                                // if the event wants a hit; otherwise the event is sent.
                                if (OnHitBoolArr[i])
                                {
                                    SelectEvent(sum);
                                }
                                else
                                {
                                    DebFunc.Log("event selected = " + eventArr[i].name);
                                    tree.fsm.SendEvent(eventArr[i].id);
                                }
                            }
                        }
                    }
                    // After a match, Min moves past the draw, so later entries cannot match again
                    // in this loop, even after a recursive redraw returns.
                    Min += eventPercentageArr[i];
                }
            }
            else
            {
                DebFunc.Log("event selected = " + roopMaxEvent.name);
                tree.fsm.SendEvent(roopMaxEvent.id);
            }
        }
    }
}
