/// <summary>
/// Starts the tutorial stage's camera emphasis on an enemy, then finishes at once or, when wait is
/// set, after waitTime seconds of frame time.
/// </summary>
public class TutorialCommand_EnemyDownProduction : TutorialCommandCompornent
{

	public bool wait = false;
	public float waitTime = 3f;
	private float waitCount;

	public override bool OnInit()
	{
		TutorialBattleStage.instance.StressCameraProductionToEnemy();

		waitCount = 0;
		return !wait;
	}

	public override bool OnRun()
	{
		waitCount += UnityEngine.Time.deltaTime;
		if( waitCount > waitTime )
		{
			return true;
		}
		return false;
	}
}
