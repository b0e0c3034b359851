/*
 * Copies every behaviour-tree and action-state transition of the player's child state machine into
 * the player as the destination state's name, using handlers subscribed on enable.
 */
using UnityEngine;

/// <summary>
/// プレイヤー子オブジェクトのイベント制御クラス
/// </summary>
public class PlayerChildEvents : BaseChildEvents
{
    public PlayerCharacter _Player;

    protected override void Awake()
    {
        base.Awake();

        if (_Player == null)
            _Player = transform.GetComponentFromParent<PlayerCharacter>();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        _fsm.OnBehaviourTreeTransition += OnStateTransition;
        _fsm.OnActionStateTransition += OnStateTransition;
    }

    private void OnStateTransition(BehaviourMachine.StateTransition transition)
    {
        _Player._ChildFsmEnabledStateName = transition.destination.stateName;
    }
}
