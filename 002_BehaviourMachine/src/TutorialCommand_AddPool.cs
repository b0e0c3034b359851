/*
 * Tutorial command that, on init, has the running TutorialBattleStage pool count copies of
 * enemyId, doing nothing when no stage exists, and completes immediately.
 */
using UnityEngine;

public class TutorialCommand_AddPool : TutorialCommandCompornent
{
    public int enemyId = 0;
    public int count = 1;

    public override bool OnInit()
    {
        if (TutorialBattleStage.instance != null)
        {
            TutorialBattleStage.instance.AddPool(enemyId, count);
        }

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
