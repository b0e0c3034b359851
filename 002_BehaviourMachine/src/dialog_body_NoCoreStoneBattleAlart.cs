/*
 * Alert dialog body with two buttons whose click actions the caller passes to SetBody. The buy
 * button is made unclickable on awake.
 */
using UnityEngine;

public class dialog_body_NoCoreStoneBattleAlart : UIParts2 {

    private UIButton buyButton;
    private UIButton battleStartButton;

    protected override void AwakeRun()
    {
        base.AwakeRun();

        buyButton = _UIButtonDic["btn_back"];
        battleStartButton = _UIButtonDic["btn_ok"];

        buyButton.GetComponentInChildren<BoxCollider>().enabled = false;
        buyButton.normalSprite = "btn_deco";
    }

    /// <summary>
    /// Call this only after AwakeRun has cached both buttons; before that, both fields are null.
    /// </summary>
    public void SetBody (System.Action buyAction, System.Action battleStartAction) {

        buyButton.SetOnClick(buyAction);
        battleStartButton.SetOnClick(battleStartAction);

    }

}
