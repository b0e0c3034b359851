/*
 * On a received hit while not guarding and in an idle, run, walk or sneak state, this rolls 0 to
 * 99 and sends TO_ATTACK2 below onHitGuardPercent. It then clears the counter flag.
 */
using UnityEngine;
using BehaviourMachine;

public class LizardmanEvents : MonsterEvents {
	public int onHitGuardPercent = 60;

	public override void OnHitReceived()
	{
		if(_EnemyCharacter._isGuard) return;

		var curState = _EnemyCharacter._fsm.enabledState.stateName;
		if(curState.ToUpper().Contains("IDLE") ||
		   curState.ToUpper().Contains("RUN")  ||
		   curState.ToUpper().Contains("WALK") ||
		   curState.ToUpper().Contains("SNEAK"))
		{
			var random = UnityEngine.Random.Range(0, 100);
			if(random < onHitGuardPercent) {
				_EnemyCharacter.CallOnSendEventToMaster(FsmEventId.TO_ATTACK2);
			}
		}

		_EnemyCharacter._counterFlag = false;
	}
}
