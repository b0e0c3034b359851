/*
 * Skill condition that holds once the enemy has gone without a given bad status for more than
 * TimeElapsed seconds. It restarts while the status is present and when the skill resets its
 * conditions.
 */
using UnityEngine;
using System;

public class TimeElapsedNotStateAbnormalConditionDetail : BaseSkillEnemyConditionDetail 
{
	private BadStatusType _badStatusType;
	
	private float _elapsedTime;
	private float _startTime;
	
	public TimeElapsedNotStateAbnormalConditionDetail(EnemySkill skill, MSkillEnemyCondition data )
		: base(skill, data)
	{
		_elapsedTime = float.Parse(_Data.paramDic["TimeElapsed"], System.Globalization.CultureInfo.InvariantCulture);
		
		// The enum name is matched ignoring case.
		_badStatusType = (BadStatusType)Enum.Parse(typeof(BadStatusType), _Data.paramDic["BadStatusType"], true);
		_startTime = Time.time;
	}
	public BadStatusType badStatusType {
		get {
			return this._badStatusType;
		}
	}
	
	public float elapsedTime {
	
		get {
			return this._elapsedTime;
		}
	}
	
	public float spendTime {
		get { return Time.time - _startTime; }
	}
	
	public override bool Check ()
	{
		// For example, with TimeElapsed 5 and the status cleared at 10 seconds, Check becomes true
		// after 15 seconds.
		if(!_Enemy.HasBadStatus(_badStatusType))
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
