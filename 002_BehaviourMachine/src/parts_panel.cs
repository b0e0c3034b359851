using UnityEngine;

/// <summary>
/// パーツ パネル.
/// </summary>
public class parts_panel : UIParts2
{
    #region NGUIアタッチ.

    /// <summary> クリア印. </summary>
    public GameObject clearStampObject;
    /// <summary> パネルレーベル. </summary>
    public UILabel panelLabel;

    #endregion

    #region 変数宣言.

    /// <summary> パネルMスタ. </summary>
    public MPanel mPanel;

    #endregion

    /// <summary>
    /// ボタンのアクションをセットする.
    /// </summary>
    /// <param name="buttonAction">アクション.</param>
    public void SetButtonAction(System.Action buttonAction)
    {
        // The click target is looked up by the plate sprite name, so that entry must exist in
        // _UIButtonDic.
        _UIButtonDic["spr_plate_01"].SetOnClick(buttonAction);
    }

    /// <summary>
    /// パネルに文字を流し込む.
    /// </summary>
    /// <param name="mPanel">パネルM.</param>
    public void SetText(MPanel mPanel)
    {
        this.mPanel = mPanel;
        // NGUI colour markup tints msg_1 and then resets the colour with [-] for msg_2.
        string nonfinishedText = "[ffbe5e]" + mPanel.msg_1 + "[-]" + mPanel.msg_2;
        panelLabel.text = nonfinishedText;
    }

    /// <summary>
    /// スタンプを押します.
    /// </summary>
    /// <param name="waitTime">待ち時間.</param>
    /// <param name="endCallBack">終了のコールバック.</param>
    public void StampRun(float waitTime, System.Action endCallBack)
    {
        clearStampObject.SetActive(true);
        GameCoreRoot.instance.WaitThenCallbackRoutine(0.25f, () => {
            SoundManager.instance.PlaySE(1, 16, 0.0f, false, -1, 0.05f);
        });
        // Timing: the stamp shows at once, the sound plays at 0.25 seconds, the text hides at
        // waitTime, and endCallBack runs one second after that; with the 0.6 used here that is 1.6
        // seconds in all.
        GameCoreRoot.instance.WaitThenCallbackRoutine(waitTime, () => {
            panelLabel.transform.parent.gameObject.SetActive(false);
            GameCoreRoot.instance.WaitThenCallbackRoutine(1f, () =>　{
                endCallBack();
            });
        });

    }
}
