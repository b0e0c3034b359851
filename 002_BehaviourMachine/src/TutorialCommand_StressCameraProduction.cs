using UnityEngine;

/// <summary>
/// Starts the stage's camera production for target at init. With wait false it completes at once;
/// otherwise OnRun holds it for waitTime seconds.
/// </summary>
public class TutorialCommand_StressCameraProduction : TutorialCommandCompornent
{
	public bool wait = false;
	public GameObject target = null;
	private float waitCount = 0f;
	public float waitTime = 3f;

	public override bool OnInit()
	{
		TutorialBattleStage.instance.StressCameraProduction(target);
		waitCount = 0f;
		// Returns true only when wait is false.
		return wait == false ? true : false;
	}

	public override bool OnRun()
	{
		// Time.deltaTime is scaled by Time.timeScale, so a time scale of 0.5 makes the 3-second
		// default take 6 real seconds.
		waitCount += Time.deltaTime;
		return waitCount > waitTime;
	}
}
