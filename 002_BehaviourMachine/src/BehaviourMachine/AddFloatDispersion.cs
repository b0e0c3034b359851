/*
 * On the first Update after each activation, moves a float blackboard variable by a random amount
 * of up to ±dispersion times its own value and returns Success. Later Updates in the same
 * activation return Running.
 */
using UnityEngine;

namespace BehaviourMachine
{
    [NodeInfo(
		category = "Extends/Action/Blackboard/",
		icon = "Blackboard"
	)]
    public class AddFloatDispersion : ActionNode
    {
        public FloatVar variable;

        public FloatVar dispersion;

        bool detected;

        public AddFloatDispersion() { }

        public override void Reset()
        {
            variable = new ConcreteFloatVar();

            dispersion = new ConcreteFloatVar();
        }

        public override void OnEnable()
        {
            detected = false;
        }

        public override Status Update()
        {
            // detected is cleared in OnEnable, so each activation of the same node instance
            // applies the spread once.
            if (!detected)
            {
                detected = true;

                // Example: value 10 and dispersion 0.2 give a result between 8 and 12. Because the
                // range scales with the value, a value of 0 stays 0.
                variable.Value = variable.Value + UnityEngine.Random.Range(variable.Value * -dispersion.Value, variable.Value * dispersion.Value);

                return Status.Success;
            }

            return Status.Running;
        }
    }
}
