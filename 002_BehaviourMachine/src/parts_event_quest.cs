/*
 * Renders one event quest row with its name, level, stamina cost, a new or complete badge chosen
 * by progress, and reward icons. Clicking the row resets every other row in
 * parts_body_quest_select's shared list to the plain background, marks this row selected and
 * passes the quest to the caller's action. Reward icons are filled by a coroutine one frame later,
 * once mQuest is set, and colliders on the icons are disabled two frames after wake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class parts_event_quest : UIParts2
{
	public MQuest mQuest;

	protected override void AwakeRun()
	{
		base.AwakeRun();
		parts_all_icon[] cardIcons = base.GetComponentsInChildren<parts_all_icon>();
		base.StartCoroutine(Util.Wait2Frame(delegate
		{
			foreach (parts_all_icon parts_all_icon in cardIcons)
			{
				BoxCollider componentInChildren = parts_all_icon.gameObject.GetComponentInChildren<BoxCollider>();
				if (componentInChildren != null)
				{
					componentInChildren.enabled = false;
				}
			}
		}));
	}

	public void SetLabel(Action<MQuest> action, int sinkoudo, MQuest row)
	{
		this.mQuest = row;
		base.StartCoroutine(this.SetCardIcon(sinkoudo));
		this._UIButtonDic["swt_bg"].SetOnClick(delegate
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3, 0f, false, -1, 0.05f);
			for (int i = 0; i < parts_body_quest_select.partsEventQuestList.Count; i++)
			{
				// Rows are compared by reference, so only the row holding this exact MQuest keeps
				// its selected background.
				if (parts_body_quest_select.partsEventQuestList[i].mQuest != this.mQuest)
				{
					parts_body_quest_select.partsEventQuestList[i].SetNoSelectBg();
				}
			}
			this._SwitcherRootDic["swt_bg"].Activate("spr_bg_selected");
			action(row);
		}, false, false);
		this._UILabelDic["lbl_area_name"].text = row.name.ToString();
		this._UILabelDic["lbl_lv"].text = "Lv " + row.rank.ToString();
		this._UILabelDic["lbl_stamina"].text = row.stamina.ToString();
		// Progress 0 shows the new badge, 1 the complete badge and 2 neither; any other value
		// leaves both badges as they were.
		switch (sinkoudo)
		{
		case 0:
			this._UISpriteDic["spr_new"].gameObject.SetActive(true);
			this._UISpriteDic["spr_complete"].gameObject.SetActive(false);
			break;
		case 1:
			this._UISpriteDic["spr_new"].gameObject.SetActive(false);
			this._UISpriteDic["spr_complete"].gameObject.SetActive(true);
			break;
		case 2:
			this._UISpriteDic["spr_new"].gameObject.SetActive(false);
			this._UISpriteDic["spr_complete"].gameObject.SetActive(false);
			break;
		}
	}

	private IEnumerator SetCardIcon(int sinkoudo)
	{
		yield return 0;
		parts_all_icon[] cardIcons = base.GetComponentsInChildren<parts_all_icon>();
		IList<MQuestReward> _QuestReward = DatabaseHelper.GetQuestRewardList(this.mQuest.quest_id.ToString());
		List<MQuestReward> currentQuestReward = new List<MQuestReward>();
		foreach (MQuestReward mquestReward in _QuestReward)
		{
			// For progress 0 or 2, every reward except commodity types 1 and 2 is listed; for
			// other progress, only rewards with first_flag 0 pass that same type filter.
			if (sinkoudo == 0 || sinkoudo == 2)
			{
				if (mquestReward.commodity_type != 1)
				{
					if (mquestReward.commodity_type != 2)
					{
						currentQuestReward.Add(mquestReward);
					}
				}
			}
			else if (mquestReward.first_flag == 0 && mquestReward.commodity_type != 1 && mquestReward.commodity_type != 2)
			{
				currentQuestReward.Add(mquestReward);
			}
		}
		// All icons are hidden, then icon j shows reward j; with 3 rewards and 5 icons, the last 2
		// stay hidden.
		for (int i = 0; i < cardIcons.Length; i++)
		{
			cardIcons[i].gameObject.SetActive(false);
		}
		for (int j = 0; j < currentQuestReward.Count; j++)
		{
			cardIcons[j].SetActiveTransition(true, false);
			cardIcons[j].SetCommodity(currentQuestReward[j].commodity_type, currentQuestReward[j].commodity_id, string.Empty, 0, false);
			cardIcons[j].SetLabel("x" + currentQuestReward[j].commodity_num.ToString());
		}
		yield break;
	}

	public void SetNoSelectBg()
	{
		this._SwitcherRootDic["swt_bg"].Activate("spr_bg");
	}

	/// <summary>
	/// Turns the selected sprite on directly instead of going through the swt_bg switcher.
	/// </summary>
	public void SetYesSelectBg()
	{
		this._UISpriteDic["spr_bg_selected"].gameObject.SetActive(true);
	}
}
