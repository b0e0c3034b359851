/*
 * Tutorial command that plays an optional jingle and a stage effect, and stays running until the
 * effect's completion callback fires.
 */
using UnityEngine;

public class TutorialCommand_BattleFx : TutorialCommandCompornent
{
    public string fxName;

    private bool isFinish = false;

    public int jingleId = 0;

    public override bool OnInit()
    {
        // A jingle id of 0 or less plays no jingle.
        if( jingleId > 0 ) {             // 終わりまで再生させるため、ハードコードで指定
            SingletonMonoBehaviour<SoundManager>.instance.PlayJingle( jingleId );
        }
        if (StageEffectController.instance != null)
        {
            isFinish = false;

            StageEffectController.instance.PlayEffect(
                fxName,
                () =>
                {
                    isFinish = true;
                },
                1.0f,
                true,
                null,
                false
            );

            // Returning false here, with OnRun returning isFinish, ties completion to the effect
            // callback. Without a StageEffectController the command finishes at once.
            return false;
        }

        return true;
    }

    public override bool OnRun()
    {
        return isFinish;
    }
}
