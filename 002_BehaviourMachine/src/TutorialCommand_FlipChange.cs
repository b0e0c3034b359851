/// <summary>
/// Sets the local player's flip to _flip through a coroutine that waits one frame at a time until a
/// local player exists.
/// </summary>
public class TutorialCommand_FlipChange : TutorialCommandCompornent
{
	public bool _flip = false;
	private bool _finish = false;

	public override bool OnInit()
	{
		_finish = true;
		StartCoroutine(SetPlayerPos());

		return false;
	}

	private System.Collections.IEnumerator SetPlayerPos()
	{
		while(PlayerCharacter.LocalPlayer == null)
		{
			yield return null;
		}

		PlayerCharacter.LocalPlayer.SetFlip(_flip);
		_finish = true;
	}

	public override bool OnRun()
	{
		return _finish;
	}

	public override void OnFinish()
	{
		base.OnFinish();
	}
}
