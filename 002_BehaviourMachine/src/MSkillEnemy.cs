/*
 * Enemy skill record that fetches its effect by effect_id and its condition group list by
 * condition_group_id, both passed as text, on every call.
 */
using System.Collections.Generic;


public class MSkillEnemy : BaseMSkillEnemy
{
	public MSkillEnemyEffect GetSkillEffect()
	{
		return DatabaseHelper.GetMSkillEnemyEffectById(effect_id.ToString());
	}
	
	public IList<MSkillEnemyConditionGroup> GetSkillConditionGroup()
	{
		return DatabaseHelper.GetMSkillEnemyConditionGroupById(condition_group_id.ToString());
	}
}
