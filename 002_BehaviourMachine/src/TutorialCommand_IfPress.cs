/// <summary>
/// Waits for a UI button click, taking the button either from the inspector or, by instanceKey,
/// from the tutorial scene manager. A click handler sets pressed, which OnRun reports; when no
/// button is found, OnInit finishes at once.
/// </summary>
public class TutorialCommand_IfPress : TutorialCommandCompornent
{
	public UIButton target;
	private bool pressed;

	public bool useInstanceDictionary;
	public string instanceKey;

	public UIBtn uiBtn;

	public override bool OnInit()
	{
		if (useInstanceDictionary)
		{
			target = SingletonMonoBehaviour<TutorialSceneManager>.instance.GetInstanceDictionary<UIButton>(instanceKey);
			if (target != null)
			{
				// A dictionary button with a UIBtn gets the handler on that UIBtn's _OnClick
				// event; other buttons get it through EventDelegate on onClick.
				UIBtn btn = target.GetComponent<UIBtn>();
				if (btn != null)
				{
					btn._OnClick += this.OnPress;
				}
				else
				{
					EventDelegate.Add(target.onClick, new EventDelegate.Callback(OnPress));
				}
				pressed = false;
				return false;
			}
			return true;
		}
		else
		{
			if (target != null)
			{
				target.SetOnClick(OnPress);
				pressed = false;
				return false;
			}
			return true;
		}
	}

	public override bool OnRun()
	{
		if(target != null)
		{
			return pressed;
		}
		return false;
	}

	public override void OnFinish()
	{
		if (useInstanceDictionary)
		{
			if (target != null)
			{
				if (uiBtn != null)
				{
					uiBtn._OnClick -= this.OnPress;
				}
				else
				{
					EventDelegate.Remove(target.onClick, new EventDelegate.Callback(OnPress));
				}
			}
		}
		base.OnFinish();
	}

	public void OnPress()
	{
		pressed = true;
	}
}
