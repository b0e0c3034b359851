/*
 * Changes the background music once and finishes straight away. Nothing happens if the requested
 * id is already playing. With fade set, even id 0 goes to PlayBGMAfterFadeOut; without fade, id 0
 * stops the music.
 */
using UnityEngine;

public class Command_PlayBGM : CommandCompornent
{
	public int id;
	public bool fade = false;

	public override bool OnInit ()
	{
		if(!SingletonMonoBehaviour<SoundManager>.instance.isPlayingBGMID(id))
		{
			if(fade)
				SingletonMonoBehaviour<SoundManager>.instance.PlayBGMAfterFadeOut(id);
			else if(id == 0)
				SingletonMonoBehaviour<SoundManager>.instance.StopBGM();
			else
				SingletonMonoBehaviour<SoundManager>.instance.PlayBGM(id);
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
