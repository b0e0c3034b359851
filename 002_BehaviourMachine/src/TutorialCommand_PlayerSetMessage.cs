/*
 * Points the inherited message at the local player and applies fukidashiOffset as an extra message
 * position before the base OnInit runs.
 */
using UnityEngine;

public class TutorialCommand_PlayerSetMessage : Command_SetMessage
{
    public Vector3 fukidashiOffset;

    public override bool OnInit()
    {
        target = PlayerCharacter.LocalPlayer.gameObject;
        SingletonMonoBehaviour<Panel_Scenario>.instance.SetMessageAddPosition(fukidashiOffset);

        return base.OnInit();
    }

}
