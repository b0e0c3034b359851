/*
 * Scales a rect blackboard variable's width and height by separate random amounts of up to
 * ±dispersion times each size, the first time Update runs. Every call returns Running.
 */
using UnityEngine;

namespace BehaviourMachine
{
    [NodeInfo(
		category = "Extends/Action/Blackboard/",
		icon = "Blackboard"
	)]
    public class AddRectDispersion : ActionNode
    {
        public RectVar variable;

        public FloatVar dispersion;

        /// <summary>
        /// Nothing in this class clears detected, so the spread is applied once per node instance.
        /// </summary>
        bool detected;

        public AddRectDispersion() { }

        public override void Reset()
        {
            variable = new ConcreteRectVar();

            dispersion = new ConcreteFloatVar();
        }

        public override Status Update()
        {
            if (!detected)
            {
                detected = true;

                var _rect = variable.Value;
                // Example: width 4 and dispersion 0.5 give a width between 2 and 6. x and y are
                // unchanged, so the rect grows or shrinks from its min corner.
                _rect.width += UnityEngine.Random.Range(_rect.width * -dispersion.Value, _rect.width * dispersion.Value);
                _rect.height += UnityEngine.Random.Range(_rect.height * -dispersion.Value, _rect.height * dispersion.Value);

                // Rect is a struct, so the changed copy has to be written back.
                variable.Value = _rect;
            }

            return Status.Running;
        }
    }
}
