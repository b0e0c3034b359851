/// <summary>
/// Waits until the local player passes the target on the x axis: with playerMoveToRight set, once
/// the player's x exceeds the target's, and otherwise once it is below.
/// </summary>
public class TutorialCommand_IfReach : CommandCompornent
{
	public bool playerMoveToRight = true;
	public UnityEngine.GameObject target;

	public override bool OnInit()
	{
		return false;
	}

	public override bool OnRun()
	{
		if(playerMoveToRight)
		{
			return CheckMoveToLeft();
		}
		else
		{
			return CheckMoveToRight();
		}
	}

	private bool CheckMoveToLeft()
	{
		if(PlayerCharacter.LocalPlayer.transform.position.x > target.transform.position.x)
		{
			return true;
		}
		return false;
	}

	private bool CheckMoveToRight()
	{
		if(PlayerCharacter.LocalPlayer.transform.position.x < target.transform.position.x)
		{
			return true;
		}
		return false;
	}

	public override void OnFinish()
	{
		base.OnFinish();
	}
}
