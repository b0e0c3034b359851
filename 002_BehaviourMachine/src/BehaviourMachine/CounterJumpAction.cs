/*
 * Watches the target player and, once the interval has passed, rolls a chance to send _fsmEvent to
 * the tree root whenever that player is jumping.
 */
using UnityEngine;
using BehaviourMachine;
using Random = UnityEngine.Random;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Character/"
		 )]
	public class CounterJumpAction : CharacterAction
	{
		public FsmEvent _fsmEvent;
		public float _intervalTime = 0.5f;
		private float _time = 0.5f;
		public int _percentage;
		private BattleParam _battleparam;
		private PlayerCharacter _targetChara;
		
		public CounterJumpAction() : base () {}
		
		public override Status Update()
		{
			if (enemy._target != null) { _targetChara = enemy._target.GetComponent<PlayerCharacter> (); }
			
			if ( _targetChara._isJump && _time > _intervalTime) {
				// The integer Random.Range gives 1..99, so _percentage 50 succeeds on 50 of 99
				// values. Success keeps the timer at the interval, so another roll can follow on
				// the next tick; a miss resets the timer to 0 and waits the full interval.
				if( _percentage >= Random.Range(1, 100) )
				{
					_time = _intervalTime;
					tree.root.SendEvent(_fsmEvent.id);
				}
				else
				{
					_time = 0f;
				}
			}


			_time += Time.deltaTime ;
			return Status.Running;

		}

	}//CounterJumpAction class
}//BehaviourMachine namespace
