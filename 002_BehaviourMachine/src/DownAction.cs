/*
 * DownAction runs on the master each tick while an enemy is down. Near a movable-area edge, a roll
 * may send toAction and face the enemy away from that edge, reversed if requested; otherwise it
 * sends toWake. DownCheck adds deltaTime to downTime on every tick and sends _ToWake once the
 * value exceeds the monster's down time.
 */
using BehaviourMachine;
using UnityEngine;

[NodeInfo(
	category = "Extends/Enemy/"
)]

public class DownAction : CharacterAction
{
	public FsmEvent toWake;
	public FsmEvent toAction;
	public float fleePercent = 30.0f;
	public float range = 10.0f;
	public bool reverse;
	private bool isFlee;
	
	public DownAction()
	{
	}
	
	public override Status Update()
	{
		Status status = base.Update();
		if(!PhotonNetwork.isMasterClient)return status;
		CheckRange();
		return status;
	}

	protected virtual void CheckRange()
	{
		FsmEvent nextEvent = toWake;
		int dir = enemy._direction;

		float rightExtent = character.movableRect.xMax;
		float leftExtent = character.movableRect.xMin;

		isFlee = false;
		// With xMin 0 and range 10, an x of 8 counts as near the left edge.
		if(enemy.transform.position.x < leftExtent + range)
		{
			if(Lottery())
			{
				nextEvent = toAction;
				dir = 1;
			}
		}
		else if (enemy.transform.position.x > rightExtent - range)
		{
			if(Lottery())
			{
				nextEvent = toAction;
				dir = -1;
			}
		}

		// An event is sent on every tick this runs, toWake unless the roll succeeded.
		enemy._fsm.SendEvent(nextEvent.id);

		// Reverse is applied only when a flee was rolled.
		if(isFlee && reverse)
		{
			dir = dir * -1;
		}

		enemy._direction = dir;
	}
	private bool Lottery()
	{
		// Integer Random.Range gives 0..99, so a fleePercent of 30 succeeds on 30 values, a 30%
		// chance.
		int percent = Random.Range(0,100);
		if(fleePercent > percent)
		{
			isFlee = true;
			return true;
		}
		return false;
	}

}

[NodeInfo(
	category = "Extends/Check/" ,
	icon = "Blackboard" )]

public class DownCheck : CharacterAction
{
	public FloatVar downTime;
	[VariableInfo(requiredField = false, nullLabel = "Don't Send", tooltip = "Event to send to the root parent when the condition is met")]
	public FsmEvent _ToWake = GlobalBlackboard.Instance.GetFsmEvent (-438573369);

	public DownCheck() : base() {}

	public override Status Update()
	{
		if( !PhotonNetwork.isMasterClient && enemy.networkCharacter.enabled )
		{
			return Status.Running;
		}
		Status re = base.Update();

		// downTime is not reset here, so once exceeded the event is sent again on every tick.
		if(downTime.Value > enemy._MonsterEvents._downTime)
		{
			tree.SendEvent( _ToWake.id );
		}
		downTime.Value += Time.deltaTime;
		return re;
	}
}
