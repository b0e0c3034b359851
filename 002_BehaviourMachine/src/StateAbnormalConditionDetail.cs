/*
 * Skill condition whose Check always returns false, so it never holds on its own.
 */
using UnityEngine;

public class StateAbnormalConditionDetail : BaseSkillEnemyConditionDetail 
{
	public StateAbnormalConditionDetail( EnemySkill skill, MSkillEnemyCondition data ) 
        : base(skill, data)
    {
	}

    public override bool Check()
    {
        return false;
    }
}
