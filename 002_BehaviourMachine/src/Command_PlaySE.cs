/*
 * Plays a sound effect by category and id and finishes at once, without waiting for the sound.
 */
using UnityEngine;

public class Command_PlaySE : CommandCompornent
{
	public int category;
	public int id;

	public override bool OnInit ()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(category, id);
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
