/*
 * Copies one float variable into another and reports Success; the copy is skipped once the
 * inherited status already reads Success.
 */
using BehaviourMachine;

namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Set/",
        description = "T"
    )]
    public class SetFloatProperty : CharacterAction
    {
        public FloatVar target;
		public FloatVar value;

        public SetFloatProperty() { }

        public override Status Update()
        {
            base.Update();

            if (status == Status.Success)
                return Status.Success;

			target.Value = value.Value;

            return Status.Success;
        }
    }
}
