/*
 * Triggers attack behaviour from the state machine's attack-enable event, choosing by the exact
 * name of the enabled state. Atk2_1 and JumpPre both activate the attack2 hit. RandomPosition
 * moves the character onto its target's position, selecting a target first if it has none. Other
 * states, or no enabled state, do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public class NinjaMonsterEvents : MonsterEvents
{
    #region SE

    // 攻撃動作、技名コード
    static Dictionary<string, int> dkq;

    public HitComponent attack1;
    public HitComponent attack2;

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }
    

    public override void OnAtkEnable()
    {
        base.OnAtkEnable();

        if (_fsm.enabledState == null)
        {
            return;
        }

        switch (_fsm.enabledState.stateName)
        {
            case ("Atk2_1"):
                attack2.HitActivate();
                break;

            case ("JumpPre"):
                attack2.HitActivate();
                break;

            case ("RandomPosition"):
                if (_EnemyCharacter._target == null)
                    _EnemyCharacter.SelectTarget();
                _EnemyCharacter.transform.position = _EnemyCharacter._target.transform.position;
                break;
            default:
                break;
        }
    }

    public override void OnAtkDisable()
    {
        base.OnAtkDisable();
    }
    #endregion
}
