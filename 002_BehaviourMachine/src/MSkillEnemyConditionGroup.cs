
/// <summary>
/// Looks up one enemy skill condition by this record's condition_group_id as text.
/// </summary>
public class MSkillEnemyConditionGroup : BaseMSkillEnemyConditionGroup
{
	public MSkillEnemyCondition GetSkillCondition()
	{
		return DatabaseHelper.GetMSkillEnemyConditionById(condition_group_id.ToString());
	}
}
