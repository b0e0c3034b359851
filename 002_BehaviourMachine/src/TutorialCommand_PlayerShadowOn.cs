/*
 * Turns on the renderer of the local player's shadow object. Without a local player it logs an
 * error instead; both paths complete in OnInit.
 */
using UnityEngine;

public class TutorialCommand_PlayerShadowOn : TutorialCommandCompornent
{
    /// <summary>
    /// ゲームがStart時
    /// </summary>
    public override bool OnInit()
    {
        if (PlayerCharacter.LocalPlayer == null)
        {
            Debug.LogError("LocalPlayer is nothing");
            return true;
        }

        PlayerCharacter.LocalPlayer.seed._shadow.GetComponent<Renderer>().enabled = true;

        return true;
    }
}
