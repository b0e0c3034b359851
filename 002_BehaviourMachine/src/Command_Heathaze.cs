/*
 * Turns the Haze component on or off on the main camera and, if it exists, on the child camera "BG
 * Camera", then finishes at once.
 */
using UnityEngine;

/**
* @class   Command_Heathaze
* @brief   ヘート表現ドラゴンだけ ONOFFコマンド
*/
public class Command_Heathaze : CommandCompornent
{
    #region public field
    public bool onOrOff = true;
    #endregion

    #region public method
    /**
    * @fn     OnInit
    * @brief  初期化
    */
    public override bool OnInit()
    {
        var ma = GameObject.FindGameObjectWithTag("MainCamera");
        // If no object is tagged MainCamera, nothing changes; the child camera is optional.
        if (ma)
        {
            var hazemain = ma.GetComponent<Haze>();
            //Haze Main
            hazemain.enabled = onOrOff;

            //Haze BG
            Transform haze_bg = ma.transform.Find("BG Camera");
            if (haze_bg)
            {
                var hazebg = haze_bg.GetComponent<Haze>();
                hazebg.enabled = onOrOff;
            }
        }
        return true;
    }
    #endregion
}
