/*
 * Plays a voice clip by category and id and finishes at once, without waiting for playback.
 */
using UnityEngine;

public class Command_PlayVoice : CommandCompornent
{
	public int category;
	public int id;
	
	public override bool OnInit ()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlayVoice(category, id);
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
