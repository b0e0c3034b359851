/// <summary>
/// Waits one check at a time until the tutorial scene manager holds an action under actionKey, then
/// runs it once and finishes.
/// </summary>
public class TutorialCommand_ExecuteActionDictionary : TutorialCommandCompornent
{
	public string actionKey;

	public override bool OnInit()
	{
		return false;
	}


	public override bool OnRun()
	{
		if (SingletonMonoBehaviour<TutorialSceneManager>.instance.ExistActionDictionary(actionKey))
		{
			SingletonMonoBehaviour<TutorialSceneManager>.instance.ExecuteActionDictionary(actionKey);
			return true;
		}
		return false;
	}
}
