/*
 * Passes value to the tutorial stage's ResetFinishAction and completes within OnInit.
 */
using UnityEngine;

public class TutorialCommand_SetBattleClear : CommandCompornent
{
    public bool value;

    public override bool OnInit()
    {
        TutorialBattleStage.instance.ResetFinishAction(value);
        return true;
    }
}
