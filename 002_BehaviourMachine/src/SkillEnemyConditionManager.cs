/*
 * Builds a skill's condition objects from its condition groups and combines their results. The
 * constructor takes each group's condition row and passes it to the factory to create a detail
 * object. Satisfied combines all details with OR or AND, depending on the skill's calc type.
 * SkillConditionReset restarts every detail after the skill fires.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

//条件判定に関するのスクリプトへアクセスするマネージャー

public class SkillEnemyConditionManager
{
	public EnemySkill _Skill;
	
	private IList<MSkillEnemyConditionGroup> _GroupData;
	private IList<MSkillEnemyCondition> _ConditionsData;
	private IList<BaseSkillEnemyConditionDetail> _Conditions;

	private EnemySkillConditionsCalcType _CalcType;

	public SkillEnemyConditionManager( EnemySkill skill )
	{
		_Skill = skill;
		string message = string.Empty;
		if(_Skill == null)
		{
			throw new UnityException("no skill container.");
		}
		// The calc type selects OR or AND in Satisfied.
		_CalcType = (EnemySkillConditionsCalcType)_Skill._Data.condition_group_calc_type;
		_GroupData = _Skill._Data.GetSkillConditionGroup();
		if( _GroupData == null && _GroupData.Count == 0)
		{
			message = "no skill condition group.";
			if(_GroupData == null)
			{
				message += " / _GroupData = null";
			} else if(_GroupData.Count == 0)
			{
				message += " / _GroupData.Count = 0";
			}
			throw new UnityException(message);
		}
		
		// Each group contributes exactly one condition row.
		_ConditionsData = _GroupData.Select(cond=>cond.GetSkillCondition()).ToList();
		if( _ConditionsData == null && _ConditionsData.Count == 0)
		{
			message = "no skill condition data.";
			if(_ConditionsData == null)
			{
				message += " / _ConditionsData = null";
			} else if(_ConditionsData.Count == 0)
			{
				message += " / _ConditionsData.Count = 0";
			}
			throw new UnityException(message);
		}
		
		_Conditions = _ConditionsData
			.Select(detail=>BaseSkillEnemyConditionDetail.factory(_Skill, detail))
			.ToList<BaseSkillEnemyConditionDetail>();

		if( _Conditions == null && _Conditions.Count == 0)
		{
			message = "no skill condition ditail.";
			if(_Conditions == null)
			{
				message += " / _Conditions = null";
			} else if(_Conditions.Count == 0)
			{
				message += " / _Conditions.Count = 0";
			}
			throw new UnityException(message);

		}
	}

	public IList<BaseSkillEnemyConditionDetail> conditions
	{
		get {
			return this._Conditions;
		}
	}

	/// <summary>
	/// Linear search, returns null when no row has the id.
	/// </summary>
	public MSkillEnemyCondition GetSkillEnemyCondition(int id)
	{
		foreach(var data in this._ConditionsData)
		{
			if(id == data.id)
			{
				return data;
			}
		}
		
		return null;
	}

	public bool Satisfied()
	{
		if(_CalcType == EnemySkillConditionsCalcType.or)
		{
			// Select runs before Any, and Any stops at the first true, so later Check calls may be
			// skipped. An empty list gives false.
			return _Conditions
				.Select(cond => cond.Check())
				.Any(cond => cond);
		}else
		{
			// An empty list gives true under AND.
			return _Conditions
				.Select(cond => cond.Check())
				.All(cond => cond);	
		}
	}
	
	public void SkillConditionReset()
	{
		if(this._Conditions.Count == 0)
		{
			return;
		}
		
		for(int i = 0; i < _Conditions.Count; i++)
		{
			_Conditions[i].ConditionReset();
		}
	}
}
