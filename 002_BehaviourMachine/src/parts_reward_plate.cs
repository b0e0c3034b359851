/*
 * Displays one reward row in a scrolled list and, for medal exchange, runs the exchange flow.
 * Substantiate takes one of four reward-info records, stores it, loads its reward rows and shows
 * up to seven commodity icons. The parent object's name picks the frame colour, and the static
 * parts_reward_plate_list.gMode picks the title, button and stamp handling. Title labels are
 * filled by zero-delay callbacks to the Set...Title helpers, which read _Mode and the stored
 * record. While an exchange record is held, Update re-checks medal holdings and the exchange count
 * every frame to enable or disable the exchange button.
 */
using System.Linq;

public class parts_reward_plate : UINewScrollElementParts
{
	/// <summary>
	/// Kind of record last passed to Substantiate; the title helpers switch on it to know which
	/// stored record to read.
	/// </summary>
	public enum Mode
	{
		event_ranking,
		event_exchange,
		normal_ranking,
		normal_achievemnt,
	}

	public parts_reward_plate_title_exchange _parts_reward_plate_title_exchange;
	public parts_reward_plate_title_contribute _parts_reward_plate_title_contribute;
	public parts_reward_plate_title_rank _parts_reward_plate_title_rank;

	/// <summary>
	/// Only the field matching the latest Substantiate argument is assigned and none is cleared, so
	/// a reused plate can still hold an earlier record, and Update acts whenever the exchange
	/// record is non-null.
	/// </summary>
	MEventRankingInfo _MEventRankingInfo;
	MEventExchangeInfo _MEventExchangeInfo;
	MNormalRankingInfo _MNormalRankingInfo;
	MNormalAchievementInfo _MNormalAchievementInfo;

	public Mode _Mode;

	/// <summary>
	/// Stamp shown once a limited exchange is used up or today's battle points reach the
	/// achievement requirement; Substantiate hides it first.
	/// </summary>
	public UnityEngine.GameObject _GetStamp;

	/// <summary>
	/// Filled once, on the first Substantiate, with the seven icon parts named parts_all_icon_0 to
	/// parts_all_icon_6.
	/// </summary>
	public System.Collections.Generic.List<parts_all_icon> _parts_all_iconList = new System.Collections.Generic.List<parts_all_icon>();

	/// <summary>
	/// Unlimited (limit 0): enabled when held medals are at least the cost. Limited: the used count
	/// must also be below the limit, so limit 3, used 3 and 10 medals against a cost of 5 stays
	/// disabled. Holding no medal item disables the button in both cases.
	/// </summary>
	private void Update()
	{
		if(_MEventExchangeInfo != null && UserDataManager.gMEventInfo != null)
		{
			TUserItem tUserItem = UserDataManager.instance.GetTUserItem(UserDataManager.gMEventInfo.event_medal_id);
			int usedCount = UserDataManager.GetRewardExchangedCount(_MEventExchangeInfo.event_id, _MEventExchangeInfo.reward_id);
			int maxCount = _MEventExchangeInfo.exchange_limit;

			//* 回数制限なしのとき
			if(_MEventExchangeInfo.exchange_limit == 0)
			{
				if(null == tUserItem)
				{
					UIButtonExtension.SetDisable(_UIButtonDic["btn_exchenge"], true);
					return;
				}

				if(tUserItem.num < _MEventExchangeInfo.points)
				{
					UIButtonExtension.SetDisable(_UIButtonDic["btn_exchenge"], true);
				}
				else
				{
					UIButtonExtension.SetDisable(_UIButtonDic["btn_exchenge"], false);
				}
			}
			//* 回数制限ありのとき
			else
			{
				if(null == tUserItem)
				{
					UIButtonExtension.SetDisable(_UIButtonDic["btn_exchenge"], true);
					return;
				}

				if(tUserItem.num >= _MEventExchangeInfo.points && maxCount > usedCount)
				{
					UIButtonExtension.SetDisable(_UIButtonDic["btn_exchenge"], false);
				}
				else
				{
					UIButtonExtension.SetDisable(_UIButtonDic["btn_exchenge"], true);
				}
			}
		}
	}

	public override void Substantiate(System.Object aObj)
	{
		_GetStamp.SetActive(false);

		if(_parts_all_iconList.Count == 0)
		{
			for(int i = 0; i < 7; ++i)
			{
				_parts_all_iconList.Add(GetParts<parts_all_icon>("parts_all_icon_" + i.ToString()));
			}
		}

		System.Collections.Generic.IList<MEventRewards> mEventRewardsList = null;
		System.Collections.Generic.IList<MNormalRewards> mNormalRewardsList = null;

		// Event records look rewards up by event id and reward id, while the normal branch below
		// uses the reward id only. An argument of any other type loads nothing and leaves the
		// icons as they were.
		if(aObj is MEventExchangeInfo || aObj is MEventRankingInfo)
		{
			if(aObj is MEventExchangeInfo)
			{
				_MEventExchangeInfo = aObj as MEventExchangeInfo;
				mEventRewardsList = DatabaseHelper.GetMEventRewards(_MEventExchangeInfo.event_id, _MEventExchangeInfo.reward_id);
				_Mode = Mode.event_exchange;
			}

			if(aObj is MEventRankingInfo)
			{
				_MEventRankingInfo = aObj as MEventRankingInfo;
				mEventRewardsList = DatabaseHelper.GetMEventRewards(_MEventRankingInfo.event_id, _MEventRankingInfo.reward_id);
				_Mode = Mode.event_ranking;
			}

			// Icon i shows reward row i and the remaining slots are hidden, so three rewards light
			// icons 0 to 2 and hide 3 to 6; rows past the seventh are not shown.
			for(int i = 0; i < 7; ++i)
			{
				if(i < mEventRewardsList.Count)
				{
					_parts_all_iconList[i].gameObject.SetActive(true);
					_parts_all_iconList[i].SetCommodity(mEventRewardsList[i].commodity_type, mEventRewardsList[i].commodity_id, "x " + mEventRewardsList[i].commodity_num.ToString());
				}
				else
				{
					_parts_all_iconList[i].gameObject.SetActive(false);
				}
			}
		}

		if(aObj is MNormalRankingInfo || aObj is MNormalAchievementInfo)
		{
			if(aObj is MNormalRankingInfo)
			{
				_MNormalRankingInfo = aObj as MNormalRankingInfo;
				mNormalRewardsList = DatabaseHelper.GetMNormalRewards(_MNormalRankingInfo.reward_id);
				_Mode = Mode.normal_ranking;
			}

			if(aObj is MNormalAchievementInfo)
			{
				_MNormalAchievementInfo = aObj as MNormalAchievementInfo;
				mNormalRewardsList = DatabaseHelper.GetMNormalRewards(_MNormalAchievementInfo.reward_id);
				_Mode = Mode.normal_achievemnt;
			}

			for(int i = 0; i < 7; ++i)
			{
				if(i < mNormalRewardsList.Count)
				{
					_parts_all_iconList[i].gameObject.SetActive(true);
					_parts_all_iconList[i].SetCommodity(mNormalRewardsList[i].commodity_type, mNormalRewardsList[i].commodity_id, "x " + mNormalRewardsList[i].commodity_num.ToString());
				}
				else
				{
					_parts_all_iconList[i].gameObject.SetActive(false);
				}
			}
		}

		// A parent named "0" gets the gold frame, "1" silver, and any other name the other frame;
		// the Set...Title helpers repeat this mapping with bronze for the rest.
		if(transform.parent.name == "0")
		{
			_SwitcherRootDic["swt_flame"].Activate("flame_Gold");
		}
		else if(transform.parent.name == "1")
		{
			_SwitcherRootDic["swt_flame"].Activate("flame_Shilver");
		}
		else
		{
			_SwitcherRootDic["swt_flame"].Activate("flame_Other");
		}

		// Branches on the list-wide mode, not on _Mode; the medal case reads _MEventExchangeInfo,
		// so it expects an exchange record to have been passed.
		switch(parts_reward_plate_list.gMode)
		{
			case parts_reward_plate_list.Mode.event_medal_reward:
				_SwitcherRootDic["swt_title"].Activate("exchange");
				this.WaitThenCallbackRoutine(0f,()=>
				{
					SetExchangeTitle();
				});

				// The medal's master item supplies the name shown in the confirm dialog; the
				// user's item is null when none are held, which disables the button below.
				MItem mItemMedal = DatabaseHelper.GetMItem(UserDataManager.gMEventInfo.event_medal_id);
				TUserItem tUserItemMedal = UserDataManager.instance.GetTUserItem(UserDataManager.gMEventInfo.event_medal_id);

				_UIButtonDic["btn_exchenge"].gameObject.SetActive(true);

				// Exactly one branch applies. With a limit of 0 the first test, 0 > count, fails
				// for any non-negative count, so unlimited rewards fall to the second branch; too
				// few medals or a used-up limit disables the button.
				if(null != tUserItemMedal)
				{
					//* 回数制限ありのとき
					if(tUserItemMedal.num >= _MEventExchangeInfo.points && _MEventExchangeInfo.exchange_limit > UserDataManager.GetRewardExchangedCount(_MEventExchangeInfo.event_id, _MEventExchangeInfo.reward_id))
					{
						UIButtonExtension.SetDisable(_UIButtonDic["btn_exchenge"], false);
						// On click: play a sound, then open the confirm dialog with the medal
						// name, cost, limit, rewards and current count. Its OK sends the exchange
						// request; on success the reward body, title, stamp and present label are
						// refreshed before a success dialog whose two callbacks both close it.
						UIButtonExtension.SetOnClick(_UIButtonDic["btn_exchenge"],()=>
						{
							SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
							DialogManager.OpenMedalExchangeConfirm
							(
								mItemMedal.name,
								_MEventExchangeInfo.points,
								_MEventExchangeInfo.exchange_limit,
								mEventRewardsList,
								()=>
								{
									SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
									var apiExchangerShopExchange = new ApiExchangerShopExchange();
									apiExchangerShopExchange.SendRequest(UserDataManager.gEventId, _MEventExchangeInfo.reward_id, ()=>
										{
											parts_body_reward.instance.SetModeEventMedalReward();
											SetExchangeTitle();

											// The count is read again in the success callback, so
											// with limit 3 the third exchange brings it to 3 and
											// stamps and disables the plate at once.
											if(_MEventExchangeInfo.exchange_limit <= UserDataManager.GetRewardExchangedCount(_MEventExchangeInfo.event_id, _MEventExchangeInfo.reward_id))
											{
												_GetStamp.SetActive(true);
												UIButtonExtension.SetDisable(_UIButtonDic["btn_exchenge"], true);
											}
											SingletonMonoBehaviour<PresentTownLabel>.instance.UpdatePresentTownLabel();
											DialogManager.OpenDialogOneButton
											(
												"交換成功",
												"メダルを景品に交換しました。",
												"OK",
												()=>
												{
													SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
													DialogManager.Close();
												},
												()=>
												{
													SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
													DialogManager.Close();
												}
											);
										},
										null
									);
								},
								UserDataManager.GetRewardExchangedCount(_MEventExchangeInfo.event_id, _MEventExchangeInfo.reward_id)
							);
						},
						false);
					}
					//* 回数制限無しのとき
					else if(tUserItemMedal.num >= _MEventExchangeInfo.points && _MEventExchangeInfo.exchange_limit == 0)
					{
						// The unlimited path passes 0 as the exchanged count and, after success,
						// does no title refresh or stamp check.
						UIButtonExtension.SetDisable(_UIButtonDic["btn_exchenge"], false);
						UIButtonExtension.SetOnClick
						(
							_UIButtonDic["btn_exchenge"],
							()=>
							{
								SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
								DialogManager.OpenMedalExchangeConfirm
								(
									mItemMedal.name,
									_MEventExchangeInfo.points,
									_MEventExchangeInfo.exchange_limit,
									mEventRewardsList,
									()=>
									{
										SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
										var apiExchangerShopExchange = new ApiExchangerShopExchange();
										apiExchangerShopExchange.SendRequest(UserDataManager.gEventId, _MEventExchangeInfo.reward_id,()=>
											{
												parts_body_reward.instance.SetModeEventMedalReward();
												SingletonMonoBehaviour<PresentTownLabel>.instance.UpdatePresentTownLabel();
												DialogManager.OpenDialogOneButton
												(
													"交換成功",
													"メダルを景品に交換しました。",
													"OK",
													()=>
													{
														SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
														DialogManager.Close();
													},
													()=>
													{
														SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
														DialogManager.Close();
													}
												);
											},
											null
										);
									},
									0
								);
							},
							false
						);
					}
					else
					{
						// The stamp appears only when a nonzero limit is used up; with too few
						// medals the button is just disabled.
						if(_MEventExchangeInfo.exchange_limit != 0 && _MEventExchangeInfo.exchange_limit <= UserDataManager.GetRewardExchangedCount(_MEventExchangeInfo.event_id, _MEventExchangeInfo.reward_id))
						{
							_GetStamp.SetActive(true);
						}

						UIButtonExtension.SetDisable(_UIButtonDic["btn_exchenge"], true);
					}
				}
				else
				{
					UIButtonExtension.SetDisable(_UIButtonDic["btn_exchenge"], true);
				}
				break;

			// Ranking plates show a rank-range title and no exchange button.
			case parts_reward_plate_list.Mode.event_ranking_reward:
			case parts_reward_plate_list.Mode.normal_ranking_reward:
				_SwitcherRootDic["swt_title"].Activate("rank");
				this.WaitThenCallbackRoutine(0f, ()=>
				{
					SetRankingTitle();
				});
				_UIButtonDic["btn_exchenge"].gameObject.SetActive(false);
				break;

			case parts_reward_plate_list.Mode.normal_achievement_reward:
				_SwitcherRootDic["swt_title"].Activate("contribute");

				this.WaitThenCallbackRoutine(0f, ()=>
				{
					SetAchievemntTitle();
				});

				// The achievement counts as met once today's multibattle point total reaches the
				// record's points, e.g. 120 against 100 stamps the plate.
				if(UserDataManager.instance.GetTodayMultibattlePoint() >= _MNormalAchievementInfo.points)
				{
					_GetStamp.SetActive(true);
				}

				_UIButtonDic["btn_exchenge"].gameObject.SetActive(false);
				break;
		}
	}
	/// <summary>
	/// Fetches the title part on first use and maps the parent name to a frame. It then uses the
	/// no-limit label when exchange_limit is 0 and the used/limit counter otherwise.
	/// </summary>
	private void SetExchangeTitle()
	{
		if(null == _parts_reward_plate_title_exchange)
		{
			_parts_reward_plate_title_exchange = GetParts<parts_reward_plate_title_exchange>("parts_reward_plate_title_exchange");
		}

		parts_reward_plate_title_exchange.FrameMode frameMode;

		if(transform.parent.name == "0")
		{
			frameMode = parts_reward_plate_title_exchange.FrameMode.gold;
		}
		else if(transform.parent.name == "1")
		{
			frameMode = parts_reward_plate_title_exchange.FrameMode.silver;
		}
		else
		{
			frameMode = parts_reward_plate_title_exchange.FrameMode.bronze;
		}

		if(_MEventExchangeInfo.exchange_limit == 0)
		{
			_parts_reward_plate_title_exchange.SetLabel(frameMode, _MEventExchangeInfo.points);
		}
		else
		{
			_parts_reward_plate_title_exchange.SetLabel(frameMode, _MEventExchangeInfo.points, UserDataManager.GetRewardExchangedCount(_MEventExchangeInfo.event_id, _MEventExchangeInfo.reward_id), _MEventExchangeInfo.exchange_limit);
		}
	}

	/// <summary>
	/// Only the ranking modes fill the label, using the stored record's from/to bounds; other modes
	/// leave it untouched.
	/// </summary>
	private void SetRankingTitle()
	{
		if(null == _parts_reward_plate_title_rank)
		{
			_parts_reward_plate_title_rank = GetParts<parts_reward_plate_title_rank>("parts_reward_plate_title_rank");
		}

		parts_reward_plate_title_rank.FrameMode frameMode;

		if(transform.parent.name == "0")
		{
			frameMode = parts_reward_plate_title_rank.FrameMode.gold;
		}
		else if(transform.parent.name == "1")
		{
			frameMode = parts_reward_plate_title_rank.FrameMode.silver;
		}
		else
		{
			frameMode = parts_reward_plate_title_rank.FrameMode.bronze;
		}

		switch(_Mode)
		{
			case Mode.event_ranking:
				_parts_reward_plate_title_rank.SetLabel(frameMode, _MEventRankingInfo.from, _MEventRankingInfo.to);
				break;

			case Mode.event_exchange:
				break;
				
			case Mode.normal_ranking:
				_parts_reward_plate_title_rank.SetLabel(frameMode, _MNormalRankingInfo.from, _MNormalRankingInfo.to);
				break;
				
			case Mode.normal_achievemnt:
				break;
		}
	}

	/// <summary>
	/// Only the normal achievement mode fills the label, using the required points.
	/// </summary>
	private void SetAchievemntTitle()
	{
		if(null == _parts_reward_plate_title_contribute)
		{
			_parts_reward_plate_title_contribute = GetParts<parts_reward_plate_title_contribute>("parts_reward_plate_title_contribute");
		}

		parts_reward_plate_title_contribute.FrameMode frameMode;
		
		if(transform.parent.name == "0")
		{
			frameMode = parts_reward_plate_title_contribute.FrameMode.gold;
		}
		else if(transform.parent.name == "1")
		{
			frameMode = parts_reward_plate_title_contribute.FrameMode.silver;
		}
		else
		{
			frameMode = parts_reward_plate_title_contribute.FrameMode.bronze;
		}

		switch(_Mode)
		{
			case Mode.event_ranking:
				break;
				
			case Mode.event_exchange:
				break;

			case Mode.normal_ranking:
				break;
				
			case Mode.normal_achievemnt:
				_parts_reward_plate_title_contribute.SetLabel(frameMode, _MNormalAchievementInfo.points);
				break;
		}	
	}
}
