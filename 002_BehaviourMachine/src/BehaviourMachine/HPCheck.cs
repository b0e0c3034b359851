/*
 * On each tick, compares the enemy's current HP as a percentage of hp_max against HP_average. It
 * sends _Rage when the percentage is below, _NotRage otherwise, and then returns the base result.
 */
using UnityEngine;
using BehaviourMachine;

namespace BehaviourMachine {
/// <summary>
/// Target HP % verify actions.
/// </summary>
[NodeInfo(
	category = "Extends/Check/",
	icon = "Blackboard"
	)]
public class HPCheck : CharacterAction
{

	[VariableInfo(
		requiredField = false,
		nullLabel = "Don't Send",
		tooltip = "Event to send to the root parent when the condition is met")]
	public FsmEvent _Rage  = GlobalBlackboard.Instance.GetFsmEvent( -438573369 );
	public float HP_average;
	public FsmEvent _NotRage  = GlobalBlackboard.Instance.GetFsmEvent( -497158117 );
	
	/// <summary>
	/// The action update event.
	/// </summary>
	public override Status Update ()
	{
		// A non-master client with network sync enabled only waits, so the decision is made on the
		// master.
		if(!PhotonNetwork.isMasterClient && enemy.networkCharacter.enabled) return Status.Running;
		Status ret = base.Update ();
		
		if (enemy._BattleParam.hp / enemy._BattleParam.hp_max * 100 < HP_average) {
						tree.SendEvent (_Rage.id); 
				} else {
						tree.SendEvent (_NotRage.id); 		
				}
		return ret;
	
	}
}

}
