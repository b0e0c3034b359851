using UnityEngine;

/// <summary>
/// Holds the command sequence for time seconds.
/// </summary>
public class TutorialCommand_Wait : TutorialCommandCompornent
{
	public	float	time  = 0.5f;
	private float   timecount = 0f;

	public override bool OnInit()
	{
		timecount = 0f;
		// Returning false makes the command wait in OnRun.
		return false;
	}

	public override bool OnRun()
	{
		// Strict comparison: time 0.5 with 0.2-second frames finishes on the third frame, at 0.6.
		timecount += Time.deltaTime;
		if ( timecount > time ){
			return true;
		}

		return false;
	}

	public override void OnFinish(){
		base.OnFinish();
	}
}
