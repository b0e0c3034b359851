/*
 * At init, sets Unity's global Time.timeScale, which also changes how fast every scaled-time wait
 * in later commands counts.
 */
using UnityEngine;

public class TutorialCommand_TimeScale : TutorialCommandCompornent
{
	public float timeScale = 1f;

	public override bool OnInit()
	{
		Time.timeScale = timeScale;
		return true;	
	}

	public override bool OnRun()
	{
		return true;
	}


	public override void OnFinish(){
		base.OnFinish();
	}
}
