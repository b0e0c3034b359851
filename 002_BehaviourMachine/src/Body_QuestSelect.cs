/// <summary>
/// Registers the instance it wakes into as the static gBody_QuestSelect, overwriting any earlier
/// one.
/// </summary>
public class Body_QuestSelect : UIBody
{
	public static Body_QuestSelect gBody_QuestSelect;

	protected override void AwakeRun()
	{
		base.AwakeRun();
		gBody_QuestSelect = this;
	}
}
