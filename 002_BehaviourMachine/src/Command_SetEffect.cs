/*
 * Asks the target ScenarioCharacter to play a named effect at a position, with an animation, a
 * flip and an auto-disable time. The command ends immediately, and a null target is skipped.
 */
using UnityEngine;

public class Command_SetEffect : CommandCompornent
{
	public ScenarioCharacter target;
	public string effectName;
	public string animationName;
	public bool flip;
	public Vector3 position;
	public float autoDisableTime = 1f;

	public override bool OnInit ()
	{
		if (target != null)
		{
			target.PlayEffect(effectName, position, animationName, autoDisableTime, flip);
		}
		return true;
	}

	public override bool OnRun ()
	{
		return true;
	}
	
	public override void OnFinish ()
	{
		base.OnFinish ();
	}
}
