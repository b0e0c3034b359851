/*
 * Tutorial command that switches the background to bgName on the given screen in OnInit and
 * completes immediately.
 */
using UnityEngine;

public class TutorialCommand_BGSet : TutorialCommandCompornent
{
    public string bgName = string.Empty;
    public int screen = 1;

    public override bool OnInit()
    {
        SingletonExecInEdit<BackgroundManager>.instance.SwitchBg(bgName, screen);

        return true;
    }

    public override bool OnRun()
    {
        return true;
    }

	public override void OnFinish()
	{
		base.OnFinish();
	}
}
