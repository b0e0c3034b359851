/*
 * Tracks, for each town NPC category, which open quests are missing from the local quest history,
 * and turns those NPCs' speech bubbles red. StartRun drives it: it seeds the history from server
 * clear counts when the history is empty and requests all open quests. Its success callback spawns
 * NPCs whose counters are inside their time window, fills the six noClear lists, calls
 * SurpriseCheck and sets AlreadyQuestResultInit. Each Open* handler opens its UI and then calls
 * PushButtonFukidashi, which resets the bubble and moves that category's ids into QuestHistory.
 * TownDialogCheck runs after the first novel check: it can show a tutorial popup, then
 * NPCOpenDialogCheck shows unlock dialogs that TownDialogHistory records so each appears once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class fukidashi_root : UIParts2 {
	
	/// <summary>
	/// Marker id written into TownDialogHistory once the hard mode unlock has been handled;
	/// NPCOpenDialogCheck looks for it in the log so that dialog is shown only once.
	/// </summary>
	private const int hardId = 99999;
	
	public UIAreaQuestSelect _UIAreaQuestSelect;
	public UIRoomChange _UIRoomChange;
	public UIExerciseHall _UIExerciseHall;
	public UISupportNPC _UISupportNPC;
	public UIEvent _UIEvent;
	public UICharamakeTop _UICharamakeTop;
	public UIPanelMission _UIPanelMission;
	public UIReward _UIReward;
	/// <summary>
	/// Switchers are matched to NPCs by substring of their GameObject name, and are switched
	/// between the "fukidashi" (normal) and "fukidashi_Red" (surprise) states.
	/// </summary>
	public List<SwitcherRoot> _SurpriseSwitcherRootList;

	/// <summary>
	/// These six lists hold the ids of open quests that StartRun did not find in the local history.
	/// StartRun appends to them, SurpriseCheck reads their counts, and AddSqliteByQuestId empties
	/// them.
	/// </summary>
	public List<int> noClearSinarioQuestIdList = new List<int>();
	public List<int> noClearWeeklyQuestIdList = new List<int>();
	public List<int> noClearMissionQuestIdList = new List<int>();
	public List<int> noClearEventQuestIdList = new List<int>();
	public List<int> noClearArenaQuestIdList = new List<int>();
	public List<int> noClearSpecialQuestIdList = new List<int>();


	/// <summary>
	/// questOpenWeeklyList decides whether the npc003 bubble may be reset. questOpenEventList
	/// decides whether event unlock dialogs may show. Both stay null until StartRun's request
	/// succeeds.
	/// </summary>
	List<Data> questOpenWeeklyList;
	List<Data> questOpenEventList;
	bool questResultInit_end = false;
	/// <summary>
	/// Becomes true only at the end of StartRun's success callback, after every noClear list has
	/// been built and SurpriseCheck has been started.
	/// </summary>
	public bool AlreadyQuestResultInit{ get { return questResultInit_end; } }

	public List<NpcCharacter> townNpcCharacterList = new List<NpcCharacter>();
	
	/// <summary>
	/// 吹き出しを通常表示に戻す 第１引数はプレハブの名前
	/// </summary>
	void NoActiveSurprised(string npcPrefabName) {
		// npc003 falls back to the normal bubble only when no weekly quests are known to be open
		// (list null or empty). Otherwise its current state, possibly red, is left as is.
		if (npcPrefabName == "npc003") {
			foreach (SwitcherRoot s in _SurpriseSwitcherRootList) {
				// The match is a substring test, so every switcher whose name contains the prefab
				// name is switched, which can be more than one.
				if (s.gameObject.name.Contains(npcPrefabName)) {
					if (questOpenWeeklyList == null || questOpenWeeklyList.Count == 0) {
						s.Activate("fukidashi");
					}
				}
			}
		} else {
			foreach (SwitcherRoot s in _SurpriseSwitcherRootList) {
				if (s.gameObject.name.Contains(npcPrefabName)) {
					s.Activate("fukidashi");
				}
			}
		}
	}


	/// <summary>
	/// Logs every id in the list to QuestHistory and then empties the list. StartRun compares open
	/// quests against that history, and a second call on the same list does nothing.
	/// </summary>
	void AddSqliteByQuestId(List<int> noClearIdList) {
		if (noClearIdList.Count >= 0) {
			foreach (int questId in noClearIdList) {
				QuestHistory.instance.Addlog (questId);
			}
			noClearIdList.Clear ();
		}
	}


	/// <summary>
	/// 吹き出しを押された時の処理
	/// </summary>
	void PushButtonFukidashi(QuestType questType, TownNpcType npcType) {
		// The bubble reset and history write run only when NpcSenarioCheck invokes this callback.
		// Each quest type maps to one prefab name: normal npc001, mission npc002, special npc009,
		// weekly npc003, eventQuest npc012, arena npc010, panel_mission npc011. panel_mission has
		// no id list, so it only resets the bubble.
		SingletonPhotonMonoBehaviour<TownScene>.instance.NpcSenarioCheck((int)npcType, delegate() {
			switch (questType) {
				case QuestType.normal:
					NoActiveSurprised ("npc001");
					AddSqliteByQuestId (noClearSinarioQuestIdList);
					break;
				case QuestType.mission:
					NoActiveSurprised ("npc002");
					AddSqliteByQuestId (noClearMissionQuestIdList);
					break;
				case QuestType.special:
					NoActiveSurprised ("npc009");
					AddSqliteByQuestId (noClearSpecialQuestIdList);
					break;
				case QuestType.weekly:
					NoActiveSurprised ("npc003");
					AddSqliteByQuestId (noClearWeeklyQuestIdList);
					break;
				case QuestType.eventQuest:
					NoActiveSurprised ("npc012");
					AddSqliteByQuestId (noClearEventQuestIdList);
					break;
				case QuestType.arena:
					NoActiveSurprised ("npc010");
					AddSqliteByQuestId (noClearArenaQuestIdList);
					break;
				case QuestType.panel_mission:
					NoActiveSurprised ("npc011");
					break;
			}
		});
	}
	
	
	/// <summary>
	/// Spark表示
	/// </summary>
	public void SetSurpriseSwitcher(string npcPrefabName) {
		// Unlike NoActiveSurprised there is no weekly exception here; every switcher whose name
		// contains the given name turns red.
		foreach (SwitcherRoot s in _SurpriseSwitcherRootList) {
			if (s.gameObject.name.Contains(npcPrefabName)) {
				s.Activate("fukidashi_Red");
			}
		}
	}


	public void SurpriseCheck() {
		// The check waits until townNpcCharacterList has at least one entry. An NPC turns red only
		// when its category's list is non-empty, so it must run after StartRun has filled the
		// lists.
		CoroutineExtensions.WaitThenCallbackRoutine (this, () => townNpcCharacterList.Count >= 1, delegate() {
			foreach (NpcCharacter townNpcCharacter in townNpcCharacterList) {
				switch (townNpcCharacter.townNpcType) {
				case TownNpcType.normal:
					if (noClearSinarioQuestIdList.Count != 0) {
						SetSurpriseSwitcher (townNpcCharacter.gameObject.name);
					}
					break;
				case TownNpcType.mission:
					if (noClearMissionQuestIdList.Count != 0) {
						SetSurpriseSwitcher (townNpcCharacter.gameObject.name);
					}
					break;
				case TownNpcType.special:
					if (noClearSpecialQuestIdList.Count != 0) {
						SetSurpriseSwitcher (townNpcCharacter.gameObject.name);
					}
					break;
				case TownNpcType.weekly:
					if (noClearWeeklyQuestIdList.Count != 0) {
						SetSurpriseSwitcher (townNpcCharacter.gameObject.name);
					}
					break;
				case TownNpcType.eventQuest:
					if (noClearEventQuestIdList.Count != 0) {
						SetSurpriseSwitcher (townNpcCharacter.gameObject.name);
					}
					break;
				case TownNpcType.arena:
					if (noClearArenaQuestIdList.Count != 0) {
						SetSurpriseSwitcher (townNpcCharacter.gameObject.name);
					}
					break;
				// Panel mission NPCs are decided later, in
				// TownNovelManager.firstNovelCheckCallBack. The NPC turns red when PanelReward
				// exists and has any panel or set ids. The name is copied into a local so the
				// handler keeps it, and each call of SurpriseCheck adds another handler.
				case TownNpcType.panelMission:
					string npcName = townNpcCharacter.gameObject.name;
					TownNovelManager.firstNovelCheckCallBack += () => {
						PanelReward data = UserDataManager.instance._PanelReward;
						if ( null != data ){
							if( data.panel_ids.Length != 0 || data.set_ids.Length != 0 ){
								SetSurpriseSwitcher( npcName );
							}
						}
					};
					break;
				}
			}
		});
	}
	
	
	/// <summary>
	/// ノーマルクエスト一覧ウィンドウのオープン
	/// </summary>
	public void OpenScenarioQuest(TownNpcType npcType = TownNpcType.none) {
		SoundManager.instance.PlaySE(1,1);
		// Input is blocked before the request. Both the success path (after its 0.5 s wait) and
		// the failure path release the blocker, and each copy of this pattern must keep that
		// pairing or the town UI stays blocked.
		TownUIManager.instance.SetBlocker(gameObject, true);
		var info = new ApiQuestInfo();
		
		// The select window is put into normal-quest mode before the request, so the success
		// callback opens it already in the right mode.
		_UIAreaQuestSelect.SetNormalQuest();
		
		info.SendRequest((int)parts_body_area_select.SELECT_QUEST_TYPE, 0, delegate() {
			if(Body_AreaSelect.gBody_AreaSelect) {
				// When an area-select body exists, it becomes the body definition of the
				// UIAreaQuestSelect manager and is activated before Open.
				TownUIManager.instance.GetBodyManager("UIAreaQuestSelect")._UIBodyDef = Body_AreaSelect.gBody_AreaSelect;
				Body_AreaSelect.gBody_AreaSelect.gameObject.SetActive(true);
			}
			_UIAreaQuestSelect.Open();
			_UIAreaQuestSelect.SetWorldMap();

			// The bubble reset and history write are delayed 0.5 s after the window opens, and the
			// wait runs on GameCoreRoot.instance rather than on this component.
			CoroutineExtensions.WaitThenCallbackRoutine(GameCoreRoot.instance, 0.5f, delegate() {
				PushButtonFukidashi(QuestType.normal, npcType);
				TownUIManager.instance.SetBlocker(gameObject, false);
			});
		}, delegate() {
			// On failure the screen fades in, the town UI closes, and a dialog says no normal
			// quests are being held.
			SceneManager.instance._FadeControl.FadeIn(0.3f, ()=>{}, true);
			TownUIManager.instance.Close();
			DialogManager.OpenDialogOneButton(
				"ノーマルクエスト",
				"開催中のクエストはありません。\n次回の開催をお待ちください。",
				"OK"
			);
			TownUIManager.instance.SetBlocker( gameObject, false );
		});
		//チュートリアル用
		if(TutorialManager.GetTutorialCicleFlag() && parts_Circle_Tuto.instance != null) {
			TutorialManager.SetTutorialCicleFlag(false);
			parts_Circle_Tuto.instance.Hide();
		}

	}
	
	/// <summary>
	/// 期間限定クエスト一覧ウィンドウのオープン
	/// </summary>
	public void OpenMissionQuest(TownNpcType npcType = TownNpcType.none) {
		SoundManager.instance.PlaySE(1,1);
		TownUIManager.instance.SetBlocker(gameObject, true);
		var info = new ApiQuestInfo();

		// Same flow as OpenScenarioQuest but in free-quest mode. Its failure path only releases
		// the blocker, with no fade or dialog.
		_UIAreaQuestSelect.SetFreeQuest();

		info.SendRequest((int)parts_body_area_select.SELECT_QUEST_TYPE, 0, delegate() {
			if(Body_AreaSelect.gBody_AreaSelect) {
				TownUIManager.instance.GetBodyManager("UIAreaQuestSelect")._UIBodyDef = Body_AreaSelect.gBody_AreaSelect;
				Body_AreaSelect.gBody_AreaSelect.gameObject.SetActive(true);
			}
			_UIAreaQuestSelect.Open();
			_UIAreaQuestSelect.SetWorldMap();

			CoroutineExtensions.WaitThenCallbackRoutine(GameCoreRoot.instance, 0.5f, delegate() {
				PushButtonFukidashi(QuestType.mission, npcType);
				TownUIManager.instance.SetBlocker( gameObject, false );
			});
		}, delegate() {	TownUIManager.instance.SetBlocker( gameObject, false ); });
	}
	
	/// <summary>
	/// 特殊クエスト一覧のオープン
	/// </summary>
	public void OpenSpecialQuest(TownNpcType npcType = TownNpcType.none) {
		SoundManager.instance.PlaySE(1,1);
		TownUIManager.instance.SetBlocker(gameObject, true);
		var info = new ApiQuestInfo();
		
		// Same flow in special-quest mode. On failure the blocker is released and nothing else is
		// shown.
		_UIAreaQuestSelect.SetSpecialQuest();
		
		info.SendRequest((int)parts_body_area_select.SELECT_QUEST_TYPE, 0, delegate() {
			if(Body_AreaSelect.gBody_AreaSelect) {
				TownUIManager.instance.GetBodyManager("UIAreaQuestSelect")._UIBodyDef = Body_AreaSelect.gBody_AreaSelect;
				Body_AreaSelect.gBody_AreaSelect.gameObject.SetActive(true);
			}
			_UIAreaQuestSelect.Open();
			_UIAreaQuestSelect.SetWorldMap();

			CoroutineExtensions.WaitThenCallbackRoutine(GameCoreRoot.instance, 0.5f, delegate() {
				PushButtonFukidashi(QuestType.special, npcType);
				TownUIManager.instance.SetBlocker( gameObject, false );
			});
		}, delegate() {
			TownUIManager.instance.SetBlocker( gameObject, false );
		});
	}
	
	/// <summary>
	/// イベントクエスト一覧ウィンドウのオープン
	/// </summary>
	public void OpenEventQuest(TownNpcType npcType = TownNpcType.none) {
		SoundManager.instance.PlaySE(1,1);
		_UIAreaQuestSelect.SetEventQuest();

		// The event id comes from the quest counter of prefab "npc012". This path sets no blocker,
		// and it calls PushButtonFukidashi immediately rather than after a delay.
		MQuestCounter counter = DatabaseHelper.GetQuestCounter("npc012");
		var apiEvent = new ApiEventQuestActive();
		apiEvent.SendRequest(counter.event_id, delegate() {
			UserDataManager.gEventId = counter.event_id;
			//ステージ開催時間
			parts_body_event_New.gApiServerTime = ApiServerTime.Time;

			_UIEvent.Open();
			PushButtonFukidashi(QuestType.eventQuest, npcType);
		}, delegate() {
			DialogManager.OpenDialogOneButton(
				"イベント",
				"開催中のイベントはありません。\n次回の開催をお待ちください。",
				"OK"
			);
		});
	}
	
	/// <summary>
	/// 曜日限定クエスト一覧ウィンドウのオープン
	/// </summary>
	public void OpenLimitedQuest(TownNpcType npcType = TownNpcType.none) {
		SoundManager.instance.PlaySE(1,1);
		TownUIManager.instance.SetBlocker(gameObject, true);
		var info = new ApiQuestInfo();
		
		// Weekly flow: the failure path releases the blocker first, then fades in, closes the town
		// UI and shows a "no weekday quests" dialog.
		_UIAreaQuestSelect.SetDayOfTheWeek();
		
		info.SendRequest((int)parts_body_area_select.SELECT_QUEST_TYPE, 0, delegate() {
			if(Body_AreaSelect.gBody_AreaSelect) {
				TownUIManager.instance.GetBodyManager("UIAreaQuestSelect")._UIBodyDef = Body_AreaSelect.gBody_AreaSelect;
				Body_AreaSelect.gBody_AreaSelect.gameObject.SetActive(true);
			}
			_UIAreaQuestSelect.Open();
			_UIAreaQuestSelect.SetWorldMap();

			CoroutineExtensions.WaitThenCallbackRoutine(GameCoreRoot.instance, 0.5f, delegate() {
				PushButtonFukidashi(QuestType.weekly, npcType);
				TownUIManager.instance.SetBlocker( gameObject, false );
			});
		}, delegate() {
			TownUIManager.instance.SetBlocker( gameObject, false );
			SceneManager.instance._FadeControl.FadeIn(0.3f, ()=>{}, true);
			TownUIManager.instance.Close();
			DialogManager.OpenDialogOneButton(
				"曜日クエスト",
				"開催中のクエストはありません。\n次回の開催をお待ちください。",
				"OK"
			);
		});
	}

	/// <summary>
	/// アリーナクエスト一覧表示
	/// </summary>
	public void OpenArenaQuest(TownNpcType npcType = TownNpcType.none) {
		SoundManager.instance.PlaySE(1,1);
		TownUIManager.instance.SetBlocker(gameObject, true);
		var info = new ApiQuestInfo();
		
		// Arena flow, identical in shape to the weekly one, with an arena-specific dialog on
		// failure.
		_UIAreaQuestSelect.SetArenaQuest();
		
		info.SendRequest((int)parts_body_area_select.SELECT_QUEST_TYPE, 0, delegate() {
			if(Body_AreaSelect.gBody_AreaSelect) {
				TownUIManager.instance.GetBodyManager("UIAreaQuestSelect")._UIBodyDef = Body_AreaSelect.gBody_AreaSelect;
				Body_AreaSelect.gBody_AreaSelect.gameObject.SetActive(true);
			}
			_UIAreaQuestSelect.Open();
			_UIAreaQuestSelect.SetWorldMap();

			CoroutineExtensions.WaitThenCallbackRoutine(GameCoreRoot.instance, 0.5f, delegate() {
				PushButtonFukidashi(QuestType.arena, npcType);
				TownUIManager.instance.SetBlocker( gameObject, false );
			});
		}, delegate() {
			TownUIManager.instance.SetBlocker( gameObject, false );
			SceneManager.instance._FadeControl.FadeIn(0.3f, ()=>{}, true);
			TownUIManager.instance.Close();
			DialogManager.OpenDialogOneButton(
				"アリーナクエスト",
				"開催中のクエストはありません。\n次回の開催をお待ちください。",
				"OK"
			);
		});
	}

	
	protected override void StartRun() {
		base.StartRun();
		
		// The local history list is taken once here and is used for every comparison in the
		// success callback below.
		List<int> questHistoryList = QuestHistory.instance.TakeHistoryList( 10000 );
		foreach( int log_id in questHistoryList ){
		}
		
		TUserQuest[] userQuestList = UserDataManager.instance._UserDataCur.t_user_quest;
		// History is seeded only when the server reports at least one user quest and the local
		// history is empty. Each quest with one or more clears is then logged.
		if( null != userQuestList &&
		   userQuestList.Length >= 1 &&
		   null != questHistoryList  &&
		   questHistoryList.Count == 0 ){
			foreach( TUserQuest  userQuest in userQuestList ){
				if( userQuest.clears >= 1 ){
					QuestHistory.instance.Addlog( userQuest.quest_id );
				}
			}
		}
		else if( UserDataManager.instance._UserDataCur.t_user_quest.Length == 0 && questHistoryList.Count == 0 ){
		}
		
		var apiQuestAllOpened = new ApiQuestAllOpened();
		// The callbacks run when the all-opened request finishes. Everything that fills state for
		// the rest of the class happens inside the success callback.
		apiQuestAllOpened.SendRequest( delegate() {
			
			IList<MQuestCounter> questCounterList = DatabaseHelper.GetQuestCounterList();
			TUserQuest[] t_user_quest = UserDataManager.instance._UserDataCur.t_user_quest;
			foreach(MQuestCounter q in questCounterList) {
				// from_at and to_at must match "yyyy-MM-dd HH:mm:ss" exactly, or ParseExact throws
				// FormatException. The window is half-open (from <= now < to), so a counter whose
				// to_at equals the server time is already closed.
				var questFrom = System.DateTime.ParseExact( q.from_at, @"yyyy-MM-dd HH:mm:ss", null );
				var questTo   = System.DateTime.ParseExact( q.to_at, @"yyyy-MM-dd HH:mm:ss", null );
				var nowTime   = UnixTime.FromUnixTime( ApiServerTime.Time );
				if( questFrom <= nowTime && questTo > nowTime ){
					
					// A counter with quest_id 0 spawns its NPC whenever its window is open. Any
					// other counter spawns only if the user has at least one clear of that quest.
					// The NPC type is added to _ActiveTownNpcList only if not already present.
					if( q.quest_id == 0 ){
						SingletonMonoBehaviour<TownCreateNpc>.instance.NpcInstantiate(q);
						var townNpcType = (TownNPCType)q.id;
						if( UserDataManager.instance._ActiveTownNpcList.Contains( townNpcType ) == false ){
							UserDataManager.instance._ActiveTownNpcList.Add( townNpcType );
						}
					}else{
						for(int i=0; i<t_user_quest.Length; i++){
							if(q.quest_id == t_user_quest[i].quest_id && t_user_quest[i].clears >= 1) {
								SingletonMonoBehaviour<TownCreateNpc>.instance.NpcInstantiate(q);
								var townNpcType = (TownNPCType)q.id;
								if( UserDataManager.instance._ActiveTownNpcList.Contains( townNpcType ) == false ){
									UserDataManager.instance._ActiveTownNpcList.Add( townNpcType );
								}
							}
						}
					}
				}
				else{
				}
			}
			
			
			// Each per-category flag is reset for every quest before the history scan, so one
			// quest's match cannot carry over to the next.
			bool spuFlg = false;
			bool isClear = false;
			bool isEventClear = false;
			bool isMissionClear = false;
			bool isLimitedClear = false;
			bool isArenaClear = false;
			bool isSpecialClear = false;
			// Each area entry is sorted by area_type, and every quest id that is not in the
			// history is added to that category's list. For example, areas giving ids [101, 102]
			// with history [102] add only 101.
			foreach( AreaList q in UserDataManager.instance._QuestAllOpened.area_list ){
				switch( (TownNpcType)q.area_type ) {
					case TownNpcType.normal:
						List<Data> tmpQList = GetQuestList( q.areas );
						
						for(int i = 0; i < tmpQList.Count; i++) {
							isClear = false;
							
							for(int j = 0; j < questHistoryList.Count; j++) {
								if( tmpQList[i].quest_id == questHistoryList[j]) {
									isClear = true;
								}
							}
							if( isClear == false){
								noClearSinarioQuestIdList.Add(tmpQList[i].quest_id);
							}
						}
						break;
					case TownNpcType.special:
						List<Data> tmpQListSpecial = GetQuestList( q.areas );
						
						for(int i = 0; i < tmpQListSpecial.Count; i++) {
							isSpecialClear = false;
							
							for(int j = 0; j < questHistoryList.Count; j++) {
								if(tmpQListSpecial[i].quest_id == questHistoryList[j]) {
									isSpecialClear = true;
								}
							}
							if(isSpecialClear == false){
								noClearSpecialQuestIdList.Add( tmpQListSpecial[i].quest_id );
							}
						}
						break;
					case TownNpcType.weekly:
						// The weekly list is kept in a field because NoActiveSurprised reads it to
						// decide whether the npc003 bubble may reset. spuFlg records that the
						// weekly case was handled.
						spuFlg  = true;
						questOpenWeeklyList = GetQuestList( q.areas );
						for(int i = 0; i < questOpenWeeklyList.Count; i++) {
							isLimitedClear = false;
							for(int j = 0; j < questHistoryList.Count; j++) {
								if(questOpenWeeklyList[i].quest_id == questHistoryList[j]) {
									isLimitedClear = true;
								}
							}
							if(isLimitedClear == false){
								noClearWeeklyQuestIdList.Add(questOpenWeeklyList[i].quest_id);
							}
						}
						break;
					case TownNpcType.eventQuest:
						// The event list is kept in a field because NPCOpenDialogCheck reads it to
						// gate npc012 unlock dialogs.
						questOpenEventList = GetQuestList( q.areas );
						for(int i = 0; i < questOpenEventList.Count; i++) {
							isEventClear = false;
							
							for(int j = 0; j < questHistoryList.Count; j++) {
								if(questOpenEventList[i].quest_id == questHistoryList[j]) {
									isEventClear = true;
								}
							}
							if(isEventClear == false){
								noClearEventQuestIdList.Add(questOpenEventList[i].quest_id);
							}
						}
						break;
					case TownNpcType.arena:
						List<Data> tmpQListArena = GetQuestList( q.areas );
						
						for(int i = 0; i < tmpQListArena.Count; i++) {
							isArenaClear = false;
							
							for(int j = 0; j < questHistoryList.Count; j++) {
								if(tmpQListArena[i].quest_id == questHistoryList[j]) {
									isArenaClear = true;
								}
							}
							if(isArenaClear == false){
								noClearArenaQuestIdList.Add(tmpQListArena[i].quest_id);
							}
						}
						break;
					case TownNpcType.mission:
						List<Data> tmpQListMission = GetQuestList( q.areas );
						
						for(int i = 0; i < tmpQListMission.Count; i++) {
							isMissionClear = false;
							
							for(int j = 0; j < questHistoryList.Count; j++) {
								if(tmpQListMission[i].quest_id == questHistoryList[j]) {
									isMissionClear = true;
								}
							}
							if(isMissionClear == false){
								noClearMissionQuestIdList.Add(tmpQListMission[i].quest_id);
							}
						}
						break;
					default:
						if( spuFlg == false && q.area_type == (int)TownNpcType.weekly ){
							questOpenWeeklyList = GetQuestList( q.areas );
							for(int i = 0; i < questOpenWeeklyList.Count; i++) {
								isLimitedClear = false;
								for(int j = 0; j < questHistoryList.Count; j++) {
									if(questOpenWeeklyList[i].quest_id == questHistoryList[j]) {
										isLimitedClear = true;
									}
								}
								if(isLimitedClear == false){
									noClearWeeklyQuestIdList.Add(questOpenWeeklyList[i].quest_id);
								}
							}
						}
						break;
				}
			}
			// SurpriseCheck is started only after all lists are built, and the init flag is set
			// after it.
			SurpriseCheck();
			questResultInit_end = true;
			
		}, delegate() {
			// 一応セーブデータがある場合は弾く
			if(UserDataManager.instance._UserDataCur.t_user.id != 0) {
				DialogManager.OpenDialogOneButton("タウンに移動できません", "通信環境をご確認いただくか、\nしばらく時間を置いてから再度プレイして下さい。", "OK"
					, delegate() {
						SoundManager.instance.PlaySE(1,2);	// ボタン押下音
						SceneManager.LoadLoginBonusCheck();
					}
					, delegate() {
						SoundManager.instance.PlaySE(1,2);	// ボタン押下音
						SceneManager.LoadLoginBonusCheck();
					});
			}
		});
		
	}
	
	protected override void OnDisableRun() {
		base.OnDisableRun();
		// The active NPC list is emptied so the next StartRun rebuilds it from the counters that
		// are open at that time.
		UserDataManager.instance._ActiveTownNpcList.Clear();
	}
	
	
	/// <summary>
	/// Flattens every Area of every Areas group into one list of Data, keeping their order. An
	/// empty array gives an empty list.
	/// </summary>
	List<Data> GetQuestList(Areas[] areas) {
		List<Data> tmpQList = new List<Data>();
		
		foreach(Areas areaGroup in areas) {
			foreach(Area area in areaGroup.area) {
				tmpQList.Add( area.data );
			}
		}
		
		return tmpQList;
	}
	
	
	/// <summary>
	/// Townにシーン遷移した時の吹き出し出現チェック
	/// </summary>
	public void TownDialogCheck() {
		
		// A non-zero tutorial popup id disables every enabled BoxCollider under the town UI's
		// parent until the popup closes. The popup is built only inside the first-novel-check
		// handler.
		if(UserDataManager.instance._TutorialPopupId != 0) {
			MTutorialUIPopup data = DatabaseHelper.GetTutorialUIPopup(UserDataManager.instance._TutorialPopupId);
			BoxCollider[] uicollider = TownUIManager.instance.transform.parent.GetComponentsInChildren<BoxCollider>();
			for( int i = 0; i < uicollider.Length; i++ ){
				if( uicollider[i].enabled ){
					uicollider[i].enabled = false;
				}
			}
			TownNovelManager.firstNovelCheckCallBack += () => {
				var dialogObj = Instantiate(SingletonMonoBehaviour<ResourceManager>.instance.getResource("Tutorial", data.prefab)) as GameObject;
				if(dialogObj != null) {
					
					// The wait lasts until a local player exists. The player cannot move while the
					// dialog is open, and 0.3 s after it closes the colliders are re-enabled and
					// the unlock checks run.
					CoroutineExtensions.WaitThenCallbackRoutine( this, () => PlayerCharacter.LocalPlayer, delegate() {
						PlayerCharacter.LocalPlayer.dontMove = true;
						dialog_body_tutorial dialog = dialogObj.GetComponent<dialog_body_tutorial>();
						dialog.Open(() => {
								CoroutineExtensions.WaitThenCallbackRoutine(this, 0.3f, delegate() {
									PlayerCharacter.LocalPlayer.dontMove = false;
									for( int i = 0; i < uicollider.Length; i++ ){
										uicollider[i].enabled = true;
									}
									NPCOpenDialogCheck();
								});
						});
					});
				}
				// The popup id is reset inside the handler whether or not the prefab was
				// instantiated, so the popup is attempted only once.
				UserDataManager.instance._TutorialPopupId = 0;
			};
			// Both branches add their handler before calling TUserNovelCheck, so
			// NPCOpenDialogCheck runs from the first-novel-check callback in either case.
			SingletonMonoBehaviour<TownNovelManager>.instance.TUserNovelCheck();
		} else {
			TownNovelManager.firstNovelCheckCallBack += () => {
				NPCOpenDialogCheck();
			};
			SingletonMonoBehaviour<TownNovelManager>.instance.TUserNovelCheck();
		}
	}
	
	
	private void NPCOpenDialogCheck(){
		
		List<int> logList = TownDialogHistory.instance.TakeHistoryList( 10000 );
		
		IList<MQuestCounter> questCounterList = DatabaseHelper.GetQuestCounterList();
		
		// For a migrated user the flag is cleared and a tutorial-done pref, keyed by the uuid
		// hash, is saved. Every cleared, non-eventboard counter is then logged without showing
		// dialogs, so none of them pop up later.
		int mifration = PlayerPrefs.GetInt("migrated_user" ,0);
		if( mifration == 1 ) {
			PlayerPrefs.SetInt("migrated_user" ,0);
			PlayerPrefs.SetInt("TUTORIAL_DONE" + UuIdManager.instance.uuid.GetHashCode().ToString(), 1);
			PlayerPrefs.Save();
			foreach(MQuestCounter q in questCounterList) {
				foreach( TUserQuest userQuest in UserDataManager.instance._UserDataCur.t_user_quest ){
					if( q.quest_id != 0 && q.prefab != "eventboard" &&
					   q.quest_id == userQuest.quest_id &&
					   userQuest.clears >= 1 ) {
						bool isSkip = false;
						foreach(int id in logList) {
							if(q.id == id) {
								isSkip = true;
							}
						}
						if(isSkip == false) {
							TownDialogHistory.instance.Addlog(q.id);
						}
					}
				}
			}
			//ハードモード出現チェック
			if( UserDataManager.instance._QuestOpened.area_list.area_type_param == 1 ){
				TownDialogHistory.instance.Addlog( hardId );
			}
			
			
		} else {
			foreach(MQuestCounter q in questCounterList) {
				foreach( TUserQuest userQuest in UserDataManager.instance._UserDataCur.t_user_quest ){
					// A counter qualifies when it is tied to a quest, is not the event board, and
					// the user has at least one clear of that quest.
					if( q.quest_id != 0 && q.prefab != "eventboard" &&
					   q.quest_id == userQuest.quest_id &&
					   userQuest.clears >= 1 ) {
						
						bool isSkip = false;
						// npc012 counters need their window open, at least one open event quest,
						// and no log entry. Any other counter needs only an open window and no log
						// entry.
						if( q.prefab == "npc012" || q.prefab == "eventboard" ){
							var questFrom = System.DateTime.ParseExact( q.from_at, @"yyyy-MM-dd HH:mm:ss", null );
							var questTo   = System.DateTime.ParseExact( q.to_at, @"yyyy-MM-dd HH:mm:ss", null );
							var nowTime   = UnixTime.FromUnixTime( ApiServerTime.Time );
							if( questFrom <= nowTime && questTo > nowTime ){
								if( null != questOpenEventList  &&
								   questOpenEventList.Count >= 1 ){
									isSkip = false;
									foreach(int id in logList) {
										if(q.id == id) {
											isSkip = true;
											break;
										}
									}
								}
								else{
									isSkip = true;
								}
							}
							else{
								isSkip = true;
							}
						}
						else{
							
							var questFrom = System.DateTime.ParseExact( q.from_at, @"yyyy-MM-dd HH:mm:ss", null );
							var questTo   = System.DateTime.ParseExact( q.to_at, @"yyyy-MM-dd HH:mm:ss", null );
							var nowTime   = UnixTime.FromUnixTime( ApiServerTime.Time );
							
							if( questFrom <= nowTime && questTo > nowTime ){
								isSkip = false;
								foreach( int id in logList ){
									if( q.id == id ){
										isSkip = true;
										break;
									}
								}
							}
							else{
								isSkip = true;
							}
						}
						
						// A dialog appears only for unlogged counters with fukidashi equal to 1,
						// and logging the id right away keeps it from showing again. Counters with
						// any other fukidashi value are never logged.
						if( !isSkip && q.fukidashi == 1 ){
							DialogManager.OpenDialogOneButton(
								"アンロック",
								q.name + "がアンロックされました。",
								"OK",
								delegate() {
									SoundManager.instance.PlaySE(1,2);	// ボタン押下音
								}
							);
							
							TownDialogHistory.instance.Addlog(q.id);
						}
					}
				}
			}
			bool clearNormalMode = false;
			foreach( TUserQuest userQuest in UserDataManager.instance._UserDataCur.t_user_quest ){
				
				//ハードクエスト開放条件
				if( userQuest.quest_id == 14005  
				   && userQuest.clears >= 1 ) {
					clearNormalMode = true;
				}
			}
			
			bool alreadyIsLogHardId = false;
			foreach( int id in logList ) {
				if( id == hardId ) {
					alreadyIsLogHardId = true;
				}
			}
			
			
			//ハードモード出現チェック
			if( clearNormalMode && !alreadyIsLogHardId ){
				DialogManager.OpenDialogOneButton(
					"アンロック",
					"シナリオクエスト：ハードモードがアンロックされました。",
					"OK",
					delegate() {
						SoundManager.instance.PlaySE(1,2);	// ボタン押下音
					}
				);
				
				TownDialogHistory.instance.Addlog( hardId );
			}
		}
	}
	
	
	public void OpenRoomChange(TownNpcType npcType = TownNpcType.none) {
		SoundManager.instance.PlaySE(1,1);
		_UIRoomChange.Open();
	}
	
	public void OpenExerciseHall(TownNpcType npcType = TownNpcType.none) {
		SoundManager.instance.PlaySE(1,1);
		_UIExerciseHall.Open();
	}
	
	public void OpenGloria(TownNpcType npcType = TownNpcType.none) {
		SoundManager.instance.PlaySE(1,1);
		_UICharamakeTop.Open();
	}
	
	public void OpenRanking(TownNpcType npcType = TownNpcType.none) {
		SoundManager.instance.PlaySE(1,1);
		// The ranking body's mode is set to top before the UI is opened by name.
		parts_body_ranking.gMode = parts_body_ranking.Mode.top;
		TownUIManager.instance.Open("UIRanking");
	}
	
	public void OpenPanelMission(TownNpcType npcType = TownNpcType.none) {
		SoundManager.instance.PlaySE(1,1);
		_UIPanelMission.Open();

		// Panel mission only resets the npc011 bubble, after a 0.5 s delay hosted on
		// GameCoreRoot.instance.
		CoroutineExtensions.WaitThenCallbackRoutine(GameCoreRoot.instance, 0.5f, delegate() {
			PushButtonFukidashi(QuestType.panel_mission, npcType);
		});
	}
	
	public void OpenMedalChange(TownNpcType npcType = TownNpcType.none) {
		SoundManager.instance.PlaySE(1,1);

		// The event id comes from the counter of prefab "npc005", and the event info is looked up
		// by that id. When no info exists, only an "exchange unavailable" dialog is shown.
		MQuestCounter counter = DatabaseHelper.GetQuestCounter("npc005");
		UserDataManager.gEventId = counter.event_id;
		UserDataManager.gMEventInfo = DatabaseHelper.GetMEventInfo( UserDataManager.gEventId );
		if(UserDataManager.gMEventInfo == null) {
			DialogManager.OpenDialogOneButton(
				"交換所",
				"ただいま、ソウルメダル交換所はご利用になれません。 \nご不便をおかけして申し訳ございません。",
				"OK"
			);
		} else {
			parts_body_reward.gMode = parts_body_reward.Mode.event_medal_reward;
			// Uses the event quest type, so opening the exchange also resets the npc012 bubble and
			// moves noClearEventQuestIdList into the history.
			PushButtonFukidashi(QuestType.eventQuest, npcType);
			_UIReward.Open();
		}
	}
}
