/*
 * Shows one quest row in the quest select list. SetLabel stores the quest, fills the name and
 * level labels and picks a badge from the progress value. It wires the background button to clear
 * the selected background on every other row in parts_body_quest_select.partsQuestList, then mark
 * this row and call the caller's action. A coroutine waits one frame, then fills the child icons
 * with filtered rewards, one reward per icon in child order. Icon colliders are disabled two
 * frames after Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class parts_quest : UIParts2
{
	public	MQuest	mQuest;

	//================================
	//protected
	//================================
	protected override void AwakeRun()
	{
		base.AwakeRun();

		//2フレームあとにアイコンのコライダーを切る
		var cardIcons = GetComponentsInChildren<parts_all_icon>();
		StartCoroutine(Util.Wait2Frame(()=>{
			foreach (var icon in cardIcons)
			{
				var col = icon.gameObject.GetComponentInChildren<BoxCollider>();

				if (col != null)
				{
					col.enabled = false;
				}
			}
		} ));
	}

	//================================
	//publlic
	//================================
	public	void	SetLabel(Action<MQuest> action, int sinkoudo, MQuest row)
	{
		// mQuest is assigned before the coroutine starts, because the coroutine reads it after its
		// one-frame wait.
		mQuest = row;
		StartCoroutine(SetCardIcon(sinkoudo));

		UIButtonExtension.SetOnClick(_UIButtonDic["swt_bg"], () => {
			
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3);

			//selectedのBGをまとめて切る
			for(int i=0; i<parts_body_quest_select.partsQuestList.Count; i++)
			{
				// Rows are compared by quest reference. The clicked row is skipped here and then
				// turns its own selected sprite on.
				if(parts_body_quest_select.partsQuestList[i].mQuest != this.mQuest)
				{
					parts_body_quest_select.partsQuestList[i].SetNoSelectBg();
				}
			}

			_UISpriteDic["spr_bg_selected"].gameObject.SetActive(true);
			action(row);
		}, false);

		//アリア名
		_UILabelDic["lbl_area_name"].text = row.name.ToString();

		//レベル
		_UILabelDic["lbl_lv"].text = "Lv " + row.rank.ToString();

		// 0 shows the new badge, 1 shows the complete badge and 2 shows neither. Any other value
		// leaves both sprites as they were.
		switch (sinkoudo)
		{
		case 0:
			_UISpriteDic["spr_new"].gameObject.SetActive(true);
			_UISpriteDic["spr_complete"].gameObject.SetActive(false);
			break;
		case 1:
			_UISpriteDic["spr_new"].gameObject.SetActive(false);
			_UISpriteDic["spr_complete"].gameObject.SetActive(true);
			break;
		case 2:
			_UISpriteDic["spr_new"].gameObject.SetActive(false);
			_UISpriteDic["spr_complete"].gameObject.SetActive(false);
			break;
		default:
			break;
		}
	}

	//================================
	//private
	//================================
	private	IEnumerator	SetCardIcon(int sinkoudo)
	{
		//wait 1frame
		yield return 0;

		//アイコン一覧
		var cardIcons = GetComponentsInChildren<parts_all_icon>();

		//現在設定されてる報酬クエリ
		var _QuestReward	=	DatabaseHelper.GetQuestRewardList(mQuest.quest_id.ToString());

		//実際に表示させる報酬一覧
		var currentQuestReward		=	new List<MQuestReward>();

		// For 0 and 2, every reward except commodity types 1 and 2 passes. For any other value,
		// first_flag must also be 0. Example: rewards of types 1, 3 and 5 with first_flag 1, 0 and
		// 1 show types 3 and 5 at value 0, but only type 3 at value 1.
		foreach(var data in _QuestReward)
		{
			if(sinkoudo == 0 || sinkoudo == 2)//挑戦開始　攻略達成
			{
				if(data.commodity_type != 1 && data.commodity_type !=2)//ゴールド、カモミールは表示しない
					currentQuestReward.Add(data);
			}
			else//サインいん達成
			{
				if(data.first_flag == 0&& data.commodity_type != 1 && data.commodity_type !=2)//新規報酬のみ
					currentQuestReward.Add(data);
			}
		}

		//アイコンOFF
		for(int i=0; i<cardIcons.Length; i++)
		{
			// Every icon is hidden first, so icons filled for an earlier quest do not stay
			// visible.
			cardIcons[i].gameObject.SetActive(false);
		}

		//表示するアイコン設定
		for(int i=0; i<currentQuestReward.Count; i++)
		{
			cardIcons[i].SetActiveTransition(true);
			cardIcons[i].SetCommodity(	currentQuestReward[i].commodity_type,
										currentQuestReward[i].commodity_id,
										string.Empty,0);

			cardIcons[i].SetLabel("x" + currentQuestReward[i].commodity_num.ToString());
		}
		yield break;
	}

	/// <summary>
	/// 選択状態BGを離す
	/// </summary>
	public	void	SetNoSelectBg()
	{
		_UISpriteDic["spr_bg"].gameObject.SetActive(true);
		_UISpriteDic["spr_bg_selected"].gameObject.SetActive(false);
	}

	/// <summary>
	///　選択状態BGをセット
	/// </summary>
	public	void	SetYesSelectBg()
	{
		// Unlike SetNoSelectBg, this leaves spr_bg unchanged.
		_UISpriteDic["spr_bg_selected"].gameObject.SetActive(true);
	}
}
