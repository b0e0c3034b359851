/// <summary>
/// Writes the given flag into _ActionFactor.downPermit.
/// </summary>
public class VoltSlashSkillFx : BaseSkillFx
{
	public void SetDownPermit(bool flag)
	{
		_ActionFactor.downPermit = flag;
	}
}
