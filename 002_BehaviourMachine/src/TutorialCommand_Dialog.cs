/// <summary>
/// Shows a one-button dialog with the set title and message, then waits until it is dismissed. Both
/// callbacks play the same sound, close the dialog and set isFinish, which OnRun reports.
/// </summary>
public class TutorialCommand_Dialog : TutorialCommandCompornent
{
	public int titleId;
	public string D_title;
	public int messageId;
	public string D_message;
	public bool isFinish;

	public override bool OnInit()
	{
		// Cleared first so that a reused command waits again.
		isFinish = false;

		string cleanedMessage = D_message;
		cleanedMessage = cleanedMessage.Replace("\n\n", "\n");

        DialogManager.OpenDialogOneButton(D_title, D_message, "OK",
			() =>
			{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
				DialogManager.Close();
				isFinish = true;
			},
			()=>{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
				DialogManager.Close();
				isFinish = true;
			});
		return false;
	}
	public override bool OnRun()
	{
		return isFinish;
	}

	public override void OnFinish()
	{
		base.OnFinish();
	}
}
