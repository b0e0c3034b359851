/// <summary>
/// Skill effect that adds nothing to BaseSkillFx.
/// </summary>
public class PassiveCommonSkillFx : BaseSkillFx
{
}
