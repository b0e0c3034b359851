/// <summary>
/// Uses the orbiting-anchor behaviour of IconSkillFx unchanged, adding no members.
/// </summary>
public class SuperArmorSkillFx : IconSkillFx
{

}
