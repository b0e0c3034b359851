/// <summary>
/// Kind of an enemy skill condition (m_skill_enemy_condition condition_type_id).
/// </summary>
public enum SkillEnemyConditionDetailType
{
	HpRangeInner = 1,
	FmsState = 2,
	TimeElapsedNotStateAbnormal = 3,
}
