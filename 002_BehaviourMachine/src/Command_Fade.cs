/*
 * Starts a fade on the scenario panel and, when wait is set, holds the chain until the panel
 * reports the fade done or fadeTime has passed.
 */
using UnityEngine;
using System;

/**
* @class   Command_Fade
* @brief   フェードを実行するコマンドクラス
*/
public class Command_Fade : CommandCompornent
{
    #region public field
    public float fadeTime = 0.5f;
    public bool isFadeIn = false;
    public bool wait = true;
    public Color color;
    #endregion

    #region private field
    private float fadeTimeC = 0;
    private bool isFinish = false;
    #endregion

    #region public method
    /**
    * @fn     OnInit
    * @brief  初期化
    */
    public override bool OnInit()
    {
        // With wait false, isFinish is already true, so OnRun ends the command on its first frame
        // and endCB changes nothing.
        if(wait)
        {
            isFinish = false;
        }
        else
        {
            isFinish = true;
        }

        Action endCB = ()=>
        {
            isFinish = true;
        };

        if (isFadeIn)
        {
            // Only the alpha of color is set, 0 for a fade in and 1 for a fade out; its RGB is
            // kept.
            color.a = 0;
            Panel_Scenario.instance.SetFadeColor( fadeTime, color, endCB );
        }
        else
        {
            color.a = 1;
            Panel_Scenario.instance.SetFadeColor( fadeTime, color, endCB);
        }

        return false;
    }

    /**
     * @fn OnRun
     * @brief 通常更新. true を返したら、OnFinish が呼ばれて次のコマンドが実行される。派生クラスの仕事。
     */
    public override bool OnRun()
    {
        fadeTimeC += Time.deltaTime;
        // Time cap: the command ends once fadeTime has passed, even if the panel has not yet
        // called endCB.
        if( fadeTimeC > fadeTime )
        {
            return true;
        }
        return isFinish;
    }
    
    /**
    * @fn    OnFinish()
    * @brief 終了時処理
    */
    public override void OnFinish()
    {
        base.OnFinish();
    }
    #endregion
}
