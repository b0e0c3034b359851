/*
 * Sets which way a scenario character faces and ends at once. With a CharacterComponent, SetFlip
 * receives the inverse of flip. Otherwise the x scale becomes 1 when flip is true and -1 when it
 * is false.
 */
using UnityEngine;

public class Command_SetFlip : CommandCompornent
{
	public ScenarioCharacter target;
	[Tooltip("true : 左\u3000false : 右")]
	public bool flip;

	public override bool OnInit ()
	{
		if (target.character != null)
		{
		    target.character.SetFlip(!flip);
		}
		else
		{
			target.transform.SetLocalScaleX(flip ? 1 : -1);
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
