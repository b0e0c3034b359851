/*
 * Counts active enemies and sends trueEvent when the count reaches activeEnemies, otherwise
 * falseEvent, on every tick. Unless isSameEnemyCount is set, every other enemy whose master id
 * matches this one by CheckSameEnemy is left out of the count. On non-master clients the node
 * waits while the network character is enabled.
 */
using UnityEngine;

namespace BehaviourMachine
{
    [NodeInfo(
		category = "Extends/Check/",
		icon = "Blackboard"
             )]
    public class ActiveEnemyNumCheck : CharacterAction
    {
        public FsmEvent trueEvent = GlobalBlackboard.Instance.GetFsmEvent(-438573369);
        public FsmEvent falseEvent = GlobalBlackboard.Instance.GetFsmEvent(-497158117);
        [VariableInfo(requiredField = false, nullLabel = "Don't Send",
                    tooltip = "Event to send to the root parent when the condition is met")]
        //カウントされる必要数
        public int activeEnemies;
        public bool isSameEnemyCount = false;

        public override Status Update()
        {
            //マルチプレイヤーの場合は他クライアントは行わない
            if (!PhotonNetwork.isMasterClient)
            {
                if (enemy.networkCharacter.enabled)
                {
                    return Status.Running;
                }
            }

            // A Success from the base node ends the check before any counting or event.
            base.Update();
            if (status == Status.Success) return Status.Success;

            // The count starts with every active enemy, including this one.
            int targetnum = BattleCharacterList.activeEnemies.Count;

            if (!isSameEnemyCount)
            {
                // Each other enemy of the same kind takes one off, so only this enemy and enemies
                // of other kinds count.
                foreach (var enemy_ in BattleCharacterList.activeEnemies)
                {
                    if (enemy_ == enemy)
                    {
                        continue;
                    }
                    if (CheckSameEnemy(enemy._EnemyMasterId, enemy_._EnemyMasterId))
                    {
                        targetnum -= 1;
                    }
                }
            }



            // Example: 4 active enemies, 2 others of the same kind, so targetnum is 2; with
            // activeEnemies 2 trueEvent is sent.
            if (targetnum >= activeEnemies)
            {
                tree.SendEvent(trueEvent.id);
                return status;
            }
            else
            {
                tree.SendEvent(falseEvent.id);
                return status;
            }
        }

        /// <summary>
        /// Compares the lowest eight decimal digits and ignores digit positions 3 to 5, counted
        /// from the ones place as 0. For example, 12345678 and 12999678 differ only in those
        /// positions, so they match.
        /// </summary>
        bool CheckSameEnemy(int id1, int id2)
        {
            int[] id1_nums = GetDecimalArray(id1, 8);
            int[] id2_nums = GetDecimalArray(id2, 8);

            for (int i = 0; i < 8; i++)
            {
                if (i == 3 || i == 4 || i == 5) continue;
                if (id1_nums[i] != id2_nums[i]) return false;
            }

            return true;
        }

        /// <summary>
        /// Digits are stored least significant first, so index 0 is the ones digit, and digits past
        /// length are dropped.
        /// </summary>
        int[] GetDecimalArray(int id, int length)
        {
            int currentId = id;
            int[] currentIdNums = new int[length];
            for (int i = 0; i < length; i++)
            {
                currentIdNums[i] = currentId % 10;
                currentId /= 10;
            }

            return currentIdNums;
        }
    }
}
