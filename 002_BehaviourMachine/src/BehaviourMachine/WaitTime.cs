/*
 * Decorator that adds up frame time and ticks its child once the total exceeds waitTime. It
 * returns Running while waiting and Success on the frame it ticks. Reset and OnDisable zero the
 * timer, so re-entering the node waits the full interval again.
 */
using UnityEngine;

namespace BehaviourMachine
{
	//------------------------------------------------------------------------------------------------  PUBLIC CLASSES  -----

	/// <summary>
	/// Waits an interval of time to tick its child.
	/// </summary>
	[NodeInfo(
		category = "Decorator/",
		icon     = "UnityEditor.AnimationWindow",
		description = "Waits an interval of time to tick its child"
		)]
	public class WaitTime : DecoratorNode
	{
		//---------------------------------------------------------------------------------------  PUBLIC PROPERTIES  ----
 
		[VariableInfo( tooltip = "The interval time in seconds to wait before execute the child again" )]
		public FloatVar waitTime;
 
		//-------------------------------------------------------------------------------------  CONSTRUCTION / DESTRUCTION  ----
    
	    private float _timer;

		//---------------------------------------------------------------------------------------------  CONSTRUCTION  ----


		//---------------------------------------------------------------------------------------------  PUBLIC METHODS  ----

		public override void Reset()
		{
			base.Reset();
			_timer = 0;
		}
    
        public override void OnDisable ()
		{
     		base.OnDisable();
			_timer = 0;
		}
    
		public override Status Update()
		{
			// Error is returned when no wait time is assigned or there is no child to tick.
			if (waitTime.isNone || child == null)
			{
				return Status.Error;
			}
    
			_timer += Time.deltaTime;
    
			// The comparison is strictly greater, and the timer restarts at 0 so overshoot is
			// dropped. For example, a 1 s wait with 0.4 s frames ticks at 1.2 s and again at 2.4
			// s.
			if (_timer > (float)waitTime)
			{
                _timer = 0f;
				child.OnTick();
				return Status.Success;
			}
    
			return Status.Running;
		}
	}
}
