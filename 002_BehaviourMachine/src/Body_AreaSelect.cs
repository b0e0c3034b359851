/// <summary>
/// Registers the instance it wakes into as the static gBody_AreaSelect, overwriting any earlier
/// one.
/// </summary>
public class Body_AreaSelect : UIBody
{
	public static Body_AreaSelect gBody_AreaSelect;

	protected override void AwakeRun()
	{
		base.AwakeRun();
		gBody_AreaSelect = this;
	}
}
