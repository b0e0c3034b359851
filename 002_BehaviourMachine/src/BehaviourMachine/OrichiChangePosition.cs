/*
 * Makes the character turn around and shift sideways once: OnEnable flips the direction and
 * snapshots the movable rectangle, and the first Update moves x by half of its xMax, after which
 * the node stays Running.
 */
using UnityEngine;
namespace BehaviourMachine
{
    [NodeInfo(category = "Extends/Action/")]
    public class OrichiChangePosition : CharacterAction
    {
        bool move_success;
        Rect enemyMovableRect;
        public override void OnEnable()
        {
            base.OnEnable();
            character._direction *= -1;
            move_success = false;
            enemyMovableRect = character.movableRect;
        }
        public override Status Update()
        {
            base.Update();

            if (!move_success )
            {
                // Example: xMax 8 and a new direction of -1 give a move of +4; a direction of 1
                // gives -4.
                character.transform.position += new Vector3( enemyMovableRect.xMax * (character._direction == -1 ? 1 : -1) / 2, 0, 0);
                move_success = true;
            }

            return Status.Running;
        }
        public override void OnDisable()
        {
        }
    }
}
