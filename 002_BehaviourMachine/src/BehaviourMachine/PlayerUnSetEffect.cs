/*
 * Calls player.UnsetEffect with UnsetName on every tick and stays Running, so the unset is
 * repeated for as long as the node is active.
 */
using BehaviourMachine;
using UnityEngine;

namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Animation/"
    )]
    public class PlayerUnSetEffect : CharacterAction
    {
        public string UnsetName;

        public override void Reset()
        {
            base.Reset();
        }

        public override Status Update()
        {

            player.UnsetEffect(UnsetName);

            return Status.Running;
        }
    }
}
