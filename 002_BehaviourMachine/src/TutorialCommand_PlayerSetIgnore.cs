/*
 * Sets the local player's ignoreMovable flag to the Ignore field and finishes within OnInit.
 */
using UnityEngine;

/// <summary>
/// 無視タグを付ける
/// </summary>

public class TutorialCommand_PlayerSetIgnore : CommandCompornent
{

    public bool Ignore;

    public override bool OnInit()
    {
        PlayerCharacter.LocalPlayer.ignoreMovable = Ignore;
        return true;
    }
}
