/*
 * Handles FSM events for a boss. On Awake each state's first SendEventToOther node is pointed at
 * that state's child object, and the child machine is bound. SendChildStateToStay records on the
 * boss the child machine of the currently enabled state and sends TO_STAY to every other child.
 * Enabling the component after battle start clears the stage's initial wait flag.
 */
using System;
using System.Linq;
using UnityEngine;
using BehaviourMachine;

/// <summary>
/// ボスエネミーのイベント管理
/// </summary>
public class BossEvents : MonsterEvents
{
	[HideInInspector]
	protected BossCharacter bossCharacter { get { return (BossCharacter)_EnemyCharacter; } }
	
	protected override void Awake()
	{
		base.Awake();
		ResetFsmConnectionToChildren();
	}

	protected override void OnEnable()
	{
		base.OnEnable();
		if (BattleStage._IsBattleStarted)
		{
			SingletonMonoBehaviour<StageManager>.instance._InitialWaitState = false;
		}
	}
	
	public void ResetFsmConnectionToChildren()
	{
		foreach (StateList state in _StateList)
		{		
			// First() throws if a state tree has no SendEventToOther node, so every state must
			// contain one.
			var sentEvent = state._tree.GetNodes().Where(n => n.GetType() == typeof(SendEventToOther)).First() as SendEventToOther;
			sentEvent.other.Value = state._childObj;
			state.SetChildMachine();	
		}		
	}
	
	public void SendChildStateToStay()
	{
		foreach (StateList state in _StateList)
		{
			if(_fsm == null) {
				_fsm = this.GetComponent<StateMachine>();
			}

			// States with no child object are skipped.
			if (state._childObj == null) continue;
			
			if (state._childMachine == null)
			{
				state.SetChildMachine();
			}

			//現在のステートと、Heroに設定されているステート(後で子machineがstayにしていたら実行されない場合)が同じな場合は実行する
			if (state._tree.stateName.Equals(_fsm.enabledState.stateName))
			{		
				if (bossCharacter != null)
				{
					// The boss's OnMotionEnd sends ANIMATION_END to the current child state; this
					// sets that state's child machine as currentChildFsm.
					bossCharacter.currentChildFsm = state._childMachine;
				}
			}
			else
			{
				//childがstayの状態ではなかったら、stayにセットする
				state._childMachine.SendEvent((int)FsmEventId.TO_STAY);
			}
		}
	}

	public void OnDownPre()
	{
		_EnemyCharacter._isDown = true;
		_EnemyCharacter._isJump = false;
	}

	public override void OnDownEnable()
	{
		base.OnDownEnable();		
	}
}
