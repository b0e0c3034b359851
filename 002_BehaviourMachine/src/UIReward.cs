/*
 * Picks the title and info text by parts_body_reward.gMode. Medal mode uses the current event's
 * point_shop_name as its title, the ranking mode uses fixed text, and other modes use a default;
 * info returns null for modes without a case.
 */
using UnityEngine;

public class UIReward : UIBodyManager
{
	public override string title
	{
		get
		{
			// Loads the event row by gEventId only when none is cached, on every title read
			// whatever the mode.
			if (UserDataManager.gMEventInfo == null)
			{
				UserDataManager.gMEventInfo = DatabaseHelper.GetMEventInfo(UserDataManager.gEventId);
			}
			switch (parts_body_reward.gMode)
			{
			case parts_body_reward.Mode.event_medal_reward:
				return UserDataManager.gMEventInfo.point_shop_name;
			case parts_body_reward.Mode.event_ranking_reward:
				return "討伐Ptランク報酬";
			default:
				return "開拓貢献度報酬";
			}
		}
	}

	public override string info
	{
		get
		{
			switch (parts_body_reward.gMode)
			{
			case parts_body_reward.Mode.event_medal_reward:
				return "集めたメダルで景品と交換できます\n報酬アイコンはタップでミニ詳細、\n武具のみ長押しで詳細確認が可能です";
			case parts_body_reward.Mode.event_ranking_reward:
				return "討伐ランキング報酬が確認できます\nタップでミニ詳細、さらに武具は\n長押しで詳細の確認が可能です";
			case parts_body_reward.Mode.contribute_ranking_reward:
				return "順位による報酬と\nポイント達成報酬が確認できます\nタップでミニ詳細が確認可能です";
			case parts_body_reward.Mode.contribute_dailly_reward:
				return "順位による報酬と\nポイント達成報酬が確認できます\nタップでミニ詳細が確認可能です";
			default:
				return null;
			}
		}
	}

	public override Texture bgTex
	{
		get
		{
			return (Texture)SingletonMonoBehaviour<ResourceManager>.instance.getResource("ui_bg", "BG_BlackSmith", false, null);
		}
	}
}
