/// <summary>
/// Starts a half-second black fade, passing true to FadeBlack when endColor is mostly opaque (alpha
/// above 0.5) and false otherwise.
/// </summary>
public class TutorialCommand_Fade : TutorialCommandCompornent
{
	public bool isFadeIn;
	public UnityEngine.Color startColor = UnityEngine.Color.clear;
	public UnityEngine.Color endColor;
	public float fadeTime = 0.5f;

	private float fadeTimeC;
	private bool isFinish;

	public override bool OnInit()
	{
		isFinish = false;

		// An alpha of 0.8 takes the first branch, while exactly 0.5 takes the second.
		if(endColor.a > 0.5f)
		{
			FadeManager.FadeBlack(true, 0.5f, null, false, false);
		}
		else
		{
			FadeManager.FadeBlack(false, 0.5f, null, false, false);
		}

		isFinish = true;
		return false;
	}

	public override bool OnRun()
	{
		fadeTimeC += UnityEngine.Time.deltaTime;

		if(fadeTimeC > fadeTime)
		{
			return true;
		}
		return isFinish;
	}

	public override void OnFinish()
	{
		base.OnFinish();
	}
}
