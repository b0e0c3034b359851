/*
 * Behaviour-machine callbacks store the z distance from this character to its current target. They
 * write that distance into the Zmove of the first BoostAction2 node in treeRun, and later into the
 * first such node in treeAtk1_2.
 */
using UnityEngine;
using BehaviourMachine;
using System.Linq;

public class InosisiEvents : MonsterEvents {

	public BehaviourTree treeRun;
	public BehaviourTree treeAtk1_2;
	[HideScript]
	public float boostZValue;

	//	WalkEnableのタイミングでBoostActionのZ方向の移動量を変更
	#region BehaviourMachineで使用
	public void ChangeBoostZValue() {
        var _target = _EnemyCharacter._target;
        if (_target)
        {
            var action = treeRun.GetNodes().Where(n => n.GetType() == typeof(BoostAction2)).First();
            // For example, a target at z 10 and a self position at z 4 give 6.
            boostZValue = _target.transform.position.z - _EnemyCharacter.transform.position.z ;
            (action as BoostAction2).Zmove = boostZValue;
        }
    }

	public void SetRunAfterZValue() {
		var action = treeAtk1_2.GetNodes().Where(n => n.GetType() == typeof(BoostAction2)).First();
		
		(action as BoostAction2).Zmove = boostZValue;
	}
	#endregion
	
}
