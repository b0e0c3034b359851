/// <summary>
/// Whose state a skill state condition looks at; m_skill main/sub_state_condition_target packs these
/// numbers two digits each.
/// </summary>
public enum SkillCharaStateConditionTarget
{
	own = 1,
	enemy = 2,
}
