/*
 * Holds the command for `time` seconds, adding up Time.deltaTime each frame in OnRun; a time of 0
 * finishes in OnInit.
 */
using UnityEngine;

public class Command_Wait : CommandCompornent
{
	public float time = 0.5f; // 待ちたい時間

	private float timecount;

	public override bool OnInit ()
	{
		timecount = 0.0f;

		if(time == 0) return true;
		return false;
	}

	public override bool OnRun ()
	{
		timecount += Time.deltaTime;

		// The comparison is strict, so at 60 fps a 0.5 second wait ends on about the 31st frame; a
		// negative time ends on the first OnRun call.
		if(timecount > time) return true;
		return false;
	}

	public override void OnFinish ()
	{
		base.OnFinish ();
	}
}
