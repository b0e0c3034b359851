/*
 * Holds flags and an attack counter that animation events set for a minotaur boss.
 * CheckMoveAfterAttack reads them: if a move was requested through OnMoveSet or more than two
 * attacks were counted, it sends the child state to stay and sends an event to the main state
 * machine. OnEnable clears the axe flag and the counter but not moveAfter, which only
 * MoveAfterRemove clears.
 */
using UnityEngine;
using BehaviourMachine;

public class MinotaurEvents : BossEvents {

	// members
    public bool AxeThrow;
    public bool moveAfter;
    public int AtkCount;

    // 斧
    public Transform AxePos;

    // ------------------------------------------- //

    protected override void OnEnable() {
        base.OnEnable();
        AxeThrow = false;
        AtkCount = 0;
    }

    public void AtkAxeThrowStart() {
        AxeThrow = true;
    }

    public void AtkAxeThrowEnd() {
        AxeThrow = false;
    }

    public void CountAtk() {
        AtkCount++;
    }
    public void ResetAtk() {
        AtkCount = 0;
    }

    public void OnMoveSet() {
        moveAfter = true;
    }

    public void CheckMoveAfterAttack() {
        // AtkCount > 2 means the check triggers from the third counted attack on, until ResetAtk
        // sets the count back to zero.
        if (moveAfter || AtkCount > 2) {
            SendChildStateToStay();
            StateMachineExtention.SendEventMasterOnly(_fsm, -1490561464);
        }
    }
    public void MoveAfterRemove() {
        moveAfter = false;
    }
}
