/*
 * Switches the local player's hand to main or sub through ChangeWeaponAlpha only when it differs
 * from isMain, and completes within OnInit.
 */
using UnityEngine;

public class TutorialCommand_PlayerWeaponChange : TutorialCommandCompornent
{
    public bool isMain;

    /// <summary>
    /// ゲームがStart時
    /// </summary>
    public override bool OnInit()
    {
        if (PlayerCharacter.LocalPlayer._PlayerEvents._isMainEquiped != isMain)
        {
            PlayerCharacter.LocalPlayer._PlayerEvents.ChangeWeaponAlpha(isMain);
        }
        return true;
    }
}
