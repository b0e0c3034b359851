/*
 * Sets the tutorial battle stage's canPrecedeInput from isActive; OnInit returns false, and OnRun
 * completes on its first call.
 */
using UnityEngine;

public class TutorialCommand_PrecedeInput : TutorialCommandCompornent
{
    public bool isActive;

    public override bool OnInit()
    {
        TutorialBattleStage.instance.canPrecedeInput = isActive;

        return false;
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
