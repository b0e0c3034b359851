/*
 * Closes an enemy attack once per activation. It marks the enemy as waiting to attack and may drop
 * it from the enemy manager's active attackers.
 */
using System;
using UnityEngine;


namespace BehaviourMachine
{
    [NodeInfo(
        category = "Decorator/",
        icon = "UnityEditor.AnimationWindow",
        description = "Waits an interval of time to tick its child")]
    public class EnemyAtkEnd : CharacterAction
    {
        private bool isEnd;

        public EnemyAtkEnd()
        {
        }

        public override void OnEnable()
        {
            base.OnEnable();

            isEnd = false;
        }

		public override Status Update()
        {
            if(isEnd)
            {
                // After the first tick the node returns Running without repeating the work.
                return Status.Running;
            }

	        Status base_status = base.Update();
            
            enemy._atkWait = true;
            isEnd = true;
            int value = UnityEngine.Random.Range(0, 100);
            // A draw from 0 to 99 above _attackerPer releases the attacker; with _attackerPer 70,
            // draws 71 to 99 do, a 29 in 100 chance.
            if (value > enemy._attackerPer)
            {
                SingletonMonoBehaviour<EnemyManager>.instance.InActiveAttacker(enemy);
            }

            return base_status;
        }
    }
}
