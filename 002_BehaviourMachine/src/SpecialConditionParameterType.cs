/// <summary>
/// Status a special-condition skill ranks its targets by (m_skill_effect special_condition_param).
/// </summary>
public enum SpecialConditionParameterType
{
	hp = 1,
	atk = 2,
	def = 3,
	spl_atk = 4,
	spl_def = 5,
	spl_atk_def = 6,
}
