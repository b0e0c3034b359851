/*
 * Decorator timer that adds the owner's deltaTime to storeCurrentTime on each Update. It returns
 * Failure until the total reaches intervalTime. From then on, every tick sends timeOverEvent when
 * its id is non-zero and returns timeOverStatus. Zeroing storeCurrentTime, as BeforeTick does,
 * starts the count again. Update never ticks a child.
 */
using UnityEngine;

namespace BehaviourMachine
{
	[NodeInfo(
		category = "Decorator/",
		icon = "UnityEditor.AnimationWindow", 
		description= "Runs the child during a specific time")
	]
	public class DelayTimer : DecoratorNode
	{
		[VariableInfo(tooltip = "The interval time in seconds to run the child")]
		public FloatVar intervalTime;
		[VariableInfo(requiredField = false, canBeConstant = false, nullLabel = "Don't Store", tooltip = "Optionally store the timer. You can set this value to zero to restart the timer")]
		public FloatVar storeCurrentTime;
		[Tooltip("The status to be returned when the time is over")]
		public Status timeOverStatus;
		[VariableInfo(requiredField = false, nullLabel = "Don't Send", tooltip = "Optionally event to send when the time is over")]
		public FsmEvent timeOverEvent;
		
		public DelayTimer() : base(){}
		
		public override void Reset()
		{
			base.Reset();
			// Defaults are a 1-second interval and Failure when the time is over.
			intervalTime = (FloatVar)1f;
			timeOverStatus = Status.Failure;
			storeCurrentTime = new ConcreteFloatVar();
			timeOverEvent = new FsmEvent();
		}
		
		public override void Awake()
		{
			base.Awake();
			// Ensures Update and BeforeTick always have objects to read and write, even when the
			// fields were left null.
			if (storeCurrentTime == null) storeCurrentTime = new ConcreteFloatVar();
			if (timeOverEvent == null) timeOverEvent = new FsmEvent();
		}
		
		public void BeforeTick()
		{
			storeCurrentTime.Value = 0f;
		}

		public void AfterTick()
		{
		}
		
		public override Status Update() 
		{
			// An unset interval is reported as Error rather than treated as zero.
			if (intervalTime.isNone) return Status.Error;
			storeCurrentTime.Value += owner.deltaTime;
			// With interval 1 and 0.4 s ticks, the third tick reaches 1.2 and times out. The value
			// keeps growing, so the event repeats every tick until the timer is reset.
			if (storeCurrentTime.Value >= intervalTime.Value)
			{
				if (timeOverEvent.id != 0) owner.root.SendEvent(timeOverEvent.id);
				return timeOverStatus;
			}
			return Status.Failure;
		}
	}//DelayTimer class
}//BehaviourMachine namespace
