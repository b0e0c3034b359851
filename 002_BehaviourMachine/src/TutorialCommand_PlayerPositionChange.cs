/*
 * Places the local player at PositionObject once play can begin, and records that spot as the
 * tutorial scene's player start position. OnInit only starts the coroutine and returns true, so
 * the command completes before the move happens.
 */
using System.Collections;

using UnityEngine;

public class TutorialCommand_PlayerPositionChange : TutorialCommandCompornent
{
    public GameObject PositionObject;

    /// <summary>
    /// ゲームがStart時
    /// </summary>
    public override bool OnInit()
    {
        StartCoroutine(SetPlayerPos());
        return true;
    }

    IEnumerator SetPlayerPos()
    {
        // && binds tighter than ||, so in the tutorial scene only the local player's presence is
        // awaited; elsewhere the battle must also have started.
        while (PlayerCharacter.LocalPlayer == null || !SceneManager._isTutorialScene && !SingletonPhotonMonoBehaviour<BattleStage>.instance.isBattleStart)
            yield return null;

        PlayerCharacter.LocalPlayer.actualTransform.position = PositionObject.transform.position;
        SingletonMonoBehaviour<TutorialSceneManager>.instance._playerStartPosition = PositionObject.transform.position;
    }

    public override bool OnRun()
    {
        return true;
    }

    /// <summary>
    /// コマンドの終了処理
    /// </summary>
    public override void OnFinish()
    {
        base.OnFinish();
    }
}
