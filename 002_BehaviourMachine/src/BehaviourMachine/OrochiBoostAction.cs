/*
 * Drives an eased horizontal dash for the enemy and keeps it inside a stretched copy of the
 * movable rectangle. OnEnable restarts the countdown from time, builds the easing from easingType,
 * time and move, and snapshots the rectangle. While the countdown runs, each Update adds the eased
 * step times the facing direction; once it ends, onSuccess goes to the root on every tick.
 * Reaching the edge limit also snaps x to it and sends onSuccess.
 */
using UnityEngine;
namespace BehaviourMachine
{
    [NodeInfo(
    category = "Extends/Enemy/",
    icon = "Animation",
    description = "T")]
    public class OrochiBoostAction : CharacterAction
    {
		[VariableInfo(
		    requiredField = false,
		    nullLabel = "Don't Send",
		    tooltip = "Event to send to the root parent when the condition is met")]
		public FsmEvent onSuccess;
		public float time = 1.0f;
		public Easing.EasingType easingType = Easing.EasingType.easeOutSine;

        public float move = 0f;
        Easing easing;

        float count;

        Rect enemyMovableRect;

        public override void OnEnable()
        {
            base.OnEnable();
			count = time;
			easing = Easing.create(easingType, time, move, false);
            enemyMovableRect = character.movableRect;
        }
        public override Status Update()
        {
			Status baseStatus = base.Update();

			// While paused nothing moves and no limits are checked.
			if(character.IsPausing())
			{
				return baseStatus;
			}

			// Decremented before the test, so with time 1 and 0.02 s frames the dash lasts about
			// 50 ticks.
			if((count -= Time.deltaTime) > 0)
			{
                enemy.transform.AddLocalPositionX(easing.Update() * enemy._direction);
			}
			else
			{
				// An id of 0 marks an unset event.
				if(onSuccess.id != 0)
				{
					owner.root.SendEvent(onSuccess.id);
				}
			}
            if (move > 0)
            {
                // Example: with xMax = 5 the limit is 6 when moving right.
                if (enemy.transform.position.x > enemyMovableRect.xMax * 6/5 && enemy._direction == 1)
               {
                    enemy.transform.SetPositionX(enemyMovableRect.xMax * 6 / 5);
                    if(onSuccess.id != 0)
				    {
					owner.root.SendEvent(onSuccess.id);
				    }
                }
                else if (enemy.transform.position.x < enemyMovableRect.xMin * 6/5 && enemy._direction == -1)
                {
                    enemy.transform.SetPositionX(enemyMovableRect.xMin * 6/5);
                    if(onSuccess.id != 0)
				    {
					owner.root.SendEvent(onSuccess.id);
				    }
                }
            }
            else
            {
                // With move not positive the limit is 14/5 of the edge and the facing test is
                // reversed: with xMin -5 and direction 1, x is held at -14 or above.
                if (character.transform.position.x < enemyMovableRect.xMin * 14 / 5 && character._direction == 1)
                {
                    character.transform.SetPositionX(enemyMovableRect.xMin * 14 / 5);
                    if(onSuccess.id != 0)
				    {
					owner.root.SendEvent(onSuccess.id);
				    }
                }
                else if (character.transform.position.x > enemyMovableRect.xMax * 14 / 5 && character._direction == -1)
                {
                    character.transform.SetPositionX(enemyMovableRect.xMax * 14 / 5);
                    if(onSuccess.id != 0)
				    {
					owner.root.SendEvent(onSuccess.id);
				    }
                }
            }


            return baseStatus;
        }
    }
}
