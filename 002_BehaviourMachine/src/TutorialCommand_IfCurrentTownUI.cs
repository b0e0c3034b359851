/// <summary>
/// Waits on the town UI's current body. While this component is enabled, it finishes once the body
/// named UIName is active; while disabled, it finishes once that body is absent or inactive.
/// </summary>
public class TutorialCommand_IfCurrentTownUI : TutorialCommandCompornent
{
	public string UIName;

	public override bool OnInit()
	{
		return false;
	}

	public override bool OnRun()
	{
		if(SingletonMonoBehaviour<TownUIManager>.instance._UIBodyCur != null &&
		   SingletonMonoBehaviour<TownUIManager>.instance._UIBodyCur.name.Equals(UIName))
		{
			return SingletonMonoBehaviour<TownUIManager>.instance._UIBodyCur.gameObject.activeInHierarchy == enabled;
		}
		else
		{
			return enabled == false;
		}
	}

	public override void OnFinish()
	{
		base.OnFinish();
	}
}
