/*
 * Serializable record pairing a named state machine with its transform and parent.
 */
using UnityEngine;
using System;
using BehaviourMachine;

[Serializable]
public class PlayerStateMachine
{

	public string					name;
	public Transform				obj;
	public BehaviourMachine.StateMachine			machine;
	public Transform				parent;

}
