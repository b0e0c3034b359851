/*
 * Skill condition that holds while the enemy's current HP lies within a band of its maximum HP.
 * The band is given as FromPercent, the upper bound, and ToPercent, the lower bound.
 */
using UnityEngine;

public class HPRangeInnerConditionDetail : BaseSkillEnemyConditionDetail 
{
	protected int _FromPercent;
	protected int _ToPercent;
	
	protected float _FromRate;
	protected float _ToRate;

	public HPRangeInnerConditionDetail( EnemySkill skill, MSkillEnemyCondition data ) 
		: base(skill, data)
	{
		if(data.paramDic["FromPercent"] != null)
		{
			_FromPercent = data.paramDic["FromPercent"].ToInt();
		} else
		{
			throw new UnityException("HPRangeInnerConditionDetail requires param: FromPercent");
		}

		if(data.paramDic["ToPercent"] != null)
		{
			_ToPercent = data.paramDic["ToPercent"].ToInt();
		} else
		{
			throw new UnityException("HPRangeInnerConditionDetail requires param: ToPercent");
		}
		
		// After this swap, From is always the larger value. For example, 20 and 50 become From 50
		// and To 20.
		if(_FromPercent < _ToPercent)
		{
			Debug.LogError("HPRangeInnerConditionDetail : FromよりToの値が大きいです / FromPercent = " + _FromPercent + " : ToPercent = " + _ToPercent);
			//自動修正
			int tmp = _FromPercent;
			_FromPercent = _ToPercent;
			_ToPercent = tmp;
		}
		
		_FromRate = (_FromPercent / 100f);
		_ToRate = (_ToPercent / 100f);
		
	}

	public bool RangeContainsPresentHp()
	{
		float pre_hp = _Skill._Manager._parent._BattleParam.hp;
		float max_hp = _Skill._Manager._parent._BattleParam.hp_max;
		
		float from_hp = max_hp * _FromRate;
		float to_hp = max_hp * _ToRate;
		
		// Both bounds are inclusive. For example, with max 1000, From 50 and To 20, HP from 200 to
		// 500 passes, so 300 passes and 100 does not.
		if(from_hp >= pre_hp && pre_hp >= to_hp)
		{
			return true;
		} else
		{
			return false;
		}
	}
	
	public override bool Check ()
	{
		return RangeContainsPresentHp();
	}
	
}
