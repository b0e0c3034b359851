/*
 * Uses BaseAI's decision flow as is, overriding none of its hooks.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
	[Serializable]
	[NodeInfo(category = "Extends/AI/", icon = "Animation", description = "T")]
	public class BossAI : BaseAI
	{
	}
}
