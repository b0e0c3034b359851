/*
 * Builds the event top screen. On the first update it loads the current event's master row into
 * UserDataManager.gMEventInfo and closes the world map. It then fills the right panel, the left
 * info and the banner list, and sets the ranking label. SetRightPanel decides whether the quest
 * and lottery buttons are live, using the event's date window and its lottery's term, and binds
 * navigation for quest, lottery, ranking, exchange and help. gMEventInfo must be loaded before the
 * three fill methods run, because each of them reads it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class parts_body_event_New : UIParts2
{
	/// <summary>
	/// Rebuilt on each SetBannerPath call; holds only the non-empty paths, in image_1 to image_9
	/// order.
	/// </summary>
	public List<string> _BannerImagePathList = new List<string>();

	public parts_r_frame _parts_r_frame;

	public parts_stamina_info _parts_stamina_info;

	/// <summary>
	/// Together with the two fields below, filled by GetRemainTime in SetRightPanel and used to
	/// choose the remaining-time label.
	/// </summary>
	private double _RemainDay;

	private double _RemainHour;

	private double _RemainMin;

	private IList<MEventInfo> _MEventInfoList;

	private UIAreaQuestSelect _UIAreaQuestSelect;

	public DownloadImage _GachaButtonImage;

	public BannerImage _BannerImage;

	public static long gApiServerTime;

	protected override void AwakeRun()
	{
		base.AwakeRun();
		this._BannerImage._BtnL = this._UIButtonDic["btn_L"];
		this._BannerImage._BtnR = this._UIButtonDic["btn_R"];
	}

	/// <summary>
	/// Skips null or empty paths, so an event with three images set yields a three-entry list, not
	/// nine.
	/// </summary>
	private void SetBannerPathSub(string aImagePath)
	{
		if (!string.IsNullOrEmpty(aImagePath))
		{
			this._BannerImagePathList.Add(aImagePath);
		}
	}

	private void SetBannerPath()
	{
		// Cleared first so that repeated calls don't append duplicate paths.
		this._BannerImagePathList.Clear();
		this.SetBannerPathSub(UserDataManager.gMEventInfo.image_1);
		this.SetBannerPathSub(UserDataManager.gMEventInfo.image_2);
		this.SetBannerPathSub(UserDataManager.gMEventInfo.image_3);
		this.SetBannerPathSub(UserDataManager.gMEventInfo.image_4);
		this.SetBannerPathSub(UserDataManager.gMEventInfo.image_5);
		this.SetBannerPathSub(UserDataManager.gMEventInfo.image_6);
		this.SetBannerPathSub(UserDataManager.gMEventInfo.image_7);
		this.SetBannerPathSub(UserDataManager.gMEventInfo.image_8);
		this.SetBannerPathSub(UserDataManager.gMEventInfo.image_9);
		this._BannerImage.SetBannerPathList(this._BannerImagePathList.ToArray());
	}

	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();
		SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();
		this._parts_r_frame = this.GetParts<parts_r_frame>("parts_r_frame");
		UserDataManager.gMEventInfo = DatabaseHelper.GetMEventInfo(UserDataManager.gEventId);
		// The area-quest body is looked up once and cached, but CloseWorldMapRoot is called on it
		// on every first update.
		if (this._UIAreaQuestSelect == null)
		{
			this._UIAreaQuestSelect = SingletonMonoBehaviour<TownUIManager>.instance.GetBodyManager("UIAreaQuestSelect").GetComponent<UIAreaQuestSelect>();
		}
		this._UIAreaQuestSelect.CloseWorldMapRoot();
		this.SetRightPanel();
		this.SetLeftInfo();
		this.SetBannerPath();
		// A ranking of 0 is shown as a dash instead of a number.
		if (UserDataManager.gEventRanking == 0)
		{
			this._UILabelDic["lbl_lanking"].text = "-";
		}
		else
		{
			this._UILabelDic["lbl_lanking"].text = UserDataManager.gEventRanking.ToString();
		}
	}

	/// <summary>
	/// Fills the event points, the event medal's name, held count and icon, then refreshes the
	/// stamina panel.
	/// </summary>
	private void SetLeftInfo()
	{
		UserData instance = UserDataManager.instance._UserDataCur;
		this._UILabelDic["lbl_point"].text = "0";
		this._UILabelDic["lbl_point"].text = instance.t_user_event_points.displaypoints.ToString();
		MItem mitem = DatabaseHelper.GetMItem(UserDataManager.gMEventInfo.event_medal_id);
		this._UILabelDic["lbl_medal_title"].text = mitem.name;
		this._UILabelDic["lbl_medal"].text = "0";
		// A user with no row for the medal item sees 0.
		TUserItem tuserItem = UserDataManager.instance.GetTUserItem(UserDataManager.gMEventInfo.event_medal_id);
		if (tuserItem != null)
		{
			this._UILabelDic["lbl_medal"].text = tuserItem.displayItenNum.ToString();
		}
		else
		{
			this._UILabelDic["lbl_medal"].text = "0";
		}
		if (UserDataManager.gMEventInfo != null)
		{
			this._UITextureDic["tex_medal"].mainTexture = GetIconAndName.GetEventMedalIcon(UserDataManager.gMEventInfo.event_medal_id);
		}
		this._parts_stamina_info.SetInfo();
	}

	private void SetRightPanel()
	{
		UserDataManager.gMEventInfo.GetRemainTime(out this._RemainDay, out this._RemainHour, out this._RemainMin);
		this._MEventInfoList = DatabaseHelper.GetNowHeldEvent();
		// lotteryOpen becomes true only when the event's lottery exists and its term is currently open.
		bool lotteryOpen = false;
		int nowEventGachaId = UserDataManager.gMEventInfo.gacha_id;
		// Fetches the event lottery row by id; FirstOrDefault gives null when no row matches,
		// which leaves lotteryOpen false.
		MGacha mgacha = (from _ in DatabaseManager.ExecuteQuery<MGacha>("SELECT * FROM m_gacha WHERE id = ?", new object[] { nowEventGachaId }).ToList<MGacha>()
		select _).FirstOrDefault<MGacha>();
		if (mgacha != null)
		{
			int term_id = mgacha.term_id;
			MTerms mterms = DatabaseHelper.GetMTerms(term_id);
			// A missing term row closes the lottery button and logs an error; lotteryOpen stays false.
			if (mterms == null)
			{
				Debug.LogError("MTermsにid" + term_id + "が見つからない");
				this._SwitcherRootDic["swt_Gatya"].Activate("close_Gatya");
			}
			else
			{
				lotteryOpen = mterms.CheckWithinTerm();
			}
		}
		bool questOpen = false;
		// The quest section opens only when at least one event is held now and the current event's
		// date window still holds.
		if (this._MEventInfoList.Count >= 1 && UserDataManager.gMEventInfo.IsWithInDateTimeTo())
		{
			// The largest nonzero unit wins. For example, 2 days shows days only, while 0 days, 5
			// hours and 7 minutes shows the hours plus the minutes padded to 07. When all three
			// are zero no label is set, though the quest still opens.
			if (this._RemainDay != 0.0)
			{
				this._parts_r_frame.SetLabel("残り" + this._RemainDay.ToString() + "日");
			}
			else if (this._RemainHour != 0.0)
			{
				this._parts_r_frame.SetLabel(string.Concat(new string[]
				{
					"残り",
					this._RemainHour.ToString(),
					"時間",
					((int)this._RemainMin).ToString("D2"),
					"分"
				}));
			}
			else if (this._RemainMin != 0.0)
			{
				this._parts_r_frame.SetLabel("残り" + ((int)this._RemainMin).ToString("D2") + "分");
			}
			questOpen = true;
		}
		else
		{
			this._parts_r_frame.SetLabel("イベント期間は終了しました。");
		}
		if (questOpen)
		{
			this._SwitcherRootDic["swt_Quest"].Activate("btn_Quest");
			this._UILabelDic["lbl_quest"].text = UserDataManager.gMEventInfo.description;
			// A click plays a sound and requests quest info for this event. In the first callback,
			// an empty list of opened areas brings up a one-button notice; otherwise it moves to
			// the area quest screen and builds the world map. The second callback fades in, closes
			// the town UI and shows a no-quest dialog.
			this._UIButtonDic["btn_Quest"].SetOnClick(delegate
			{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 1f);
				ApiQuestInfo apiQuestInfo = new ApiQuestInfo();
				apiQuestInfo.SendRequest((int)parts_body_area_select.SELECT_QUEST_TYPE, UserDataManager.gEventId, delegate
				{
					if (UserDataManager.instance._QuestOpened.area_list.areas.Length == 0)
					{
						DialogManager.OpenDialogOneButton("プレイ条件を満たしていません", "討伐イベントは\nシナリオクエスト第１章クリアで\nアンロックされます。", "OK", delegate
						{
							SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
							DialogManager.Close();
						}, delegate
						{
							SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
							DialogManager.Close();
						});
					}
					else
					{
						SingletonMonoBehaviour<TownUIManager>.instance.GoToOther("UIAreaQuestSelect", "UIEvent", null, delegate
						{
							// Runs after the screen change and uses the body cached in
							// OnUpdateFirstRun.
							this._UIAreaQuestSelect.SetWorldMap();
						});
					}
				}, delegate
				{
					SingletonExecInEdit<SceneManager>.instance._FadeControl.FadeIn(0.3f, delegate
					{
					}, true, true);
					SingletonMonoBehaviour<TownUIManager>.instance.Close(false);
					DialogManager.OpenDialogOneButton("ミッションクエスト", "開催中のクエストはありません。\n次回の開催をお待ち下さい。", "OK", delegate
					{
						SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
						DialogManager.Close();
					}, delegate
					{
						SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
						DialogManager.Close();
					});
				});
			}, false, false);
		}
		else
		{
			this._SwitcherRootDic["swt_Quest"].Activate("close_Quest");
		}
		// Loads the event's lottery button image, and a click opens the lottery screen preset to
		// this event's lottery id.
		if (lotteryOpen)
		{
			this._GachaButtonImage.SetImagePath(UserDataManager.gMEventInfo.gacha_image);
			this._GachaButtonImage.LoadStart(null);
			this._SwitcherRootDic["swt_Gatya"].Activate("btn_Gatya");
			this._UIButtonDic["btn_Gatya"].SetOnClick(delegate
			{
				SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.5f);
				// nowEventGachaId is captured when the panel is built, so a later change to
				// gMEventInfo doesn't alter this target.
				Panel_Gacha.ViewGachaId = nowEventGachaId;
				SingletonMonoBehaviour<TownUIManager>.instance.GoToOther("UIGacha", "UIEvent", null, null);
			}, false, false);
		}
		else
		{
			this._SwitcherRootDic["swt_Gatya"].Activate("close_Gatya");
		}
		this._UILabelDic["lbl_Lanking"].text = UserDataManager.gMEventInfo.ranking_name;
		// Ranking and exchange each set a static mode on their target body before switching
		// screens, then register a back button that returns to UIEvent.
		this._UIButtonDic["btn_Lanking"].SetOnClick(delegate
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.5f);
			parts_body_ranking.gMode = parts_body_ranking.Mode.event_ranking;
			SingletonMonoBehaviour<TownUIManager>.instance.GoToOther("UIRanking", "UIEvent", null, null);
			parts_ranking_l_event.SetBackButton(delegate
			{
				SingletonMonoBehaviour<TownUIManager>.instance.GoToOther("UIEvent", null, delegate
				{
				}, null);
			});
		}, false, false);
		this._UILabelDic["lbl_Exchenge"].text = UserDataManager.gMEventInfo.point_shop_name;
		this._UIButtonDic["btn_Exchenge"].SetOnClick(delegate
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.5f);
			parts_body_reward.gMode = parts_body_reward.Mode.event_medal_reward;
			SingletonMonoBehaviour<TownUIManager>.instance.GoToOther("UIReward", "UIEvent", null, null);
			parts_ranking_l_event.SetBackButton(delegate
			{
				SingletonMonoBehaviour<TownUIManager>.instance.GoToOther("UIEvent", null, delegate
				{
				}, null);
			});
		}, false, false);
		this._UIButtonDic["btn_Help"].SetOnClick(delegate
		{
			SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
			// The page path is the event's help_url with a leading slash added.
			SingletonMonoBehaviour<WebView>.instance.OpenPage("/" + UserDataManager.gMEventInfo.help_url, null);
		}, false, false);
	}
}
