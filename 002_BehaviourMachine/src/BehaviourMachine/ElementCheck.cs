/*
 * Branches on the player's element count with a success or failure event, sent on every Update
 * while the node runs. The node never finishes on its own and always returns Running.
 */
using System;
using UnityEngine;


namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Action/",
        icon = "UnityEditor.AnimationWindow",
        description = "Waits an interval of time to tick its child")]
    public class ElementCheck : CharacterAction
    {
        /// <summary>
        /// true asks whether any element is available to attack with; false asks whether another
        /// element may still be added.
        /// </summary>
        [VariableInfo(tooltip = "The interval time in seconds to wait before execute the child again")]
        public bool isAttack;

        public FsmEvent success;
        public FsmEvent failure;

        public ElementCheck()
        {
        }

        public override void Reset()
        {
            base.Reset();
        }

        public override Status Update()
        {
            int count = player._eCount;

            if (isAttack)
            {
                // In attack mode, a count of 1 or more sends success and 0 sends failure.
                if (count > 0)
                {
                    tree.SendEvent(success.id);
                }
                else
                {
                    tree.SendEvent(failure.id);
                }
            }
            else
            {
                // Otherwise the cap is 3: counts 0 to 2 send success, and 3 or more send failure.
                if (count < 3)
                {
                    tree.SendEvent(success.id);
                }
                else
                {
                    tree.SendEvent(failure.id);
                }
            }
            return Status.Running;
        }
    }
}
