/*
 * Placeholder character action whose Update returns Running on every tick, so it never finishes by
 * itself.
 */
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Character/"
		 )]
	public class CounterAction : CharacterAction
	{
		public CounterAction() : base () {}
		
		public override Status Update()
		{
			return Status.Running;
		}
	}//CounterAction class
}//BehaviourMachine namespace
