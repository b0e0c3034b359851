/// <summary>
/// Who a skill effect applies to (m_skill_effect target_type).
/// </summary>
public enum SkillEffectTargetType
{
	own = 1,
	friend_one = 2,
	friend_all = 3,
	enemy_one = 4,
	enemy_all = 5,
	special_condition = 6,
}
