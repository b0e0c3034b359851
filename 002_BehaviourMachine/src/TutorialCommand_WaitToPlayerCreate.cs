using UnityEngine;

/// <summary>
/// Holds the sequence until a local player exists and reports IsReady.
/// </summary>
public class TutorialCommand_WaitToPlayerCreate :TutorialCommandCompornent
{
	public override bool OnInit()
	{
		// Returns false so that readiness is checked in OnRun.
		return false;
	}

	public override bool OnRun()
	{
		return (PlayerCharacter.LocalPlayer != null) && PlayerCharacter.LocalPlayer.IsReady;
	}
	
	public override void OnFinish(){
		base.OnFinish();
	}
}
