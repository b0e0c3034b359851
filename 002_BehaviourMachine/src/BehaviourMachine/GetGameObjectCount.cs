/*
 * Each tick writes the number of entries in EnemyManager's enemy list into count and returns
 * Running.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Action/",
		icon = "Animation",
		description = "T"
	)]
	public class GetGameObjectCount : ActionNode
	{
		public IntVar count;

		public GetGameObjectCount()
		{
		}

		public override void Reset()
		{
			count = new ConcreteIntVar();
		}

		public override void OnEnable()
		{

		}

		public override Status Update()
		{
			count.Value = EnemyManager.instance._enemies.Count;

			return Status.Running;
		}
	}
}
