/*
 * Enemy AI hooks for the harpy, run through BaseAI's checks. AfterCheck keeps ground enemies
 * grounded and redirects the FSM to waiting, walking or idle when the enemy may not attack now. It
 * returns true only when none of those cases apply.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
    /// <summary>
    /// The main class used to define the AI machine. 
    /// </summary>
    [Serializable]
    [NodeInfo(
        category = "Extends/AI/",
        icon = "Animation",
        description = "T"
    )]
    public class HarpyAI : BaseAI
    {
        /// <summary>
        /// Chooses TO_WALK instead of TO_IDLE when the target is down or the enemy is holding its
        /// attack.
        /// </summary>
        public bool IsToWalk = false;

        public HarpyAI()
        {
        }

        // チェック対象を追加
        protected override bool AfterCheck()
        {
            // For an enemy that does not fly, any height or jump flag is cleared before the
            // checks.
            if (!enemy._isSkyEnemy)
            {
                if (enemy._height > 0f || enemy._isJump)
                {
                    enemy._height = 0f;
                    enemy._isJump = false;
                }
            }

            // Not being an attacker, or the stage still being in its initial wait, takes priority
            // over the down and attack-wait checks.
            if (!enemy.isAttacker || SingletonMonoBehaviour<StageManager>.instance._InitialWaitState)
            {
                SendEvent(FsmEventId.TO_WAIT);
                return false;
            }
            else if (enemy._targetPlayerChara._isDown || enemy._atkWait)
            {
                if (IsToWalk)
                {
                    SendEvent(FsmEventId.TO_WALK);
                }
                else
                {
                    SendEvent(FsmEventId.TO_IDLE);
                }
                
                return false;
            }

            return true;
        }

        // hitボックスをチェック
        protected override bool AddHitCheck(HitBox hitbox)
        {
            if (enemy._forceAtk && hitbox._isGuardAction && enemy._atkWait && !hitbox._isGuardAction)
            {
                return false;
            }
            return _hitCheck;
        }
    }
}
