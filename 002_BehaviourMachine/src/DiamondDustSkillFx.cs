/// <summary>
/// Sets a 1.2-second button delay after the base Awake has run.
/// </summary>
public class DiamondDustSkillFx : BaseSkillFx
{
	protected override void Awake()
	{
		base.Awake();
		_delayTimeForOnButton = 1.2f;
	}
}
