/*
 * Picks one event at random, weighted by eventPercentage, sends it to this tree or to its state
 * machine, and returns Success. Unless local is set, only the master client draws, and other
 * clients stay Running. eventArr is indexed in parallel with the weights.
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
    public class SelectEvent : ActionNode
    {
        public FsmEvent[] eventArr;
        public float[] eventPercentage;

        public bool isChildMachine;

        public bool local;

        public override void Reset()
        {
            tree.onEnable += OnEnable;
        }


        public override Status Update()
        {
            if (!local && ! PhotonNetwork.isMasterClient)
            {
                return Status.Running;
            }
            float sum = 0;
            for (int i = 0; i < eventPercentage.Length; i++)
            {
                sum += eventPercentage[i];
            }
            // The weights act as cumulative bands. With weights 1 and 3 the sum is 4: a draw of
            // 0.5 lands in [0,1) and picks the first event, and a draw of 2.0 lands in [1,4) and
            // picks the second.
            float random = UnityEngine.Random.Range(0f, sum);
            float Min = 0, Max = 0;
            for (int j = 0; j < eventPercentage.Length; j++)
            {
                Max += eventPercentage[j];
                if (Min <= random && random < Max)
                {
                    DebFunc.Log("event selected = " + eventArr[j].name);
                    if (isChildMachine)
                    {
                        tree.SendEvent(eventArr[j].id);
                    }
                    else
                    {
                        tree.fsm.SendEvent(eventArr[j].id);
                    }
                    return Status.Success;
                }
                Min += eventPercentage[j];
            }
            // Reached when the draw equals the sum exactly or all weights are zero; the node stays
            // Running and draws again next tick.
            return Status.Running;
        }
    }
}
