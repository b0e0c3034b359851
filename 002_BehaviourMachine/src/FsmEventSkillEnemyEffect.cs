/*
 * Skill effect that sends the FSM event named by the "FsmEventId" parameter to the enemy's state
 * machine.
 */
using UnityEngine;
using BehaviourMachine;


public class FsmEventSkillEnemyEffect : BaseSkillEnemyEffect 
{
	FsmEventId _fsmEventId;
	
	public FsmEventSkillEnemyEffect(EnemySkill skill)
		: base(skill)
	{
		_fsmEventId 
			= Util.GetFsmEventIdFromStr(_data.paramDic["FsmEventId"]);		
	}
	
	public override void Apply()
	{
		_enemy._fsm.SendEvent((int)_fsmEventId);
	}
}
