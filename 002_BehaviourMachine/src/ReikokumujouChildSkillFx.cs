/// <summary>
/// Arm aura child effect whose overrides only call the base class.
/// </summary>
public class ReikokumujouChildSkillFx : ArmAuraCommonChildSkillFx
{
	protected override void OnEnable()
	{
		base.OnEnable();
	}

	protected override void OnDisable()
	{
		base.OnDisable();
	}
}
