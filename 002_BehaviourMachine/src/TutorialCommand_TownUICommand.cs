using UnityEngine;


/// <summary>
/// Runs one town UI action, picked by command, at init and completes at once.
/// </summary>
public class TutorialCommand_TownUICommand : TutorialCommandCompornent
{
	/// <summary>
	/// Hides the back button, shows it, or closes the town UI.
	/// </summary>
	public enum COMMAND
	{
		HIDE_BACKBUTTON,
		SHOW_BACKBUTTON,
		CLOSE_INTERNAL
	}

	public TutorialCommand_TownUICommand.COMMAND command;

	public override bool OnInit()
	{
		switch(command)
		{
		case TutorialCommand_TownUICommand.COMMAND.HIDE_BACKBUTTON:
			SingletonMonoBehaviour<TownUIManager>.instance.HideBackButton();
			break;
		case TutorialCommand_TownUICommand.COMMAND.SHOW_BACKBUTTON:
			SingletonMonoBehaviour<TownUIManager>.instance.ShowBackButton();
			break;
		case TutorialCommand_TownUICommand.COMMAND.CLOSE_INTERNAL:
			// Close receives false here; what that argument controls is decided inside
			// TownUIManager.
			SingletonMonoBehaviour<TownUIManager>.instance.Close(false);
			break;
		}
		return true;	
	}

	public override bool OnRun()
	{
		return true;
	}


	public override void OnFinish(){
		base.OnFinish();
	}

}
