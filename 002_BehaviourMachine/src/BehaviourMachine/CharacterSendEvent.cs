/*
 * Sends an FSM event to the owner's root state, its parent or the owner itself, optionally after a
 * countdown. Start and End load the countdown from delay, and each Update subtracts
 * owner.deltaTime from it until it reaches zero or below. The event is then sent and
 * storeEventUsed records whether it was used. The node reports Running while waiting and Success
 * after sending, or Error when no event is set or the Parent target has no parent.
 */
using System;
using UnityEngine;


namespace BehaviourMachine
{
    /// <summary>
    /// Sends an event to a state. An event causes transitions and makes the state react to certain events like Update or Collision.
    /// </summary>
    [NodeInfo(
        category = "Extends/State/",
        icon = "StateMachine",
        description = "Sends an event to a state")]
    public class CharacterSendEvent : CharacterAction
    {
        /// <summary>
        /// Chooses which state receives the event: the root of the owner's hierarchy, the owner's
        /// direct parent, or the owner itself.
        /// </summary>
        public enum TargetState
        {
            Root,
            Parent,
            Self
        }

        [Tooltip("The target state")]
        public TargetState target;

        [VariableInfo(tooltip = "The event to send")]
        public FsmEvent eventToSend;

        [VariableInfo(requiredField = false, nullLabel = "Don't Use", tooltip = "Optional delay in seconds."), Range(0, 10)]
        public FloatVar delay;

        [VariableInfo(requiredField = false, canBeConstant = false, nullLabel = "Don't Store", tooltip = "Optionally store the delay timer. You can set this value to zero to restart the delay timer. Note: This value is set to zero when the tree is enabled")]
        public FloatVar storeDelayTime;

        [VariableInfo(requiredField = false, canBeConstant = false, nullLabel = "Don't Store", tooltip = "Store true if the event was used; false otherwise")]
        public BoolVar storeEventUsed;

        /// <summary>
        /// When set, Update returns Running on every tick where ExecutionCheck fails, so the event
        /// goes out only once that check passes.
        /// </summary>
        public bool masterOnly;

		public CharacterSendEvent()
        {
        }

        public override void Reset()
        {
            eventToSend = new FsmEvent();
            target = TargetState.Root;
            delay = new ConcreteFloatVar();
            storeEventUsed = new ConcreteBoolVar();
            storeDelayTime = new ConcreteFloatVar();
        }

        public override void Start()
        {
            // Reloading the countdown here means each run of the node waits the full delay again.
            storeDelayTime.Value = delay.Value;
        }

        public override void End()
        {
            storeDelayTime.Value = delay.Value;
        }

        public override Status Update()
        {
            if (masterOnly && !ExecutionCheck())
            {
                return Status.Running;
            }
            if (eventToSend.isNone)
            {
                return Status.Error;
            }

            // With delay 0.5 and deltaTime 0.2, the countdown goes to 0.3, 0.1 and -0.1 on three
            // Running ticks; the fourth tick sends the event and returns Success.
            if (storeDelayTime.Value <= 0)
            {
                switch (target)
                {
                    case TargetState.Root:
                        storeEventUsed.Value = owner.root.SendEvent(eventToSend.id);
                        break;
                    case TargetState.Parent:
                        // Sending to Parent from a state with no parent returns Error without
                        // writing storeEventUsed.
                        if (owner.parent == null)
                        {
                            return Status.Error;
                        }
                        storeEventUsed.Value = owner.parent.SendEvent(eventToSend.id);
                        break;
                    case TargetState.Self:
                        storeEventUsed.Value = owner.SendEvent(eventToSend.id);
                        break;
                }
            }
            else
            {
                storeDelayTime.Value -= owner.deltaTime;
                return Status.Running;
            }

            return Status.Success;
        }
    }
}
