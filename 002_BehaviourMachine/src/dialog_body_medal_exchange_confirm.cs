/*
 * Fills the medal exchange confirmation with a message naming the medal and count and an optional
 * remaining-exchanges line. After a deferred callback it also lays out up to six reward icons in a
 * grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class dialog_body_medal_exchange_confirm : UIParts2 
{
	public UIGrid _UIGrid;
	
	public List<parts_all_icon> _parts_all_iconList = new List<parts_all_icon>();
	
	/// <summary>
	/// Sets the body.
	/// </summary>
	public void SetBody(string aMedalName , int aMedalCount , IList<MEventRewards> aMEventRewardsList , int aRemainCount , int aGetRewardCount)
	{
		_UILabelDic["lbl_exchange_message"].text = aMedalName + aMedalCount + "枚を景品と交換します";
		
		//+残 交換可能残数を表示
		if(aRemainCount != 0)
		{
			_UILabelDic["lbl_exchange_remain"].gameObject.SetActive(true);
			
			_UILabelDic["lbl_exchange_remain"].text = "残り" + (aRemainCount - aGetRewardCount) + "回交換可能";
		}
		else
		{
			_UILabelDic["lbl_exchange_remain"].gameObject.SetActive(false);
		}
		
		//ダイアログが開かれた時(抽出前)はまだリストを作ってない為
		System.Action align = delegate {
			
			// The six slots, named parts_all_icon_0 to parts_all_icon_5, are collected once and
			// reused on later runs.
			if(_parts_all_iconList.Count == 0)
			{
				for(int i = 0 ; i < 6 ; i++)
				{
					_parts_all_iconList.Add(GetParts<parts_all_icon>("parts_all_icon_" + i));
				}
			}
			//一回全部表示させた物を非表示にする
			for(int j = 0 ; j < 6 ; j++)
			{
				//景品の数ぶんのアイコンだけ表示
				if(j < aMEventRewardsList.Count)
				{
					_parts_all_iconList[j].gameObject.SetActive(true);
										
					_parts_all_iconList[j].SetCommodity(aMEventRewardsList[j].commodity_type , aMEventRewardsList[j].commodity_id , "x" + aMEventRewardsList[j].commodity_num);
				}
				else
				{
					_parts_all_iconList[j].gameObject.SetActive(false);
				}
			}
			_UIGrid.RepositionNow();
		};
		
		CoroutineExtensions.WaitThenCallbackRoutine(GameCoreRoot.instance , 1 , align);
	}
}
