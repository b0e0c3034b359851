/*
 * Turns a character toward x = 0 whenever it faces away from the centre: left of 0 it faces right,
 * right of 0 it faces left, and exactly at 0 its direction is left alone.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Enemy/"
    )]
    public class TurnAroundLargeSpace : CharacterAction
    {
        public TurnAroundLargeSpace() { }

        public override Status Update()
        {
            Status status = base.Update();

            if (character._direction < 1)
            {
                if (character.transform.position.x < 0)
                {
                    character._direction = 1;
                }
            }
            if (character._direction > -1)
            {
                if (character.transform.position.x > 0)
                {
                    character._direction = -1;
                }
            }

            return status;
        }
    }
}
