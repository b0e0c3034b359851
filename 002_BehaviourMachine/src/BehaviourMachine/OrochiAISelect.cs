/*
 * Every Update sends the positive event when the character faces 1 and the negative event for any
 * other direction, skipping an unset event, and always returns Running.
 */
using UnityEngine;
namespace BehaviourMachine
{
	[NodeInfo(
	    category = "Extends/Enemy/")]
    public class OrochiAISelect : CharacterAction
    {
        public FsmEvent positive;
        public FsmEvent negative; 
		public override void OnEnable()
		{
			base.OnEnable();
		}

        public override void OnDisable()
        {
        }
        public override Status Update()
        {
			if (character._direction == 1)
			{
			if (!positive.isNone)
			{
				tree.SendEvent(positive.id);
			}
			}
			else
			{
			if (!negative.isNone)
			{
				tree.SendEvent(negative.id);
			}
			}
            return Status.Running;
        }
    }
}
