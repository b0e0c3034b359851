/*
 * Extension methods for BehaviourMachine types. The SendEventMasterOnly overloads gate events so
 * that only the Photon master client, or a character whose network sync is off, drives state
 * changes. SetEnableState enables a state by name.
 */
using UnityEngine;
using BehaviourMachine;

static class StateMachineExtention
{
	public static bool SendEventMasterOnly ( this StateMachine stateMachine, int eventID )
	{
		// Looks up the owning BattleCharacter among the parents; each overload below repeats the
		// same check.
		var player = stateMachine.gameObject.GetComponentFromParent<BattleCharacter>();
        
		// A non-master client returns false without sending when the character's networkCharacter
		// is enabled; otherwise the result of SendEvent is returned.
		if ( !PhotonNetwork.isMasterClient && player.networkCharacter.enabled ) return false;
        
		return stateMachine.SendEvent( eventID );
	}

	public static bool SendEventMasterOnly ( this InternalStateMachine stateMachine, int eventID )
	{
		var player = stateMachine.gameObject.GetComponentFromParent<BattleCharacter>();
        
		if ( !PhotonNetwork.isMasterClient && player.networkCharacter.enabled ) return false;
        
		return stateMachine.SendEvent( eventID );
	}
	
	public static bool SendEventMasterOnly ( this StateBehaviour stateMachine, int eventID )
	{
		var player = stateMachine.gameObject.GetComponentFromParent<BattleCharacter>();
        
		if ( !PhotonNetwork.isMasterClient && player.networkCharacter.enabled ) return false;
        
		return stateMachine.SendEvent( eventID );
	}
	
	public static bool SendEventMasterOnly ( this InternalStateBehaviour stateMachine, int eventID )
	{
		var player = stateMachine.gameObject.GetComponentFromParent<BattleCharacter>();
        
		if ( !PhotonNetwork.isMasterClient && player.networkCharacter.enabled ) return false;
        
		return stateMachine.SendEvent( eventID );
	}
	
	public static bool SendEventMasterOnly ( this ParentBehaviour stateMachine, int eventID )
	{
		var player = stateMachine.gameObject.GetComponentFromParent<BattleCharacter>();
        
		if ( !PhotonNetwork.isMasterClient && player.networkCharacter.enabled ) return false;
        
		return stateMachine.SendEvent( eventID );
	}

	public static bool SetEnableState(this StateMachine stateMachine, string stateName )
	{
		// Only the first state whose stateName matches is enabled; when none match it returns
		// false and leaves every state unchanged.
		foreach(var state in stateMachine.states ) {
			if(state.stateName == stateName) {
				state.enabled = true;
				return true;
			}
		}
		return false;
	}
}
