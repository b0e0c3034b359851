/*
 * Monster hooks that copy the target's Z distance into the boost nodes of two attack trees, and on
 * the master client pick a random jump branch.
 */
using UnityEngine;
using System.Linq;
using BehaviourMachine;

public class SahaginEvents : MonsterEvents {
	[HideScript]
	public BehaviourTree treeAtk1_2;
	public BehaviourTree treeAtk1_3;
	public BehaviourTree treeRandomJump;

	private float boostZValue;

	public void ChangeBoostZValue()
	{
		if(_EnemyCharacter._target) {
			ActionNode node = treeAtk1_2.GetNodes().Where(n => n.GetType() == typeof(BoostAction2)).First();
			boostZValue = this._EnemyCharacter._target.transform.position.z - this._EnemyCharacter.transform.position.z;
			(node as BoostAction2).Zmove = boostZValue;
		}
		else {
		}
	}

	public void SetAtkAfterZValue(){
		// Reuses the distance stored by ChangeBoostZValue; it is 0 until that method has run with
		// a target.
		var node = treeAtk1_3.GetNodes().Where(n => n.GetType() == typeof(BoostAction2)).First();
		(node as BoostAction2).Zmove = boostZValue;
	}

	public void RandomJump(){
		if(PhotonNetwork.isMasterClient){
			// Integer Range excludes 7, so the event is NextState1 through NextState6.
			int ra = UnityEngine.Random.Range(1,7);
			treeRandomJump.SendEvent("NextState"+ra.ToString());
		}
	}
}
