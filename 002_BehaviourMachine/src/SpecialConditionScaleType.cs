/// <summary>
/// Whether a special-condition skill takes the smallest or the largest values first
/// (m_skill_effect special_condition_scale).
/// </summary>
public enum SpecialConditionScaleType
{
	small = 1,
	large = 2,
}
