/*
 * Copies one bool variable into another, inverted when reverseValue is set, and reports Success.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Set/",
        description = "T"
    )]
    public class SetBoolProperty : CharacterAction
    {
        public BoolVar target;
        public BoolVar value;
        public bool reverseValue;

        public SetBoolProperty() { }

        public override Status Update()
        {
            base.Update();

            // An unset target, or a status already at Success, leaves the target untouched.
            if (status == Status.Success || target.isNone)
                return Status.Success;

            if (reverseValue)
            {
                target.Value = !value.Value;
            }
            else
            {
                target.Value = value.Value;
            }
            return Status.Success;
        }
    }
}
