/*
 * Chooses which attack button the inherited input check watches and stores it in btnType as well.
 * It returns mainAtk when toAttackState matches whether the main weapon is equipped, otherwise
 * subAtk.
 */
using UnityEngine;

namespace BehaviourMachine
{
    /// <summary>
    /// 武器アタックのボタン押しチェック
    /// </summary>
    [NodeInfo(category = "Extends/Condition/Input/")]
    public class AttackButtonInputCheck : ButtonInputCheck
    {
        //メインに攻撃するかどうか
        public bool toAttackState = true;

        public override ButtonType GetButtonType()
        {
            // Example: toAttackState true with the main weapon out gives mainAtk; toAttackState
            // false with the main weapon out gives subAtk.
            if (toAttackState == player._PlayerEvents._isMainEquiped)
            {
                btnType = ButtonType.mainAtk;
                return ButtonType.mainAtk;
            }

            btnType = ButtonType.subAtk;
            return ButtonType.subAtk;
        }
    }
}
