/// <summary>
/// Multiplies the tutorial enemies' HP by value through the tutorial stage, does nothing without
/// one, and finishes immediately.
/// </summary>
public class TutorialCommand_EnemyHpMultiply : TutorialCommandCompornent
{

	public float value;

	public override bool OnInit()
	{
		if (TutorialBattleStage.instance == null)
		{
			return true;
		}

		TutorialBattleStage.instance.EnemyHpMultiply(value);
		return true;
	}
	public override bool OnRun()
	{
		return true;
	}

	public override void OnFinish()
	{
		base.OnFinish();
	}
}
