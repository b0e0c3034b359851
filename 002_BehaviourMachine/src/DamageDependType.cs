/// <summary>
/// What a skill's damage calculation depends on (m_skill_effect damage_depend_type).
/// </summary>
public enum DamageDependType
{
	magnification_by_number_of_targets = 1, // 対象数による倍率
}
