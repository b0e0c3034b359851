/*
 * Fills a departure dialog with the stamina cost and the area and quest names, caching the three
 * labels the first time they are used. The stamina panel is refreshed in a zero-delay callback,
 * and the location icon list is filled in a coroutine after a frame wait, both through the
 * GameCoreRoot singleton.
 */
using UnityEngine;

public class dialog_body_event_departure : UIParts2
{
	public static parts_stamina_info STAMINA_INFO;

	private UILabel staminaNum;

	private UILabel areaName;

	private UILabel questName;

	private locationIconList iconList;

	public void SetBody(int syouhiStamina, string areaName, string questName)
	{
		if (this.staminaNum == null)
		{
			this.staminaNum = this._UILabelDic["lbl_use_stamina"];
		}
		if (this.areaName == null)
		{
			this.areaName = this._UILabelDic["lbl_AreaName"];
		}
		if (this.questName == null)
		{
			this.questName = this._UILabelDic["lbl_QuestName"];
		}
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.WaitThenCallbackRoutine(0, delegate
		{
			dialog_body_event_departure.STAMINA_INFO = base.GetComponentInChildren<parts_stamina_info>();
			dialog_body_event_departure.STAMINA_INFO.SetInfo();
		});
		this.staminaNum.text = syouhiStamina.ToString();
		this.areaName.text = areaName;
		this.questName.text = questName;
		SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(Util.WaitFrame(delegate
		{
			this.iconList = base.GetComponentInChildren<locationIconList>();
			// The icon list is optional; when there is none, the location icon step is skipped.
			if (this.iconList != null)
			{
				this.iconList.SetLocationIcon(UserDataManager._SelectLocationId);
			}
		}));
	}
}
