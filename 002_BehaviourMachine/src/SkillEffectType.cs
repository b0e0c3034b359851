/// <summary>
/// How long a skill's effect lasts (m_skill effect_type); every keeps the effect on while its
/// condition holds.
/// </summary>
public enum SkillEffectType
{
	every = 1,
}
