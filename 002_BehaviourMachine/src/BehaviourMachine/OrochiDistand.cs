/*
 * Each tick, sends positive to the tree when the enemy's target lies in the outer part of the
 * movable area on the side the character faces, and negative otherwise. The area is captured on
 * enable.
 */
using UnityEngine;

namespace BehaviourMachine
{
    [NodeInfo(
		category = "Extends/Enemy/"
	)]
	public class OrochiDistand : CharacterAction
    {
        public FsmEvent positive;
        public FsmEvent negative;

        private Rect enemyMovableRect;
        private Transform _target;

        public override void OnEnable()
        {
            enemyMovableRect = character.movableRect;
        }

        public override Status Update()
        {
            Status ret = base.Update();
            // With no target, no event is sent this tick.
            if (enemy._target == null)
            {
                return ret;
            }
            CheckRengePlayer();
            return ret;
        }

        protected virtual void CheckRengePlayer()
        {
            FsmEvent _event = negative;
            _target = enemy._target.transform;
            // The thresholds are 3/5 of the rect edges, not distances from its centre. With xMax
            // 10 the cut is x 6, so a target at x 7 while facing right (+1) gives positive.
            if (_target.transform.position.x < enemyMovableRect.xMin * 3f / 5f && character._direction == -1)
            {
                _event = positive;
            }
            else if (_target.transform.position.x > enemyMovableRect.xMax * 3f / 5f && character._direction == 1)
            {
                _event = positive;
            }
            tree.SendEvent(_event.id);
        }
    }
}
