/*
 * Builds the top button row of the ranking screen. The weapon and contribute buttons take the
 * caller's callbacks, and up to three event buttons appear for held events marked for ranking.
 * SetButtonAndLimitLabel must run before any event button is pressed, because it fills the id list
 * the click handlers index. A press sends ApiEventQuestActive for that event. On success it stores
 * the event id and server time in statics before calling the caller's event callback.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ランキングレイアウト上部ボタンセット
/// </summary>
public class parts_rankng_top : UIParts2
{
	public UIGrid _UIGrid;
	IList<MEventInfo> _MEventInfoList;
	
	//各イベントボタンを押したときのコールバック
	public System.Action _OnClickEvent;
	
	// 通常イベントプレート
	public GameObject _NormalEvents;
	
	/// <summary>
	/// Event ids in button order: entry n belongs to btn_event_ranking_n, and the list is rebuilt
	/// on each SetButtonAndLimitLabel call.
	/// </summary>
	List<int> _MEventInfoList_ID = new List<int>();
	
	#region loading methods
	protected override void AwakeRun()
	{
		base.AwakeRun();
		IList<MNormalRankingInfo> normalRankingList = DatabaseHelper.GetMNormalRankingInfo ();
		
		// When the database has no normal ranking rows, the normal event plate is hidden at awake.
		if (normalRankingList.Count == 0) {
			_NormalEvents.SetActive (false);
		}
	}
	#endregion

	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();

		SingletonMonoBehaviour<TownUIManager>.instance.SetTitle ("ランキング");
	}

	/// <summary>
	/// ボタン処理と必要情報セット
	/// </summary>
	/// <param name="aOnClickWeapon">武器ランキングボタンを押したときのコールバック</param>
	/// <param name="aOnClickContribute">貢献度ランキングボタンを押したときのコールバック</param>
	/// <param name="aOnClickEvent">イベントランキングボタンを押したときのコールバック</param>
	/// <param name="aStrLimit">ニュースとかぶる情報だが、「集計対象は、直近１週間のデータです」の条件分けしたメッセージ</param>
	public void SetButtonAndLimitLabel (System.Action aOnClickWeapon, System.Action aOnClickContribute, System.Action aOnClickEvent, string aStrLimit)
	{
		_UIButtonDic["btn_weapon_ranking"].SetOnClick(aOnClickWeapon);
		_UIButtonDic["btn_contribute_ranking"].SetOnClick(aOnClickContribute);

		// A null or empty limit text hides the label's parent object, not just the label.
		if (!string.IsNullOrEmpty(aStrLimit)){
			_UILabelDic["lbl_Count"].transform.parent.gameObject.SetActive(true);
			_UILabelDic["lbl_Count"].text = aStrLimit;
		} else {
			_UILabelDic["lbl_Count"].transform.parent.gameObject.SetActive(false);
		}
		
		_MEventInfoList = DatabaseHelper.GetNowHeldEvent();

		// All three event buttons are hidden first, so buttons from an earlier call do not stay
		// visible.
		for (int i = 0; i < 3; i++) {
			_UIButtonDic["btn_event_ranking_" + i].gameObject.SetActive (false);
		}

		System.Action[] onClickEvents = { OnClickEvent0, OnClickEvent1, OnClickEvent2 };
		int count = 0;
		_MEventInfoList_ID.Clear ();
		// Only events with is_ranking == 1 get a button, numbered in order, so
		// _MEventInfoList_ID[n] matches button n. Such events beyond the available buttons
		// get no button.
		foreach (MEventInfo mEventInfo in _MEventInfoList) {
			if (mEventInfo.is_ranking == 1 && count < onClickEvents.Length) {
				//各ボタン登録、検索結果数だけ表示
				_UIButtonDic["btn_event_ranking_" + count].SetOnClick(onClickEvents[count]);
				_UIButtonDic["btn_event_ranking_" + count].gameObject.SetActive (true);
				count++;
				_MEventInfoList_ID.Add (mEventInfo.id);
			}
		}
		
		// Stored after the loop, but read only when an event request succeeds.
		_OnClickEvent = aOnClickEvent;
		
		_UIGrid.RepositionNow();
	}
	
	void OnClickEvent0()
	{
		SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0, false, -1, 0.05f);
		// Index 0 is valid because button 0 is shown only after an id was added for it; only this
		// handler plays a sound before the request.
		var api = new ApiEventQuestActive();
		
		api.SendRequest(
			_MEventInfoList_ID[0],
			()=>
			{
				UserDataManager.gEventId = _MEventInfoList_ID[0];
				parts_body_event_New.gApiServerTime = ApiServerTime.Time;
				
				//呼び出し元依存
				_OnClickEvent();
			},
			()=>
			{
				DialogManager.OpenDialogOneButton(
					"イベント",
					"開催中のイベントはありません。\n次回の開催をお待ち下さい。",
					"OK",
					()=>{ SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2, 0, false, -1, 0.05f); },
					null
				);
			}
		);
	}
	
	void OnClickEvent1()
	{
		// Same flow as OnClickEvent0 for the second button's id, without the click sound.
		var api = new ApiEventQuestActive();
		
		api.SendRequest(
			_MEventInfoList_ID[1],
			()=>
			{
				UserDataManager.gEventId = _MEventInfoList_ID[1];
				parts_body_event_New.gApiServerTime = ApiServerTime.Time;
				
				//呼び出し元依存
				_OnClickEvent();
			},
			()=>
			{
				DialogManager.OpenDialogOneButton(
					"イベント",
					"開催中のイベントはありません。\n次回の開催をお待ち下さい。",
					"OK",
					()=>{ SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2, 0, false, -1, 0.05f); },
					null
				);
			}
		);
	}
	
	void OnClickEvent2()
	{
		// Same flow for the third button's id.
		var api = new ApiEventQuestActive();
		
		api.SendRequest(
			_MEventInfoList_ID[2],
			()=>
			{
				UserDataManager.gEventId = _MEventInfoList_ID[2];
				parts_body_event_New.gApiServerTime = ApiServerTime.Time;
				
				//呼び出し元依存
				_OnClickEvent();
			},
			()=>
			{
				DialogManager.OpenDialogOneButton(
					"イベント",
					"開催中のイベントはありません。\n次回の開催をお待ち下さい。",
					"OK",
					()=>{ SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 2, 0, false, -1, 0.05f); },
					null
				);
			}
		);
	}
}
