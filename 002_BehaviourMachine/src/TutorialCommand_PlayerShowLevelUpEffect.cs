/*
 * Triggers the local player's level-up effect when a local player exists, and completes within
 * OnInit either way.
 */
using UnityEngine;

public class TutorialCommand_PlayerShowLevelUpEffect : TutorialCommandCompornent
{
    /// <summary>
    /// ゲームがStart時
    /// </summary>
    public override bool OnInit()
    {
        if (PlayerCharacter.LocalPlayer != null)
        {
            PlayerCharacter.LocalPlayer.LvUpEffect();
        }

        return true;
    }
}
