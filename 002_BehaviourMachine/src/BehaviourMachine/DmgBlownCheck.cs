/*
 * Sends one of two events to the tree on every tick: _ToDmgBlown when the enemy is dead or
 * jumping, otherwise _ToNotDmgBlown. It then returns the base status. Non-master clients with
 * networked enemies send nothing and return Running.
 */
using UnityEngine;
using BehaviourMachine;
using Random = UnityEngine.Random;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Extends/Check/" ,
		icon = "Blackboard" )]
	public class DmgBlownCheck : CharacterAction
	{
		[VariableInfo(requiredField = false, nullLabel = "Don't Send", tooltip = "Event to send to the root parent when the condition is met")]
		public FsmEvent _ToDmgBlown = GlobalBlackboard.Instance.GetFsmEvent (-497158117);
		public FsmEvent _ToNotDmgBlown = GlobalBlackboard.Instance.GetFsmEvent (-438573369);

		public DmgBlownCheck() : base() {}

		public override Status Update()
		{
			if( !PhotonNetwork.isMasterClient && enemy.networkCharacter.enabled )
			{
				return Status.Running;
			}

			Status baseStatus = base.Update();
			if( enemy._isDead || enemy._isJump ) { tree.SendEvent( _ToDmgBlown.id ); }else { tree.SendEvent( _ToNotDmgBlown.id ); }

			return baseStatus;
		}
	}
}
