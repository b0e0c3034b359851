/// <summary>
/// Attack element; m_skill attribute_type holds these numbers (0 is physical).
/// </summary>
public enum SkillElementType
{
	None = 0,    // 無属性
	Fire = 1,    // 火
	Ice = 2,     // 氷
	Thunder = 3, // 雷
	Light = 4,   // 光
	Dark = 5,    // 闇
}
