/*
 * Applies the param effect on enable and removes UnsetName on disable. While running, for players
 * other than the local one, it reapplies param whenever the effect manager reports UnsetName is
 * not set.
 */
using BehaviourMachine;
using UnityEngine;

namespace BehaviourMachine
{
    [NodeInfo(
        category = "Extends/Animation/"
    )]
    public class SettingEffect : CharacterAction
    {
        public string param;
        public string UnsetName;

        public override void Reset()
        {
            base.Reset();
        }
        public override void OnEnable()
        {
            base.OnEnable();
            player.SetEffect(param);
        }

        public override Status Update()
        {
            if(player.playerEffectManager != null)
            {
                // The check looks up UnsetName while the reapply uses param, so both names need to
                // refer to the same effect for the refresh to stop.
                if (!player.playerEffectManager.IsSettingEffect(UnsetName) && !player.isMe)
                {
                    player.SetEffect(param);
                }
            }
            
            return Status.Running;
        }

        public override void OnDisable()
        {
            base.OnDisable();
            player.UnsetEffect(UnsetName);
        }
    }
}
