/*
 * Writes the attack target type onto a body collision group, plus a body factor when one is given,
 * and reports Success.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine
{
    [NodeInfo(
        
        category = "Extends/Set/",
        description = "T"
    )]
	public class SetBodyGroupProperty : CharacterAction
	{
		public BodyCollGroup        target;
		public AtkTargetType        atkTargetType;
		public FloatVar             bodyFactor;

        public SetBodyGroupProperty() { }
        
		public override Status Update()
		{
			base.Update();

			// Once the inherited status already reads Success, the writes are skipped.
			if (status == Status.Success)
				return Status.Success;

			target._BodyTargetType = atkTargetType;
			if (!bodyFactor.isNone) {
				target.bodyFactor = bodyFactor.Value;
			}

			return Status.Success;
		}
	}
}
