/*
 * Sets the character's invincibleTime to the configured time and reports Success, skipping the
 * write once the inherited status already reads Success.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Character/",
        description = "T"
    )]
    public class SetInvincibleTime : CharacterAction
    {
        public float time;

        public SetInvincibleTime() { }

        public override Status Update()
        {
            base.Update();

            if (status == Status.Success)
                return Status.Success;

            battleChara.invincibleTime = time;

            return Status.Success;
        }
    }
}
