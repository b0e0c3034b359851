/*
 * Fills a stamina-recovery confirmation dialog, switching its message text, a sprite, a count
 * label and an item icon on whether core stones pay for it or a consumable item does. The child
 * stamina panel is looked up and refreshed in a zero-delay callback on the GameCoreRoot singleton.
 * The icon is filled in a coroutine after a frame wait, so both of these steps run after SetBody
 * has returned.
 */
using UnityEngine;

public class dialog_body_cure_stamina : UIParts2
{
	/// <summary>
	/// Shared by every instance of this dialog; each SetBody's deferred callback overwrites it with
	/// that dialog's child stamina panel.
	/// </summary>
	public static parts_stamina_info STAMINA_INFO;

	public void SetBody(bool coreStoneFlag)
	{
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, delegate
		{
			dialog_body_cure_stamina.STAMINA_INFO = base.GetComponentInChildren<parts_stamina_info>();
			dialog_body_cure_stamina.STAMINA_INFO.SetInfo();
		});
		if (coreStoneFlag)
		{
			this._UILabelDic["lbl_txt"].text = "コアストーンを5個使って抵抗力を回復させます。\nよろしいですか？";
		}
		else
		{
			this._UILabelDic["lbl_txt"].text = "除染薬を1個使って抵抗力を回復します。\nよろしいですか？";
		}
		if (coreStoneFlag)
		{
			// The sprite is shown only in core-stone mode, and in that mode the title label also
			// shows the user's dia count.
			if (!this._UISpriteDic["Sprite"].gameObject.activeSelf)
			{
				this._UISpriteDic["Sprite"].gameObject.SetActive(true);
			}
			this._UILabelDic["lbl_Title_CoreStoneValue"].text = UserDataManager.instance._UserDataCur.t_user.dia.ToString();
		}
		else if (this._UISpriteDic["Sprite"].gameObject.activeSelf)
		{
			this._UISpriteDic["Sprite"].gameObject.SetActive(false);
		}
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(Util.WaitFrame(delegate
		{
			if (coreStoneFlag)
			{
				parts_all_icon icon = base.GetComponentInChildren<parts_all_icon>();
				icon.SetEtcIcon(3, 0, string.Empty);
				icon.SetLabel("x" + UserDataManager.instance._UserDataCur.t_user.dia.ToString());
			}
			else
			{
				parts_all_icon icon = base.GetComponentInChildren<parts_all_icon>();
				icon.SetCommodity(20, 700016, string.Empty, 0, false);
				TUserItem[] t_user_item = UserDataManager.instance._UserDataCur.t_user_item;
				// Starts at x0 so the label reads zero when no row matches; any match overwrites
				// it, and with duplicate rows the last one wins.
				icon.SetLabel("x" + 0.ToString());
				foreach (TUserItem tUserItem in t_user_item)
				{
					if (tUserItem.item_id == 700016)
					{
						icon.SetLabel("x" + tUserItem.num.ToString());
					}
				}
			}
		}));
	}
}
