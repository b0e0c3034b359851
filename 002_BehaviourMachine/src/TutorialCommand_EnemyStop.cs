/// <summary>
/// Sets the enemy manager's stop flag to value and finishes immediately.
/// </summary>
public class TutorialCommand_EnemyStop : TutorialCommandCompornent
{
	public bool value;

	public override bool OnInit()
	{
		SingletonMonoBehaviour<EnemyManager>.instance.SetStopEnemy(value);
		return true;
	}
}
