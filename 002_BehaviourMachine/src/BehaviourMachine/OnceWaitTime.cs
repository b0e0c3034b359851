/*
 * Delays its child by waitTime seconds. Normally it ticks the child once the timer passes waitTime
 * and then freezes the timer. Without Forever the timer is also zeroed, which leaves the node
 * Running until Reset or OnDisable. With Forever it ticks the child on every later update. Revease
 * inverts this: the child ticks every update during the first waitTime seconds, and afterwards the
 * node stays Running.
 */
using UnityEngine;

namespace BehaviourMachine {
	[NodeInfo(
		category = "Decorator/",
		icon = "UnityEditor.AnimationWindow",
		description = "Waits an interval of time to tick its child"
	)]
	public class OnceWaitTime : DecoratorNode {

		[VariableInfo(tooltip = "The interval time in seconds to wait before execute the child again")]
		public FloatVar waitTime;

        public bool Forever = false;
        public bool Revease = false;

		private float _timer = 0;

        private bool LoopOut = false;

		public override void Reset()
		{
			base.Reset();
			_timer = 0;
            LoopOut = false;
		}

        public override void OnDisable()
        {
            base.OnDisable();
            _timer = 0;
            LoopOut = false;
        }

		public override Status Update()
		{
			if (waitTime.isNone || child == null)
			{
				return Status.Error;
			}

            if (!LoopOut) _timer += Time.deltaTime;

			if (Revease && (float)waitTime > _timer)
			{
                child.OnTick();
				return Status.Success;
			}
            else if (((float)waitTime < _timer) && !Revease)
			{
                if (!Forever)_timer = 0;
                LoopOut = true;
				child.OnTick();
				return Status.Success;
			}

			return Status.Running;
		}
	}
}
