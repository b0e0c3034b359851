/// <summary>
/// One element attack or defence value; m_skill_effect fixed_type holds these numbers (0 is none).
/// </summary>
public enum SkillElementParamType
{
	FireAtk = 1,
	FireDef = 2,
	IceAtk = 3,
	IceDef = 4,
	ThunderAtk = 5,
	ThunderDef = 6,
	LightAtk = 7,
	LightDef = 8,
	DarkAtk = 9,
	DarkDef = 10,
}
