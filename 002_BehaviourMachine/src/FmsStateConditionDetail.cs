/*
 * Skill condition that holds once the enemy's enabled state has differed from the configured
 * "State" for longer than _elapsedTime seconds.
 */
using UnityEngine;

public class FmsStateConditionDetail : BaseSkillEnemyConditionDetail 
{
	private string _state;
	private float _elapsedTime;
	private float _startTime;
	
	public FmsStateConditionDetail(EnemySkill skill, MSkillEnemyCondition data )
		: base(skill,data)
	{
		_state = _Data.paramDic["State"];
		_startTime = Time.time;
	}

	public override bool Check ()
	{
		// Each frame spent in that state restarts the timer.
		if(_state != _Enemy._fsm.GetEnabledStateName())
		{
			if(Time.time - _startTime > _elapsedTime)
			{
				return true;
			}
		} else
		{
			ConditionReset();
		}
		
		return false;
	}

	public override void ConditionReset ()
	{
		_startTime = Time.time;
	}
}
