/*
 * Attaches a GravitationComponent or a RepulsionComponent to every player and points it at the
 * character that owns this tree. The work runs once, on the first Update after each OnEnable, and
 * later ticks return Running until the FSM leaves the node. The settings on this node are copied
 * into each component.
 */
using System;
using UnityEngine;


namespace BehaviourMachine
{
    [Serializable]
    [NodeInfo(
        category = "Extends/Set/",
        icon = "Animation",
        description = "T"
    )]
    public class ForceAction : CharacterAction
    {
        /// <summary>
        /// true attaches gravitation and false attaches repulsion; a single run never adds both.
        /// </summary>
        public bool _gravitation = true;
        /// <summary>
        /// _forceX, _forceY and _speed are copied straight into the attached component.
        /// </summary>
        public bool _forceX;
        public bool _forceY;
        /// <summary>
        /// With this off, Update only marks the node done.
        /// </summary>
        public bool _forcePlayers = true;
        public float _speed = 1f;
        private bool _isEnd;

        public ForceAction()
        {
        }

        public override void OnEnable()
        {
            _isEnd = false;
        }

        public override Status Update()
        {
            if (_isEnd)
            {
                return Status.Running;
            }

            if (_forcePlayers)
            {
                foreach (PlayerCharacter player in BattleCharacterList.players)
                {
                    if (player != null)
                    {
                        if (_gravitation)
                        {
                            AddGravitation(player);
                        }
                        else
                        {
                            AddRepulsion(player);
                        }
                    }
                }
            }

            _isEnd = true;

            return Status.Running;
        }

        private void AddGravitation(BattleCharacter chara)
        {
            // The component goes on the PlayerSeed of the player's parent transform when there is
            // one, otherwise on the player itself, so the player needs a parent transform.
            PlayerSeed playerSeed = chara.transform.parent.GetComponent<PlayerSeed>();
            GameObject seed = playerSeed != null ? playerSeed.gameObject : null;

            if (seed == null)
            {
                seed = chara.gameObject;
            }

            GravitationComponent comp = seed.GetComponent<GravitationComponent>();
            // An existing component is reused and its settings are overwritten, so repeated runs
            // don't stack components.
            if (comp == null)
            {
                comp = seed.gameObject.AddComponent<GravitationComponent>();
            }

            // The target is the nearest BattleCharacter at or above the tree, which is the
            // character running this node.
            comp._target = tree.GetComponentInParent<BattleCharacter>().gameObject;
            comp._forceX = _forceX;
            comp._forceY = _forceY;
            comp._speed = _speed;
        }

        private void AddRepulsion(BattleCharacter chara)
        {
            // Uses the same placement and reuse rules as AddGravitation.
            PlayerSeed playerSeed = chara.transform.parent.GetComponent<PlayerSeed>();
            GameObject seed = playerSeed != null ? playerSeed.gameObject : null;

            if (seed == null)
            {
                seed = chara.gameObject;
            }

            RepulsionComponent comp = seed.GetComponent<RepulsionComponent>();
            if (comp == null)
            {
                comp = seed.gameObject.AddComponent<RepulsionComponent>();
            }

            comp._target = tree.GetComponentInParent<BattleCharacter>().gameObject;
            comp._forceX = _forceX;
            comp._forceY = _forceY;
            comp._speed = _speed;
        }
    }
}
