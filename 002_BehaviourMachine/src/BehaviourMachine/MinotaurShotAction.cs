/*
 * Registers an EnemyShotAction subclass under "Extends/Action/" without adding any behaviour of
 * its own.
 */
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(category = "Extends/Action/",
		icon = "Math",
		description = "T")]
    public class MinotaurShotAction : EnemyShotAction
    {
		//constructor
		public MinotaurShotAction() : base()
		{
		}
    }
}
