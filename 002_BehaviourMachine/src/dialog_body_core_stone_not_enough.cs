/*
 * Shortage dialog that shows the current core stone balance and how many more are needed, with
 * caller-supplied actions for both buttons. The buy button is made unclickable on awake.
 */
using UnityEngine;

public class dialog_body_core_stone_not_enough : UIParts2 {

    private UIButton buyButton;
    private UIButton cancelButton;

    protected override void AwakeRun()
    {
        base.AwakeRun();

        buyButton = _UIButtonDic["btn_yes"];
        cancelButton = _UIButtonDic["btn_no"];

        buyButton.GetComponentInChildren<BoxCollider>().enabled = false;
        buyButton.normalSprite = "btn_deco";
    }

    // core_storoneのapiコントローラで妥当性が取れない時はここは通らない
    public void SetBody (int aUseCnt, System.Action buyAction, System.Action cancelAction) {

        _UILabelDic["lbl_core_stone_num"].text = UserDataManagerBase.t_user.dia_all.ToString();
        // The shortfall is the requested amount minus the balance. For example, 50 requested with
        // 30 held puts 20 into the message.
        int aNeedCnt = aUseCnt - UserDataManagerBase.t_user.dia_all;
        _UILabelDic["lbl_message"].text = _UILabelDic["lbl_message"].text.Replace("<num>", aNeedCnt.ToString());

        buyButton.SetOnClick(buyAction);
        cancelButton.SetOnClick(cancelAction);

    }

}
