/*
 * Fills a reward info row with a title, a value and a unit, and shows the event medal icon only on
 * request.
 */
using UnityEngine;
using System;

public class parts_reward_l_info : UIParts2 {

	public parts_reward_l_info() {
	}

	public void SetInfo( string aLabel , int aNum , String aStrUnit , bool medalFlag = false)
	{
			_UILabelDic["lbl_medal_title"].text = aLabel;
			_UILabelDic["lbl_medal"].text = aNum.ToString();
			_UILabelDic["lbl_medal_type"].text = aStrUnit;
			// The icon shows only when medalFlag is true and gMEventInfo is set; otherwise it is
			// hidden, clearing any icon left by an earlier call.
			if (medalFlag && UserDataManager.gMEventInfo != null) {
				_UITextureDic ["spr_medal_icon"].gameObject.SetActive (true);
				_UITextureDic ["spr_medal_icon"].mainTexture = GetIconAndName.GetEventMedalIcon (UserDataManager.gMEventInfo.event_medal_id);
			} else {
				_UITextureDic ["spr_medal_icon"].gameObject.SetActive (false);
			}
	}
	
	/// <summary>
	/// 引数をstringバージョン
	/// </summary>
	public void SetInfo( string aLabel , string aNum , String aStrUnit , bool medalFlag = false)
	{
			// Serves values such as "-" that are not numbers.
			_UILabelDic["lbl_medal_title"].text = aLabel;
			_UILabelDic["lbl_medal"].text = aNum;
			_UILabelDic["lbl_medal_type"].text = aStrUnit;
			if (medalFlag && UserDataManager.gMEventInfo != null) {
				_UITextureDic["spr_medal_icon"].gameObject.SetActive (true);
				_UITextureDic["spr_medal_icon"].mainTexture = GetIconAndName.GetEventMedalIcon(UserDataManager.gMEventInfo.event_medal_id);
			} else {
				_UITextureDic["spr_medal_icon"].gameObject.SetActive (false);
			}
	}
}
