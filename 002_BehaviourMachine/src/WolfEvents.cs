/*
 * Before the Atk2_2 jump, selects a target if none is set, then writes the Z distance to it into
 * the tree's JumpAction node.
 */
using UnityEngine;
using System.Linq;
using BehaviourMachine;

public class WolfEvents : MonsterEvents {
	public BehaviourTree treeAtk2_2;

	public void ChangeJumpZValue()
	{
		if(_EnemyCharacter._target == null)
		{
			_EnemyCharacter.SelectTarget();
		}
		ActionNode node = treeAtk2_2.GetNodes().Where(n => n.GetType() == typeof(JumpAction)).First();
		float ZMove = this._EnemyCharacter._target.transform.position.z - this._EnemyCharacter.transform.position.z;
		(node as JumpAction)._move_z = ZMove;
	}
}
