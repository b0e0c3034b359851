/*
 * Copies the active state name of a child state machine onto the BossCharacter, which Awake finds
 * up the parent chain; each behaviour-tree or action-state transition writes its destination name.
 */
using BehaviourMachine;
using UnityEngine;

public class BossChildEvents : BaseChildEvents {

    private BossCharacter _bossChara;

    protected override void Awake()
    {
        base.Awake();
        _bossChara = transform.GetComponentFromParent<BossCharacter>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        _fsm.OnBehaviourTreeTransition += OnStateTransition;
        _fsm.OnActionStateTransition += OnStateTransition;
    }

    private void OnStateTransition(StateTransition transition)
    {
        _bossChara._ChildFsmEnabledStateName = transition.destination.stateName;
    }
}
