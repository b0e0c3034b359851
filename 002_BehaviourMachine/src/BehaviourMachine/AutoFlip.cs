/*
 * Turns the character toward the side with the nearest qualifying enemy. Update asks needsFlip,
 * calls SetFlip and returns Success when a turn is needed, and returns Failure otherwise.
 * needsFlip works only in a battle scene, for the local player or while no local player is set,
 * outside skill attacks, and while the "AUTO_FLIP" preference is above 0. Enemies are scored per
 * side by how close they are within the range band, and the character turns only if it faces away
 * from the better side.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine
{
    /// <summary>
    /// 近くにいる敵の方向へ自動で向きを変える
    /// </summary>
    [NodeInfo(
        category = "Extends/Move/",
        icon = "Animation",
        description = "T"
    )]
    public class AutoFlip : CharacterAction
    {

        /// <summary>
        /// Distances are in world units and both bounds are exclusive.
        /// </summary>
        public float minRange = 1.0f;
        public float maxRange = 5.0f;

        /// <summary>
        /// Full height of the band, so an enemy counts only within width/2 of the player in both y
        /// and z.
        /// </summary>
        public float width = 3.0f;

        public override void OnEnable()
        {
            base.OnEnable();
        }

        public override void OnDisable()
        {
            base.OnDisable();
        }

        /// <summary>
        /// Returns true when the local player should turn toward enemies. Only enemies inside a
        /// width-sized band in y and z, and strictly between minRange and maxRange, count. Each
        /// side keeps the highest normalized closeness of its enemies.
        /// </summary>
        bool needsFlip()
        {
            if (SceneManager._isBattleScene)
            {
                if (player != null)
                {
                    // Passes when no local player is set, so the check still runs then.
                    if (PlayerCharacter.LocalPlayer == null || PlayerCharacter.LocalPlayer == player)
                    {
                        // The preference defaults to 1, so auto flip stays on unless it is stored
                        // as 0 or less.
                        if (!player._isSkillAttack && PlayerPrefs.GetInt("AUTO_FLIP", 1) > 0)
                        {
                            float right = 0, left = 0;
                            var enemys = BattleCharacterList.activeEnemies;
                            for (int i = 0, length = enemys.Count; i < length; ++i)
                            {
                                // Enemies inactive in the hierarchy are ignored even if they are
                                // in the active list.
                                if (enemys[i].gameObject.activeInHierarchy)
                                {
                                    if (Mathf.Abs(enemys[i].actualPosition.z - player.actualPosition.z) < 0.5f * width)
                                    {
                                        if (Mathf.Abs(enemys[i].actualPosition.y - player.actualPosition.y) < 0.5f * width)
                                        {
                                            float distance = Vector3.Distance(enemys[i].actualPosition, player.actualPosition);
                                            if (minRange < distance && distance < maxRange)
                                            {
                                                // This maps distance to (0,1). With min 1 and max 5,
                                                // an enemy at distance 3 gives 0.5. The nearer
                                                // enemy therefore decides which side wins.
                                                float value = (maxRange - distance) / (maxRange - minRange);
                                                // An enemy at exactly the player's x counts on the
                                                // left.
                                                if (enemys[i].actualPosition.x > player.actualPosition.x)
                                                {
                                                    if (value > right)
                                                    {
                                                        right = value;
                                                    }
                                                }
                                                else
                                                {
                                                    if (value > left)
                                                    {
                                                        left = value;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            // Values below the threshold count as no enemy. A tie goes to the
                            // left. Example: right 0.7, left 0.5 and _direction -1 gives true, so
                            // the character turns right.
                            if (left > 0.00001f || right > 0.00001f)
                            {
                                if (right > left)
                                {
                                    return player._direction < 1;
                                }
                                else
                                {
                                    return player._direction == 1;
                                }
                            }
                        }
                    }
                }
            }

            return false;
        }

        public override Status Update()
        {
            base.Update();

            if (needsFlip())
            {
                // The argument is true when _direction is currently negative.
                character.SetFlip(character._direction < 0);
                return Status.Success;
            }

            // Failure tells the parent that no turn happened on this tick.
            return Status.Failure;
        }
    }
}
