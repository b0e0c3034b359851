/*
 * Binds three buttons of a no-stamina dialog to actions the caller supplies, then refreshes the
 * child stamina panel in a zero-delay callback on GameCoreRoot.
 */
using System;

public class dialog_body_nostamina : UIParts2
{
	public void SetBody(Action backAction, Action coreStoneAction, Action josennyakuAction)
	{
		this._UIButtonDic["btn_back"].SetOnClick(backAction, false, false);
		this._UIButtonDic["btn_ok_self"].SetOnClick(josennyakuAction, false, false);
		this._UIButtonDic["btn_ok_item"].SetOnClick(coreStoneAction, false, false);
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, delegate
		{
			base.GetComponentInChildren<parts_stamina_info>().SetInfo();
		});
	}
}
