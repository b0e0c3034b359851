/*
 * Action node that does nothing and returns Running on every tick, so it never completes by
 * itself.
 */
using UnityEngine;

using Random = UnityEngine.Random;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Action/",
		icon = "Math",
		description = "T"
	)]
	public class EmptyAction : ActionNode
	{
		public EmptyAction()
		{
		}

		public override Status Update()
		{
			return Status.Running;
		}
	}
}
