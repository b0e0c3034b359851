/*
 * Stops a sound effect identified by _nodeId, offset by the owning player's or enemy's network
 * view id so that each networked character's sounds are addressed separately.
 */
using BehaviourMachine;
using UnityEngine;

namespace BehaviourMachine
{
    /// <summary>
    /// Stop a SE. opponent.
    /// </summary>
    [NodeInfo(
        category = "Extends/Sound/",
        icon = "Animation",
        description = "Play a sound in the Target."
    )]
    public class StopSE : CharacterAction
    {
        public int _nodeId;
        private SoundManager _SoundManager;

        public StopSE(){}
        public override void Awake() {
            base.Awake();

            if (Application.isPlaying) {
                _SoundManager = SoundManager.instance;
            }
        }
        public override void OnEnable() {
            base.OnEnable();

            // Covers the case where Awake ran outside play mode and left the manager unset.
            if (_SoundManager == null)
            {
                _SoundManager = SoundManager.instance;
            }
        }

        public override Status Update() {

            // The sound is stopped only while status still holds its default value; otherwise
            // Success is returned with no effect.
            if(status == default(Status))
            {

                _SoundManager.StopSENode(this.getNodeId());

                return Status.Success;
            }else{
                return Status.Success;
            }

        }

        /// <summary>
        /// The player's view id takes precedence; e.g. _nodeId 5 with view id 2 gives 2005, and
        /// with neither character the bare _nodeId is used.
        /// </summary>
        public int getNodeId(){
            if(player != null){
                return _nodeId + (player.photonView.viewID * 1000);
            }else{
                if(enemy != null){
                    return _nodeId + (enemy.photonView.viewID * 1000);
                }else{
                    return _nodeId;
                }
            }
        }
    }
}
