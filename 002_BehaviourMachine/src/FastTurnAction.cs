/*
 * On the master, turns the enemy to face its target when the target is more than thresholdX away
 * horizontally; inside that band the facing is left unchanged.
 */
using BehaviourMachine;
using UnityEngine;

[NodeInfo(
	category = "Extends/Action/"
)]

public class FastTurnAction : CharacterAction
{
	public float thresholdX = 1.0f;
	private Transform target;

	public FastTurnAction()
	{
	}

	public override Status Update()
	{
		base.Update();
		
		if(enemy._target != null && target != enemy._target)
		{
			target = enemy._target.transform;
		}
		
		if(target == null){ return Status.Running;}
		
		Turn();

		return Status.Running;
	}
	
	private void Turn()
	{
		if(!PhotonNetwork.isMasterClient){ return; }

		// With threshold 1 and the enemy at x 5, a target at 3.9 sets facing -1, while a target at
		// 4.5 changes nothing.
		if(target.position.x < enemy.transform.position.x - thresholdX)
		{
			enemy._direction = -1;
		}
		if(target.position.x > enemy.transform.position.x + thresholdX)
		{
			enemy._direction = 1;
		}		
	}

}
