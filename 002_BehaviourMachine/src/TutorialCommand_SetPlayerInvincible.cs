/*
 * At init, writes value into the local player's invincibleTime.
 */
using UnityEngine;

public class TutorialCommand_SetPlayerInvincible : TutorialCommandCompornent
{
	public float value;

	public override bool OnInit()
	{
		PlayerCharacter.LocalPlayer.invincibleTime = value;
		return true;	
	}
}
