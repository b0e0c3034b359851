/*
 * Plays a jingle by id through SoundManager and ends at once. Volume is passed unchanged,
 * including its default of -1.
 */
using UnityEngine;

public class Command_PlayJingle : CommandCompornent
{
	public int id;
	public float volume = -1;

	public override bool OnInit ()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlayJingle(id, null, volume);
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
