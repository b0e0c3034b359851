/*
 * Drives the area-selection list of the quest screen: it builds one plate per selectable area,
 * slides the plates in, and hands the chosen area on to the quest-selection body. AwakeRun caches
 * references, OnEnableRun shows one-time help dialogs, and OnUpdateFirstRun sets callbacks, layout
 * and the difficulty buttons. OnUpdateFirstRun sets areaSelectState to init on the first pass
 * after Awake, and each finished difficulty fade does the same. UpdateRun then runs InitAreaButton
 * once and auto-selects the first plate through SetDescription. The selection, quest type,
 * difficulty and first-pass flag are static, so they carry over between instances and visits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class parts_body_area_select : UIParts2
{
	/// <summary>
	/// Duration in seconds of every alpha fade here, and the starting stagger delay between plate
	/// slides.
	/// </summary>
	private const float MOVE_DISTANCE_TIME = 0.1f;

	public parts_area_description area_description;

	//クエストタイプに応じたエリアバルーンのセット先。予定。いまはarea_description
	public parts_arena_description arena_description;

	/// <summary>
	/// クエストエリアのUI。
	/// </summary>
	private UIAreaQuestSelect uiAreaQuestSelect;

	/// <summary>
	/// init asks UpdateRun to rebuild the plates on its next call; UpdateRun sets it back to none
	/// first, so each request builds only once.
	/// </summary>
	private enum AreaSelectState
	{
		none,
		init,
		end
	}

	/// <summary>
	/// Set by SetDescription from the chosen area; when it is 0 the description balloons and the
	/// decide button are left unchanged.
	/// </summary>
	public static int selectAreaId;

	/// <summary> 選択したエリア </summary>
	public static MQuestArea selectMQuestArea;

	/// <summary> エリア名 </summary>
	public static string SELECT_AREA_NAME;

	/// <summary> クエスト種類 </summary>
	public static QuestType SELECT_QUEST_TYPE;

	/// <summary> NORMAL / HARD 切り替え部分 </summary>
	public UIWidget normalHardWidget;
	public UIPanel uiPanel;

	public UnityEngine.GameObject difficultButtons;

	/// <summary>
	/// Plates created by the last InitAreaButton run, in creation order; every slide and reset
	/// method walks this list, and index 0 supplies the home X.
	/// </summary>
	public static List<parts_area> areas = new List<parts_area>(); // エリアボタンのList

	//エリア選択バフの最後に選択していたエリアタイプ。
	public static int BUFF_AREA_TYPE = 999;
	private parts_metal_coming partsMetalComing;

	private AreaSelectState areaSelectState;

	private List<Areas> openAreaList;
	/// <summary>
	/// Static, so the last NORMAL/HARD choice survives leaving and reopening the screen; AwakeRun
	/// does not reset it.
	/// </summary>
	private static Difficult difficult = Difficult.normal;

	public Info[] metalEventInfo;
	/// <summary>
	/// False until the first OnUpdateFirstRun after Awake, which clears the list, requests a build
	/// and fades in before setting it true.
	/// </summary>
	public static bool AREA_SELECT_FIRST_FLAG = false;

	private ScrollController scrollController;
	/// <summary>
	/// Areas of the current quest type from the database; filled in OnUpdateFirstRun for event
	/// quests and in InitAreaButton for the other types.
	/// </summary>
	private List<MQuestArea> _AreaList;
	/// <summary>
	/// First plate and area created by InitAreaButton; UpdateRun selects them automatically so a
	/// description shows without a click.
	/// </summary>
	private MQuestArea firstMQuestArea;
	private parts_area firstAreaParts;

	private float animationTime = 0.2f;
	private LeanTweenType tweenType = LeanTweenType.easeOutCubic;

	/// <summary>
	/// Runs before OnUpdateFirstRun, so the references and the reset flag are ready when the list
	/// is first set up.
	/// </summary>
	protected override void AwakeRun()
	{
		base.AwakeRun();

		//初期位置を表示されないように下げる
		normalHardWidget.alpha = 0;

		// Forces the next OnUpdateFirstRun to take its first-pass branch.
		AREA_SELECT_FIRST_FLAG = false;

		if (uiAreaQuestSelect == null)
		{
			uiAreaQuestSelect =
				SingletonMonoBehaviour<TownUIManager>.instance.GetBodyManager(
					"UIAreaQuestSelect").GetComponent<UIAreaQuestSelect>();
		}
        if(partsMetalComing == null)
        {
            partsMetalComing = GetParts<parts_metal_coming>("parts_metal_coming");
        }
        partsMetalComing.gameObject.SetActive(false);
        
        // The transitions below handle the scroll position and panel alpha themselves, through
        // ResetPosition and uiPanel.alpha.
        scrollController = _ScrollControllerDic["scr_area_select"];
        scrollController.noResetPosition = true;
        scrollController.noUIPanelAlphaControll = true;
	}

	/// <summary>
	/// Each help dialog opens only while its PlayerPrefs key is still 0 and the key is then set to
	/// 1, so every help shows once per device; Save runs on every enable, even when nothing
	/// changed.
	/// </summary>
	protected override void OnEnableRun()
	{
		base.OnEnableRun();

		// Helpダイアログを開く
		switch (SELECT_QUEST_TYPE)
		{
			case QuestType.normal:
				if (PlayerPrefs.GetInt("SCENARIO_QUEST_HELP", 0) == 0)
				{
					DialogManager.OpenScenarioQuestHelp();

					PlayerPrefs.SetInt("SCENARIO_QUEST_HELP", 1);
				}

				break;
			case QuestType.weekly:
				if (PlayerPrefs.GetInt("LIMIT_QUEST_HELP", 0) == 0)
				{
					DialogManager.OpenLimitQuestHelp();

					PlayerPrefs.SetInt("LIMIT_QUEST_HELP", 1);
				}

				break;
			case QuestType.mission:
				if (PlayerPrefs.GetInt("MISSION_HELP", 0) == 0)
				{
					DialogManager.OpenMissionHelp1();

					PlayerPrefs.SetInt("MISSION_HELP", 1);
				}

				break;
			default:
				break;
		}
		PlayerPrefs.Save();
	}

	protected override void OnDisableRun()
	{
		base.OnDisableRun();

		//初期位置を表示されないように下げる
		normalHardWidget.alpha = 0;
        
		SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(this.gameObject, false);
	}

	public void AreaUIDestruct()
	{
		if (area_description.gameObject.activeSelf)
		{
			area_description.gameObject.SetActive(false);
		}
		if (arena_description.gameObject.activeSelf)
		{
			arena_description.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Sets the back and close callbacks for the quest type, the panel layout and the difficulty
	/// buttons, then shows or hides the metal banner.
	/// </summary>
	protected override void OnUpdateFirstRun()
	{
		base.OnUpdateFirstRun();

		// Eventクエストのホバー時にイベントクエが閉じないように
		if (SELECT_QUEST_TYPE == QuestType.eventQuest)
		{
			// Event quests never go through InitAreaButton, so their area list is built here;
			// UpdateRun reads _AreaList[0] from it.
			IList<MQuestArea> mQuestAreaList = DatabaseHelper.GetQuestAreas();
			_AreaList = new List<MQuestArea>();
			foreach (MQuestArea m in mQuestAreaList)
			{
				if (m.type == (Int32) SELECT_QUEST_TYPE)
				{
					_AreaList.Add(m);
				}
			}

			// Back returns to the UIEvent screen and closes the world map only after that move
			// completes.
			SingletonMonoBehaviour<TownUIManager>.instance.SetBackButton(
				() =>
				{
					SingletonMonoBehaviour<TownUIManager>.instance.GoToOther(
						"UIEvent",
						string.Empty,
						null,
						() =>
						{
							uiAreaQuestSelect.CloseWorldMapRoot();
							uiAreaQuestSelect.ResetIconScale();
						});
				});
			SingletonMonoBehaviour<TownUIManager>.instance.SetOnCloseAll(
				() =>
				{
					uiAreaQuestSelect.CloseWorldMapRoot();
					uiAreaQuestSelect.ResetIconScale();
					SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();
                });
		}
		else
		{
			SingletonMonoBehaviour<TownUIManager>.instance.SetOnCloseAll(
				() =>
				{
					uiAreaQuestSelect.ResetIconScale();
					uiAreaQuestSelect.CloseWorldMapRoot();
				});
		}

		if (area_description == null)
		{
			area_description = GetComponentInChildren<parts_area_description>();
		}

		if (arena_description == null)
		{
			arena_description = GetComponentInChildren<parts_arena_description>();
		}

		// A quest type that differs from the one shown last time empties the old plates before the
		// type is remembered.
		if ((Int32) SELECT_QUEST_TYPE != BUFF_AREA_TYPE && AREA_SELECT_FIRST_FLAG == false)
		{
			// 一度Clearして最初から始める
			_ScrollControllerDic["scr_area_select"].Clear();
			BUFF_AREA_TYPE = (Int32) SELECT_QUEST_TYPE;
		}

		//地名などが重なるのを防ぐ
		AreaUIDestruct();

		uiPanel.gameObject.GetComponent<UIScrollView>().ResetPosition();

		openAreaList = new List<Areas>();
		// エリア一覧取得したぞ
		openAreaList.AddRange(UserDataManager.instance._QuestOpened.area_list.areas);

		// First pass only: requests a build, which UpdateRun performs on its next call, and fades
		// the scene in.
		if (AREA_SELECT_FIRST_FLAG == false)
		{
			areaSelectState = AreaSelectState.init;

			_ScrollControllerDic["scr_area_select"].Clear();

			// 最初に扉を開けていない時
			SingletonExecInEdit<SceneManager>.instance._FadeControl.FadeIn(
				0.3f,
				() => { }, true, false);
			AREA_SELECT_FIRST_FLAG = true;
		}

		SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();

		// Without the difficulty row the list is moved up to y 50 and its clip area grows to a
		// height of 474.2, centred at -69.1; this is applied after a wait of 1, and the normal
		// branch below uses y 0 and a height of 400 instead.
		if (SELECT_QUEST_TYPE != QuestType.normal)
		{
			difficultButtons.SetActive(false);

			CoroutineExtensions.WaitThenCallbackRoutine(
				SingletonExecInEditNoUpdate<GameCoreRoot>.instance,
				1,
				() =>
				{
					uiPanel.gameObject.transform.parent.localPosition =
						new UnityEngine.Vector3(uiPanel.gameObject.transform.parent.localPosition.x, 50);
					uiPanel.baseClipRegion = new UnityEngine.Vector4(226.36F, -69.1F, 901F, 474.2F);
				});
		}
		else if (SELECT_QUEST_TYPE == QuestType.normal)
		{
			// NORMAL / HARD の表示
			SetNormalHardFeed(true);

			difficultButtons.SetActive(true);

			uiPanel.gameObject.transform.parent.localPosition =
				new UnityEngine.Vector3(uiPanel.gameObject.transform.parent.localPosition.x, 0);
			uiPanel.baseClipRegion = new UnityEngine.Vector4(226.36F, -45.8F, 901F, 400F);

			// NORMAL / HARD の切り替えボタンを表示
			_UIButtonDic["btn_normal_off"].SetOnClick(
				() =>
				{
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3, 0f, false, -1, 0.05f);

					LeanTween.value(
						gameObject,
						new Action<float>(
							(val) => uiPanel.alpha = val), 1,
						0,
						MOVE_DISTANCE_TIME).setOnComplete(
						() =>
						{
							_ScrollControllerDic["scr_area_select"].Clear();
							difficult = (Difficult.normal);
							areaSelectState = AreaSelectState.init;

							_SwitcherRootDic["btn_normal_root"].Activate("btn_normal_on");
							_SwitcherRootDic["btn_hard_root"].Activate("btn_hard_off");
						});
				});
			// Same sequence as the NORMAL button, storing HARD instead.
			_UIButtonDic["btn_hard_off"].SetOnClick(
				() =>
				{
					SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3, 0f, false, -1, 0.05f);

					LeanTween.value(
						gameObject,
						new Action<float>(
							(val) => uiPanel.alpha = val), 1,
						0,
						MOVE_DISTANCE_TIME).setOnComplete(
						() =>
						{
							_ScrollControllerDic["scr_area_select"].Clear();
							difficult = (Difficult.hard);
							areaSelectState = AreaSelectState.init;

							_SwitcherRootDic["btn_normal_root"].Activate("btn_normal_off");
							_SwitcherRootDic["btn_hard_root"].Activate("btn_hard_on");
						});
					;
				});

			// Delayed by a frame before the switcher states are set.
			StartCoroutine(Util.WaitFrame(
				() =>
				{
					SetHardButton();
				}));
		}

		// The banner shows only when the server sent at least one info entry, and it counts down
		// to the first entry.
		metalEventInfo = UserDataManager.instance._QuestOpened.info;
        
        if(metalEventInfo != null && metalEventInfo.Length >= 1)
        {
            partsMetalComing.gameObject.SetActive(true);
            
            //ここでメタル時間タイマーセットする。
            partsMetalComing.SetTimeLabel(metalEventInfo[0]);
        }
        else
        {
            partsMetalComing.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// area_type_param 1 from the server unlocks HARD; in the NORMAL state a locked HARD button
	/// shows its "No" face, while in the HARD state both faces are set without checking the flag.
	/// </summary>
	public void SetHardButton()
	{
		Boolean hardOpenFlag = false;

		if (UserDataManager.instance._QuestOpened.area_list.area_type_param == 1)
		{
			hardOpenFlag = true;
		}

		if (difficult == Difficult.normal)
		{
			_SwitcherRootDic["btn_normal_root"].Activate("btn_normal_on");

			_SwitcherRootDic["btn_hard_root"].Activate("btn_hard_off");

			if (hardOpenFlag)
			{
				_SwitcherRootDic["btn_hard_root"].Activate("btn_hard_off");
			}
			else
			{
				_SwitcherRootDic["btn_hard_root"].Activate("btn_hard_No");
			}
		}
		else if (difficult == Difficult.hard)
		{
			_SwitcherRootDic["btn_normal_root"].Activate("btn_normal_off");

			_SwitcherRootDic["btn_hard_root"].Activate("btn_hard_on");
		}
	}

	/// <summary>
	/// Performs the build that areaSelectState requests.
	/// </summary>
	protected override void UpdateRun()
	{
		base.UpdateRun();

		switch (areaSelectState)
		{
			case AreaSelectState.none:
				break;

			case AreaSelectState.init:

				// Cleared before building so a rebuild runs once per request.
				areaSelectState = AreaSelectState.none;

				if (SELECT_QUEST_TYPE != QuestType.eventQuest)
				{
					SingletonMonoBehaviour<TownUIManager>.instance.HideExecButton();

					InitAreaButton();

					if (firstMQuestArea != null)
					{
						SetDescription(firstMQuestArea);
						
						if (firstAreaParts != null)
						{
							firstAreaParts.SetYesSelectBg();
						}
					}
				}
				else
				{
					// Event quests skip the plates and describe the first area at once, which also
					// opens quest selection; _AreaList must not be empty here.
					MQuestArea mQuestArea = _AreaList[0];
					SetDescription(mQuestArea);
				}

				break;

			case AreaSelectState.end:

				break;

			default:
				break;
		}
	}

	/// <summary>
	/// Also handed to every plate through SetAreaName, so a click on a plate runs this with that
	/// plate's area. It updates the static selection and the stored location id, shows the area
	/// balloon, or the arena balloon for arena quests, and then either opens quest selection (event
	/// quests) or installs the decide button.
	/// </summary>
	public void SetDescription(MQuestArea mQuestArea)
	{
		uiAreaQuestSelect.SetSelectAreaSymbol(mQuestArea.location_id, false);

		MQuestLocation mQuestLocation = DatabaseHelper.GetQuestLocationName(mQuestArea.location_id);
		selectAreaId = mQuestArea.id;
		selectMQuestArea = mQuestArea;
		UserDataManager._SelectLocationId = mQuestArea.location_id;
		SELECT_AREA_NAME = mQuestLocation.location_name;

		if (selectAreaId != 0)
		{
			if (SELECT_QUEST_TYPE != QuestType.arena)
			{
				area_description.gameObject.SetActive(true);
				arena_description.gameObject.SetActive(false);
				area_description.SetDescriotionLabel(mQuestArea.name, mQuestLocation.location_name, mQuestArea.about, false);
			}
			else
			{
				area_description.gameObject.SetActive(false);
				arena_description.gameObject.SetActive(true);
				arena_description.SetDescriotionLabel(mQuestArea.name, mQuestLocation.location_name, mQuestArea.about, false);
			}

			if (SELECT_QUEST_TYPE == QuestType.eventQuest)
			{
				UserDataManager._AreaId = selectAreaId; //エリアのidを保存
				//Openに移行
				SingletonMonoBehaviour<TownUIManager>.instance.GetBodyManager("UIAreaQuestSelect")
					._UIBodyDic["parts_body_quest_select"].Open(false);
			}
			else
			{
				// Deciding fades the NORMAL/HARD row (normal quests only) and the list, then
				// stores the area id, opens quest selection, pushes the plates 500 to the right
				// and hides this body's parent.
				SingletonMonoBehaviour<TownUIManager>.instance.SetExecButton(
					"決定",
					() =>
					{
						if (SELECT_QUEST_TYPE == QuestType.normal)
						{
							SetNormalHardFeed(false);
						}

						LeanTween.value(
							gameObject,
							new Action<float>(
								(val) => uiPanel.alpha = val), 1,
							0,
							MOVE_DISTANCE_TIME).setOnComplete(
							() =>
							{
								UserDataManager._AreaId = selectAreaId; //エリアのidを保存
								//Openに移行
								SingletonMonoBehaviour<TownUIManager>.instance.GetBodyManager("UIAreaQuestSelect")
									._UIBodyDic["parts_body_quest_select"].Open(false);

								ResetOutAreasPosition();
								this.transform.parent.gameObject.SetActive(false);
								SingletonMonoBehaviour<TownUIManager>.instance.SetRemoveBlocker();
							});
					});
			}
		}
	}

	/// <summary>
	/// true fades the NORMAL/HARD row in (alpha 0 to 1), false fades it out (1 to 0), each over 0.1
	/// s.
	/// </summary>
	public void SetNormalHardFeed(Boolean In)
	{
		if (In)
		{
			LeanTween.value(
				normalHardWidget.gameObject,
				new Action<float>(
					(val) => normalHardWidget.alpha = val), 0,
				1,
				MOVE_DISTANCE_TIME);
		}
		else
		{
			LeanTween.value(
				normalHardWidget.gameObject,
				new Action<float>(
					(val) => normalHardWidget.alpha = val), 1,
				0,
				MOVE_DISTANCE_TIME);
		}
	}

	/// <summary>
	/// Empties the static plate list and refills it for the current quest type and difficulty, then
	/// starts the slide-in.
	/// </summary>
	private void InitAreaButton()
	{
		areas.Clear();

		if (SELECT_QUEST_TYPE != QuestType.eventQuest)
		{
			IList<MQuestArea> mQuestAreaList = DatabaseHelper.GetQuestAreas();
			_AreaList = new List<MQuestArea>();
			foreach (MQuestArea m in mQuestAreaList)
			{
				if (m.type == (Int32) SELECT_QUEST_TYPE)
				{
					_AreaList.Add(m);
				}
			}
		}

		// Cleared so that a build creating no plate leaves nothing for UpdateRun to select.
		firstAreaParts = null;
		firstMQuestArea = null;
		Boolean firstCheck = false;
		
		// Weekly areas are chosen by server weekday, not by the opened-area list: type_param is
		// compared to the DayOfWeek value, where Sunday is 0 and Saturday is 6.
		if (SELECT_QUEST_TYPE == QuestType.weekly)
		{
			DayOfWeek dayOfWeek = ApiServerTime.DayOfWeek();

			foreach (MQuestArea m in _AreaList)
			{
				if (m.type_param == (Int32) dayOfWeek)
				{
					parts_area ui = _ScrollControllerDic["scr_area_select"].CreateScrollElement().GetComponent<parts_area>();
					
					if (firstCheck == false)
					{
						firstCheck = true;
						
						firstAreaParts = ui;
						firstMQuestArea = m;
					}

					areas.Add(ui);
					ui.SetAreaName(SetDescription, m, 1);
				}
			}

            InPlateTransition();
		}

		else
		{
			// Outer loop over opened areas, inner loop over the areas of this type, so plates
			// follow the server's opened order. Normal quests also require type_param 0 for NORMAL
			// or 1 for HARD, and only the first pointup entry is passed to a plate.
			foreach (Areas a in openAreaList)
			{
				for (Int32 j = 0; j < _AreaList.Count; j++)
				{
					if (difficult == Difficult.normal && SELECT_QUEST_TYPE == QuestType.normal)
					{
						if (a.area_id == _AreaList[j].id && _AreaList[j].type_param == 0)
						{
							parts_area ui = _ScrollControllerDic["scr_area_select"].CreateScrollElement().GetComponent<parts_area>();
							
							if (firstCheck == false)
							{
								firstCheck = true;
							
								firstAreaParts = ui;
								firstMQuestArea = _AreaList[j];
							}

							areas.Add(ui);

							if (a.pointup == null || a.pointup.Length == 0)
							{
								ui.SetAreaName(SetDescription, _AreaList[j],1);
							}
							else
							{
								ui.SetAreaName(SetDescription, _AreaList[j],1,a.pointup[0]);
							}
						}
					}
					else if (difficult == Difficult.hard && SELECT_QUEST_TYPE == QuestType.normal)
					{
						if (a.area_id == _AreaList[j].id && _AreaList[j].type_param == 1)
						{
							parts_area ui = _ScrollControllerDic["scr_area_select"].CreateScrollElement().GetComponent<parts_area>();
							
							if (firstCheck == false)
							{
								firstCheck = true;
							
								firstAreaParts = ui;
								firstMQuestArea = _AreaList[j];
							}

							areas.Add(ui);

							if (a.pointup == null || a.pointup.Length == 0)
							{
								ui.SetAreaName(SetDescription, _AreaList[j],1);
							}
							else
							{
								ui.SetAreaName(SetDescription, _AreaList[j],1,a.pointup[0]);
							}
						}
					}
					else if (SELECT_QUEST_TYPE == QuestType.eventQuest)
					{
						parts_area ui = _ScrollControllerDic["scr_area_select"].CreateScrollElement().GetComponent<parts_area>();
							
						if (firstCheck == false)
						{
							firstCheck = true;
							
							firstAreaParts = ui;
							firstMQuestArea = _AreaList[j];
						}

						areas.Add(ui);
						
						ui.SetAreaName(SetDescription, _AreaList[j],1);
					}
					else if (SELECT_QUEST_TYPE == QuestType.mission)
					{
						if (a.area_id == _AreaList[j].id)
						{
							parts_area ui = _ScrollControllerDic["scr_area_select"].CreateScrollElement().GetComponent<parts_area>();
							
							if (firstCheck == false)
							{
								firstCheck = true;
							
								firstAreaParts = ui;
								firstMQuestArea = _AreaList[j];
							}

							areas.Add(ui);

							if (a.pointup == null || a.pointup.Length == 0)
							{
								ui.SetAreaName(SetDescription, _AreaList[j],1);
							}
							else
							{
								ui.SetAreaName(SetDescription, _AreaList[j],1,a.pointup[0]);
							}
						}
					}
					else if (SELECT_QUEST_TYPE == QuestType.special)
					{
						if (a.area_id == _AreaList[j].id)
						{
							parts_area ui = _ScrollControllerDic["scr_area_select"].CreateScrollElement().GetComponent<parts_area>();
							
							if (firstCheck == false)
							{
								firstCheck = true;
							
								firstAreaParts = ui;
								firstMQuestArea = _AreaList[j];
							}

							areas.Add(ui);

							if (a.pointup == null || a.pointup.Length == 0)
							{
								ui.SetAreaName(SetDescription, _AreaList[j],1);
							}
							else
							{
								ui.SetAreaName(SetDescription, _AreaList[j],1,a.pointup[0]);
							}
						}
					}
					else if (SELECT_QUEST_TYPE == QuestType.arena)
					{
						if (a.area_id == _AreaList[j].id)
						{
							parts_area ui = _ScrollControllerDic["scr_area_select"].CreateScrollElement().GetComponent<parts_area>();
							
							if (firstCheck == false)
							{
								firstCheck = true;
							
								firstAreaParts = ui;
								firstMQuestArea = _AreaList[j];
							}

							areas.Add(ui);
							
							if (a.pointup == null || a.pointup.Length == 0)
							{
								ui.SetAreaName(SetDescription, _AreaList[j],1);
							}
							else
							{
								ui.SetAreaName(SetDescription, _AreaList[j],1,a.pointup[0]);
							}
						}
					}
				}
			}

            InPlateTransition();
		}
	}

	/// <summary>
	/// Blocks input and hides the list; after a wait of 3 it resets the scroll position, and after
	/// a wait of 4 it shows the list and starts the slide-in, hosted on GameCoreRoot rather than
	/// this component.
	/// </summary>
	public void InPlateTransition(System.Action action = null)
	{
        Debug.LogError("ResetPosition!!!!!!!!!!");

		SingletonExecInEdit<UiManager>.instance.SetBlocker(true, false);
		
		uiPanel.alpha = 0f;

		CoroutineExtensions.WaitThenCallbackRoutine(
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance,
			3,
			() =>
			{
				scrollController.ResetPosition();
			});
        
		CoroutineExtensions.WaitThenCallbackRoutine(
			SingletonExecInEditNoUpdate<GameCoreRoot>.instance,
			4,
			() =>
			{
				Debug.LogError("uipanel = 1!!!!!!!!!!!");
				
				uiPanel.alpha = 1f;
				
                if (action == null)
                {
                    SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(InPlatePositionX());
                }
                else
                {
                    SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(InPlatePositionX(action));
                }
			});
	}

    /// <summary>
    /// Slides all plates out to the right; action runs after the last plate finishes.
    /// </summary>
    private void OutPlateTransition(System.Action action = null)
    {
        if (action == null)
        {
            SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(OutPlatePositionX());
        }
        else
        {
            SingletonExecInEditNoUpdate<GameCoreRoot>.instance.StartCoroutine(OutPlatePositionX(action));
        }
	}

	private float moveDistanceTime = MOVE_DISTANCE_TIME;

	private int moveCount = 0;

	/// <summary>
	/// Each call shortens the stagger by 0.01 times the call count. From 0.1 the delays are 0.09,
	/// 0.07, 0.04, then about 0, and after that 0.01 for each call once the value is below 0.02, so
	/// long lists speed up.
	/// </summary>
	private float MoveDistanceTime()
	{
		moveCount++;

		if (moveDistanceTime >= 0.02f)
		{
			moveDistanceTime -= 0.01f * moveCount;
		}
		else
		{
			moveDistanceTime = 0.01f;
		}

		return moveDistanceTime;
	}

	/// <summary>
	/// Must run after each slide sequence, otherwise the next one starts with the shortened delays.
	/// </summary>
	private void ResetDistanceTime()
	{
		moveDistanceTime = MOVE_DISTANCE_TIME;
		moveCount = 0;
	}
	
	/// <summary>
	/// X that every plate slides back to, taken from the first plate before the offset.
	/// </summary>
	private float buffPlatePositionX;

    /// <summary>
    /// Holds both blockers, then waits a frame before reading plate positions. It shifts every
    /// plate 500 to the right and tweens each back to the first plate's X over 0.2 s, one plate per
    /// stagger delay. action runs when the last plate's tween ends, and the blockers are released
    /// 0.2 s after the last tween starts.
    /// </summary>
    private IEnumerator InPlatePositionX(Action action = null)
    {
		Debug.LogError("InPlatePositionX");

		SingletonExecInEdit<UiManager>.instance.SetBlocker(true, false);

		SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(this.gameObject, true);

		yield return 0;

		if (areas != null && areas.Count != 0)
		{
            buffPlatePositionX = areas[0].gameObject.transform.localPosition.x;

            foreach (parts_area p in areas)
			{
				p.gameObject.transform.localPosition =
					new Vector3(p.gameObject.transform.localPosition.x + 500,
						p.gameObject.transform.localPosition.y,
						p.gameObject.transform.localPosition.z);
			}

			for (Int32 i = 0; i < areas.Count; i++)
			{
				if (i == areas.Count - 1)
				{
                    if (action != null)
                    {
                        LeanTween.moveLocalX(areas[i].gameObject, buffPlatePositionX, animationTime).
                            setEase(tweenType).setOnComplete(
                                () =>
                                {
                                    action();
                                });
                    }
                    else
                    {
                        LeanTween.moveLocalX(areas[i].gameObject, buffPlatePositionX, animationTime).
                            setEase(tweenType);
					}

				}
				else
				{
					LeanTween.moveLocalX(areas[i].gameObject, buffPlatePositionX, animationTime).setEase(tweenType);
				}

				yield return new WaitForSeconds(MoveDistanceTime());
			}

			ResetDistanceTime();

			CoroutineExtensions.WaitThenCallbackRoutine(
				SingletonExecInEditNoUpdate<GameCoreRoot>.instance,
				0.2f,
				() =>
				{
					SingletonExecInEdit<UiManager>.instance.SetBlocker(false, false);


					SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(this.gameObject, false);
				});
		}
		else
		{
			// With no plates the blockers are released at once.
			SingletonExecInEdit<UiManager>.instance.SetBlocker(false, false);

			SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(this.gameObject, false);

			yield break;
		}
	}

	/// <summary>
	/// Each plate tweens from its current X to X + 500 with the same stagger; the last plate's
	/// completion runs action, resets the delays and releases the blocker.
	/// </summary>
	private IEnumerator OutPlatePositionX(Action action = null)
	{
		Debug.LogError("OutPlatePositionX");

		SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(this.gameObject, true);

		yield return 0;

		if (areas != null && areas.Count != 0)
		{
			for (Int32 i = 0; i < areas.Count; i++)
			{
				if (i == areas.Count - 1)
				{
					LeanTween.moveLocalX(areas[i].gameObject, areas[i].gameObject.transform.localPosition.x + 500, animationTime).
						setEase(tweenType).setOnComplete(
							() =>
							{
								if (action != null)
								{
									action();
								}

								ResetDistanceTime();

								SingletonMonoBehaviour<TownUIManager>.instance.SetBlocker(this.gameObject, false);
							});
				}
				else
				{
					LeanTween.moveLocalX(areas[i].gameObject, areas[i].gameObject.transform.localPosition.x + 500, animationTime).setEase(tweenType);
				}

				yield return new WaitForSeconds(MoveDistanceTime());
			}
		}
		else
		{
			yield break;
		}
	}

	/// <summary>
	/// Puts every plate at X 0 at once, without tweening.
	/// </summary>
	public void ResetAreasPosition()
	{
		Debug.LogError("ResetAreaPosition()");
		
		foreach (parts_area p in areas)
		{
			p.gameObject.transform.localPosition =
				new Vector3(0,
					p.gameObject.transform.localPosition.y,
					p.gameObject.transform.localPosition.z);
		}
	}
	
	/// <summary>
	/// Moves every plate 500 to the right at once, the same offset the slide-in starts from; it
	/// runs after the decide fade, just before this body's parent is hidden.
	/// </summary>
	public void ResetOutAreasPosition()
	{
		Debug.LogError("ResetOutAreasPosition");
		
		foreach (parts_area p in areas)
		{
			p.gameObject.transform.localPosition =
				new Vector3(p.gameObject.transform.localPosition.x + 500,
					p.gameObject.transform.localPosition.y,
					p.gameObject.transform.localPosition.z);
		}
	}
}
