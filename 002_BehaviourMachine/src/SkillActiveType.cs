/// <summary>
/// Active or passive skill (m_skill active_flag).
/// </summary>
public enum SkillActiveType
{
	active = 1,
	passive = 2,
}
