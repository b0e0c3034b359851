/*
 * Adds the named background, rescales the camera size for the screen's aspect ratio outside battle
 * scenes, and finishes in the same frame.
 */
using UnityEngine;

/**
* @class   Command_BGSet
* @brief   背景を変更するコマンドクラス
*/
public class Command_BGSet : CommandCompornent
{
    #region public field
    public string bgName = string.Empty;
    #endregion

    #region public method
    /**
     * @fn 初期化
     */
    public override bool OnInit()
    {
        BackgroundManager.instance.AddBackground(bgName);

        if (SceneManager._isBattleScene == false)
        {
            // バトルシーンでなければ、
            float ratio = (16.0f / 9.0f) / ((float)Screen.width / Screen.height);
            // The ratio is 1 on a 16:9 screen; a 4:3 screen (1.333) gives 1.778 / 1.333 ≈ 1.33, so
            // the size grows by a third, while wider screens give values below 1. Both the current
            // and the auto-zoom size get the same scaled default.
            CameraController.instance._CameraSize = CameraController.instance._CameraSizeDef * ratio;
            CameraController.instance._CameraSizeAutoZoom = CameraController.instance._CameraSizeDef * ratio;

        }
        if(SceneManager._isBattleScene == false && 
            ScenarioSceneManager.isRunning == true && 
            Panel_Scenario.instance != null)
        {
            // Applied only in a running scenario outside battle, when a scenario panel exists.
            Panel_Scenario.instance.AdjustCinemaScope();
        }

        return true;
    }

    /**
	 * @fn OnRun
	 * @brief 通常更新. true を返したら、OnFinish が呼ばれて次のコマンドが実行される。派生クラスの仕事。
	 */
    public override bool OnRun()
    {
        return true;
    }
    
    /**
     * @fn 終了
     */
    public override void OnFinish()
    {
        base.OnFinish();
    }
    #endregion
}
