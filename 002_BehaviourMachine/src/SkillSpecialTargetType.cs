/// <summary>
/// Side a special-condition skill picks its targets from (m_skill_effect special_target_type).
/// </summary>
public enum SkillSpecialTargetType
{
	player = 1,
	enemy = 2,
	player_enemy = 3,
}
