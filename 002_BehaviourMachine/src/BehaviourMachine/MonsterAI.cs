/*
 * Adds enemy-specific gating to the base AI's check. Grounded enemies have their jump state reset
 * first. The enemy is sent to wait when it may not attack or the stage is in its initial wait. It
 * is sent to walk or idle while its target is down or it is held in attack wait.
 */
using System;
using UnityEngine;

namespace BehaviourMachine
{
    [System.Serializable]
    [NodeInfo(
		category = "Extends/AI/",
		icon = "Animation",
		description = "T"
    )]
    public class MonsterAI : BaseAI
    {
        //歩行移動するかどうか
        public bool IsToWalk;

        protected override bool AfterCheck()
        {
            if (!enemy._isSkyEnemy)//待機前のしゃがむ動作
            {
                // Grounded enemies are forced back to height 0 and out of the jump flag; sky
                // enemies keep theirs.
                if (enemy._height > 0f || enemy._isJump)
                {
                    enemy._height = 0f;
                    enemy._isJump = false;
                }
            }
            if (!enemy.isAttacker || SingletonMonoBehaviour<StageManager>.instance._InitialWaitState)
            {
                SendEvent(FsmEventId.TO_WAIT);
                return false;
            }
            if (enemy._targetPlayerChara._isDown || enemy._atkWait)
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
            // True only when no redirect event was sent.
            return true;

        }

        protected override bool AddHitCheck(HitBox hitbox)
        {
            if (enemy._forceAtk && hitbox._isGuardAction && enemy._atkWait && !hitbox._isGuardAction) return false;

            // Returns the inherited _hitCheck value.
            return _hitCheck;
        }
    }
}
