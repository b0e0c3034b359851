using UnityEngine;


public class parts_sub_title_left : UIParts2
{

    #region Protected, private and other methods

    /// <summary>
    /// The label text is fixed and ignores any data.
    /// </summary>
    protected override void StartRun()
    {
        this._UILabelDic["lbl_sub_title"].text = "フレンド一覧";
    }

    // Update is called once per frame
    void Update()
    {

    }

    #endregion


}
