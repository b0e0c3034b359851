/*
 * Counts up frame time and, once it is strictly greater than the enemy's _atkWaitTime, clears the
 * timer, sends _successEvent to the tree and returns Success; before that it returns Running.
 */
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(category = "Decorator/", icon = "UnityEditor.AnimationWindow", description = "Waits an interval of time to tick its child")]
	public class AIIntervalTIme : CharacterAction
	{
		public FsmEvent _successEvent;

		private float _timer;

		
		/// <summary>
		/// Reset and OnDisable both zero the timer, so each run waits the full interval again.
		/// </summary>
		public override void Reset()
		{
			base.Reset();
			this._timer = 0f;
		}

		public override void OnDisable()
		{
			base.OnDisable();
			this._timer = 0f;
		}

		public override Status Update()
		{
			this._timer += Time.deltaTime;
			if (this.enemy._atkWaitTime < this._timer)
			{
				this._timer = 0f;
				base.tree.SendEvent(this._successEvent.id);
				return Status.Success;
			}
			return Status.Running;
		}
	}
}
