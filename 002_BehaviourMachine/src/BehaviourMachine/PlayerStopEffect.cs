/*
 * Calls player.StopEffect with EffectName on every tick and stays Running, so the stop is repeated
 * for as long as this node is active.
 */
using BehaviourMachine;
using UnityEngine;

namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Animation/"
    )]
    public class PlayerStopEffect : CharacterAction
    {
        public string EffectName;

        public override void Reset()
        {
            base.Reset();
        }

        public override Status Update()
        {

            player.StopEffect(EffectName);

            return Status.Running;
        }
    }
}
