/*
 * Removes the gravitation and repulsion component types that ForceAction attaches, taking them
 * from every player seed. The removal runs once, on the first Update after each OnEnable, and is
 * guarded by _isEnd. The node then stays Running until the FSM leaves it.
 */
using System;
using UnityEngine;


namespace BehaviourMachine
{
    [Serializable]
    [NodeInfo(
        category = "Extends/Delete/",
        icon = "Animation",
        description = "T"
    )]
    public class DeleteForceAction : CharacterAction
    {
        /// <summary>
        /// Each flag selects one component type to remove; with both false the node removes nothing
        /// but still marks itself done.
        /// </summary>
        public bool _deleteGravitation;
        public bool _deleteRepulsion;
        private bool _isEnd;

        public DeleteForceAction()
        {
        }

        public override void OnEnable()
        {
            _isEnd = false;
        }

        public override Status Update()
        {
            // Later ticks return Running at once, so components added after the first tick stay in
            // place.
            if (_isEnd)
            {
                return Status.Running;
            }
            
            if (_deleteGravitation)
            {
                DeleteGravitation();
            }

            if (_deleteRepulsion)
            {
                DeleteRepulsion();
            }

            _isEnd = true;

            return Status.Running;
        }

        private void DeleteGravitation()
        {
            foreach (PlayerSeed seed in BattleCharacterList.playerSeeds)
            {
                // Null entries in the seed list are skipped.
                if (seed == null)
                {
                    continue;
                }

                GravitationComponent comp = seed.GetComponent<GravitationComponent>();
                if (comp != null)
                {
                    // Unity's Object.Destroy takes effect at the end of the frame, so the
                    // component is still present for the rest of this one.
                    UnityEngine.Object.Destroy(comp);
                }
            }
        }

        private void DeleteRepulsion()
        {
            foreach (PlayerSeed seed in BattleCharacterList.playerSeeds)
            {
                if (seed == null)
                {
                    continue;
                }

                RepulsionComponent comp = seed.GetComponent<RepulsionComponent>();
                if (comp != null)
                {
                    UnityEngine.Object.Destroy(comp);
                }
            }
        }
    }
}
