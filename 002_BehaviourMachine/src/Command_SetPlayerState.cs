/*
 * Puts the player character into a chosen state. It picks the player from the network battle
 * stage, then from the tutorial stage, then from the first entry of BattleCharacterList.players.
 * It finds the child StateMachine whose object name, or whose StateList state name, equals
 * childFsmname, asks the player's _fsm to enable that child by its lower-cased name, and enables
 * the state behaviour named enable_statename inside it. All the work happens in OnInit.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;
using Debug = UnityEngine.Debug;
using BehaviourMachine;

public class Command_SetPlayerState : CommandCompornent
{
	PlayerCharacter player;
	/// <summary>
	/// Kept between runs, so a run that finds no match still uses the state machine found earlier.
	/// </summary>
	StateMachine penabledstate;

	public string childFsmname = "Idle";
	public string enable_statename = "idle";

	// 子オブジェクト名で検索するか　いやオブジェクトの配列順で検索するか？
	public bool useChildObjectNameSeach = true;
	
	List<StateList> pchildstatemachine;
	
	void SetPlayerState()
	{
		// ステージにいるプレイヤーを選択する
		if (SingletonPhotonMonoBehaviour<BattleStage>.hasInstance)
		{
			player = SingletonPhotonMonoBehaviour<BattleStage>.instance.GetComponentInChildren<PlayerSeed>()._Player;
		}
		else if (TutorialBattleStage.instance != null)
		{
			player = TutorialBattleStage.instance.GetComponentInChildren<PlayerSeed>()._Player;
		}
		else
		{
			player = BattleCharacterList.players[0];
		}
		
		// 子オブジェクト名で検索
		if (useChildObjectNameSeach)
		{
			StateMachine[] _allfsm = player._fsm.gameObject.GetComponentsInChildren<StateMachine>();
			// The first state machine with a matching object name wins.
			for (int i = 0;i < _allfsm.Length; i++)
			{
				if (_allfsm[i].gameObject.name == childFsmname)
				{
					penabledstate = _allfsm[i];
					break;
				}
			}
		}
		else
		{// StateListのnameで検索
			foreach (StateList statelist in player._PlayerEvents._StateList)
			{
				if (statelist._tree.stateName == childFsmname)
				{
					penabledstate = statelist._childObj.GetComponent<StateMachine>();
					break;
				}
			}
		}
	}

	public override bool OnInit ()
	{
		SetPlayerState();


		// With no player found, the command ends without changing anything.
		if (player == null)
		{
			return true;
		}

		// The name is lower-cased, so "Idle" is passed as "idle".
		player._fsm.SetEnableState(childFsmname.ToLower());
		
		
		// 有効にする
		foreach (InternalStateBehaviour behave in penabledstate.states)
		{
			// Only the first behaviour with this name is enabled; the others are left as they are.
			if (behave.stateName == enable_statename)
			{
				behave.enabled = true;
				break;
			}
		}
		return true;
	}
	
	public override bool OnRun ()
	{
		return true;
	}
	
	public override void OnFinish ()
	{
		base.OnFinish();
	}
}
