/// <summary>
/// Arm aura skill effect that adds nothing to its base class.
/// </summary>
public class TsuigekiSkillFx : ArmAuraCommonSkillFx
{
}
