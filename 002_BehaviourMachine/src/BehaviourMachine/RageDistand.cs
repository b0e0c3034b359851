/*
 * Every tick, retargets the enemy to the player character farthest from it, skipping null entries,
 * and stays Running. If no player is found, it falls back to an object tagged Player.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
    [NodeInfo(
		category = "Extends/Action/"
	)]
	public class RageDistand : CharacterAction
    {
        public RageDistand()
        {
        }

        public override Status Update()
        {
            SelectRengePlayer();
            return Status.Running;
        }

        protected virtual void SelectRengePlayer()
        {
            float mapos = 0;

            GameObject farthestPlayer = null;

            Vector3 enePos = enemy.transform.position;

            if(BattleCharacterList.players.Count > 0)
            {
                foreach (PlayerCharacter character in BattleCharacterList.players)
                {
                    if (character == null)
                    {
                        continue;
                    }

                    if (farthestPlayer == null)
                    {
                        farthestPlayer = character.gameObject;
                        mapos = Vector3.Distance(enePos, farthestPlayer.transform.position);
                    }
                    else if (Vector3.Distance(enePos, character.gameObject.transform.position) > mapos)
                    {
                        farthestPlayer = character.gameObject;
                        mapos = Vector3.Distance(enePos, farthestPlayer.transform.position);
                    }
                }
            }
            // Becomes null when the list is empty or holds only nulls, which triggers the tag
            // lookup below.
            enemy._target = farthestPlayer;

            if (enemy._target == null)
            {
                // FindWithTag returns one tagged object without any distance check.
                GameObject player = GameObject.FindWithTag("Player");
                if (player != null)
                    enemy._target = player.gameObject;
            }
        }
    }
}
