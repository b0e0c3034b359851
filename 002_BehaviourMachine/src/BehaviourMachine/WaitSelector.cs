/*
 * Chooses the enemy's next branch by sending one event: onWait during the initial wait, else
 * onWaitMove for non-attackers, else onFinished for attackers once the wait is over.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Action/",
		icon = "Blackboard"
	)]
	public class WaitSelector : CharacterAction
	{
		//イベントに指定されたIDが格納されます。
		[VariableInfo(requiredField = false, nullLabel = "Don't Send", tooltip = "Event to send to the root parent when the condition is met")]
		public FsmEvent onWait = GlobalBlackboard.Instance.GetFsmEvent(GlobalEvents.IN_WAIT);
		
		//イベントに指定されたIDが格納されます。
		public FsmEvent onWaitMove = GlobalBlackboard.Instance.GetFsmEvent(GlobalEvents.WAIT_MOVE);

		//イベントに指定されたIDが格納されます。
		public FsmEvent onFinished = GlobalBlackboard.Instance.GetFsmEvent(GlobalEvents.ON_FINISH);

		public WaitSelector() {}

		public override Status Update()
		{
			Status status = base.Update();

			//Allow only master client judge
			if (!PhotonNetwork.isMasterClient && enemy.networkCharacter.enabled == true)
			{
				// Non-judging clients pass on the base status without sending anything.
				return status;
			}

			// Checks run in priority order and stop at the first event sent.
			if (!onWait.isNone)
			{
				if (SingletonMonoBehaviour<StageManager>.instance._InitialWaitState){
					tree.SendEvent(onWait.id);
					return Status.Success;
				}
			}
			if(!onWaitMove.isNone)
			{
				if (!enemy.isAttacker){
					tree.SendEvent(onWaitMove.id);
					return Status.Success;
				}
			}
			if(!SingletonMonoBehaviour<StageManager>.instance._InitialWaitState)
			{
				if (enemy.isAttacker){
					tree.SendEvent(onFinished.id);
					return Status.Success;
				}
			}
			// Reached when no event applies, e.g. during the initial wait with onWait unset and
			// the enemy an attacker.
			return Status.Failure;
		}
	}
}
