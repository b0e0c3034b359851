/*
 * Keeps an Orochi boss within a horizontal limit of its own. Awake turns off the character's usual
 * movable-area handling, each enable captures the movable rect, and Update clamps x against 6/5 of
 * the rect's edges depending on the facing direction.
 */
using UnityEngine;
using BehaviourMachine;

public class OrochiEvents : BossEvents {

    Rect enemyMovableRect;
    public EnemyCharacter character;
    public FsmEvent _Fsm;

    protected override void Awake() {
        base.Awake();

        // 無視
        character.ignoreMovable = true;
    }

    protected override void OnEnable() {
        base.OnEnable();

        enemyMovableRect = character.movableRect;
    }

    protected override void Update() {
        base.Update();

        // When facing 1, x is capped at xMin × 1.2; when facing -1, x is kept at or above xMax ×
        // 1.2. For example, xMin -10 gives a cap of -12.
        if (character.transform.position.x > enemyMovableRect.xMin * 6f / 5f && character._direction == 1) {
            character.transform.SetPositionX(enemyMovableRect.xMin * 6f / 5f);
        } else if (character.transform.position.x < enemyMovableRect.xMax * 6f / 5f && character._direction == -1) {
            character.transform.SetPositionX(enemyMovableRect.xMax * 6f / 5f);
        }
    }
}
