/// <summary>
/// Places count enemies of one id on a circle around an optional anchor object. Appearance muting
/// applies only while they spawn, and nothing spawns without a tutorial stage.
/// </summary>
public class TutorialCommand_EnableEnemy : TutorialCommandCompornent
{
	public int enemyId;
	public int count = 1;
	public float formationSize;
	public int hp = -1;
	public UnityEngine.GameObject positionObject;
	public bool isAiDisable;
	public bool mute;

	public override bool OnInit()
	{
		// This is skipped when no TutorialBattleStage is live.
		if(TutorialBattleStage.instance != null) TutorialBattleStage.instance.mute_appearance = mute;
		// チュートリアルの場合
		if(TutorialBattleStage.instance != null && count > 0)
		{
			// This is integer division: count 4 gives 90 degree steps, while count 7 gives 51
			// degrees rather than 51.4.
			float dir = 360 / count * UnityEngine.Mathf.Deg2Rad;
			float angle = 90 * UnityEngine.Mathf.Deg2Rad;

			for (int i = 0; i < count; i++)
			{
					UnityEngine.Vector3 pos = UnityEngine.Vector3.zero;

					if(positionObject != null)
					{
						pos = positionObject.transform.position;
					}

					// Starting at 90 degrees, the first enemy sits formationSize straight above
					// the anchor, or above the origin when no anchor is set; a size of 0 stacks
					// all of them on one point.
					pos += new UnityEngine.Vector3(UnityEngine.Mathf.Cos(angle + dir * i), UnityEngine.Mathf.Sin(angle + dir * i)) * formationSize;
					TutorialBattleStage.instance.EnableEnemy( enemyId, pos, isAiDisable, hp );
			}
		}
		if(TutorialBattleStage.instance != null) TutorialBattleStage.instance.mute_appearance = false;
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
