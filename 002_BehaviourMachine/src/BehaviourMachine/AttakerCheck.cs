/*
 * Each tick sends success to the tree whenever the character, cast to EnemyCharacter, has
 * isAttacker set; it never finishes by itself and always returns Running.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(category = "Extends/Action/", icon = "UnityEditor.AnimationWindow", description = "Waits an interval of time to tick its child")]
	public class AttakerCheck : CharacterAction
	{
		[VariableInfo(tooltip = "The interval time in seconds to wait before execute the child again")]
		public FsmEvent success;

		
		public override Status Update()
		{
			EnemyCharacter enemyCharacter = base.character as EnemyCharacter;
			if (enemyCharacter.isAttacker)
			{
				base.tree.SendEvent(this.success.id);
			}
			return Status.Running;
		}
	}
}
