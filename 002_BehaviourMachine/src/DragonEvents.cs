/*
 * Animation-event handlers for a boss that flies and repeats a jump attack. The fly and fall
 * handlers set and clear the character's jump flag. The Atk2 handlers count jumps in JumpCount,
 * which is reset at the attack's start and end, and choose between two follow-up events. After the
 * first jump the choice is random; from the second jump on it is forced.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviourMachine;

public class DragonEvents : BossEvents {

	// members
    public EnemyCharacter _enemy;
    public List<EventRandomSelect> _Selecters = new List<EventRandomSelect>();
    public ForceRunDirection forceRunDirection;

    // ----------------- //
    // Structs
    [System.Serializable]
    public struct ForceRunDirection{
        public float min;
        public float max;
    }

    // ----------------- //
    // Privates
    int JumpCount;

	// --------------------------------------------------- //
	// 初期化

	// Awake
	protected override void Awake() {
        base.Awake();

        JumpCount = 0;

        // _Jumptarget is inherited, and it starts at zero before any jump has set it.
        _Jumptarget = new Vector3(0, 0, 0);
    }

    public void OnFlyEnable(){
        _EnemyCharacter._isJump = true;
    }
    public void OnFallDisable() {
        _EnemyCharacter._isJump = false;
    }

    // -------------------------------------------------- //
    // アニメーションイベント

    // アクション2
    // --------------------
    public void Atk2Start() {
        JumpCount = 0;
    }
    public void Atk2End() {
        JumpCount = 0;
    }
    public void Atk2Selecter() {
        // Example: after Atk2Start, the first call makes JumpCount 1 and picks at random. The
        // second call makes it 2 and goes straight to the same event the random branch sends on a
        // high roll.
        JumpCount++;
        if (JumpCount > 1) {
            StateMachineExtention.SendEventMasterOnly(
                bossCharacter.currentChildFsm.enabledState, 
                -497158117);
            return;
        }
        // Integer Random.Range excludes 10, so rolls 6 to 9 pass. That gives a 40% chance for the
        // first event and 60% for the second.
        if (Random.Range(0, 10) > 5) {
            StateMachineExtention.SendEventMasterOnly(
                bossCharacter.currentChildFsm.enabledState, 
                -497158117);
        } else {
            StateMachineExtention.SendEventMasterOnly(
                bossCharacter.currentChildFsm.enabledState,
                -438573369);
        }
    }
}
