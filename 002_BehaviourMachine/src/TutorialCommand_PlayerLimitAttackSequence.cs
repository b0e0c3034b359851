/*
 * Copies limit into the local player's LimitAttackSequenceCount when a local player exists, and
 * completes within OnInit.
 */
using UnityEngine;

public class TutorialCommand_PlayerLimitAttackSequence : TutorialCommandCompornent
{
    public int limit;


    public override bool OnInit()
    {
        if (PlayerCharacter.LocalPlayer)
        {
            PlayerCharacter.LocalPlayer.LimitAttackSequenceCount = limit;
        }

        return true;
    }


}
