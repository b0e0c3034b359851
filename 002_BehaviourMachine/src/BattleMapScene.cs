/*
 * Runs the field map shown between battles. Awake decides how the player is placed (fresh quest
 * start, return from a won or lost symbol battle, or resume) from static flags that other scenes
 * set. Start then aims the camera, plays any scenario and connects to Photon. From there the PUN
 * callbacks take over: a lobby join tries a random room matching map, build and password, falls
 * back to creating a hidden room, and retries by reconnecting with a new map code. Once in a room
 * the local player spawns and its look is broadcast, while raised events carry maintenance
 * notices, area chat, enemy symbol room state and battle join orders. On quest clear the symbols
 * listed in the saved battle ids are hidden one by one before the clear effect and result panel.
 */
#define _DEBUGLOGFATAL

using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ExitGames.Client.Photon;
using System;
using Hashtable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// シーン BattleMapScene の初期化を行います.
/// </summary>
public class BattleMapScene : SingletonPhotonMonoBehaviour<BattleMapScene>
{
	/// <summary>Battle Map UI Root</summary>
	public GameObject battleMapUIRoot;

	/// <summary>メニューボタン</summary>
	public UIButton btn_menu;

	/// <summary>バトルエンカウントエフェクト</summary>
	public GameObject _EncountFx;

	/// <summary>バトル突入エフェクト</summary>
	public GameObject _EnemyAppearFx;

	/// <summary>ボス出現エフェクト</summary>
	public GameObject _TargetIcon;

	/// <summary>クエスト共闘プレイヤー数表示予定テクスト</summary>
	public UILabel _PlayerCount;

	/// <summary>タイマー</summary>
	public UILabel _Timer;

	/// <summary>リザルト用のパネル</summary>
	public Panel_QuestNewResult2 _ResultPanel;

	/// <summary>タイムアウト表示ウィンドウ</summary>
	public GameObject _TimeOutPanel;

	/// <summary>クリア条件教育ラベル。ここにいるアイテムを探してきてください。１個あつめて報告に来て</summary>
	public UILabel clearCondition;

	/// <summary>ミッションクリア条件</summary>
	public UILabel clearConditionCounter;

	/// <summary>マップ経由地移動先グリッド</summary>
	public UIGrid nextButtonGrid;

	/// <summary>マップ経由地移動ボタン</summary>
	public GameObject nextButton;

	/// <summary>マップ名表示ラベル</summary>
	public UILabel nowMapName;

	/// <summary>Lvラベル</summary>
	public UILabel lvLabel;

	/// <summary>ダイヤラベル</summary>
	public UILabel diaLabel;

	/// <summary>Photon設定データ</summary>
	private MPhoton _Photon;

	/// <summary>ロビーに入った時にルームにはいっているかチェックする</summary>
	public bool questActiveFlag = false;

	/// <summary>クエスト終了したかどうか</summary>
	public bool questEndFlag = false;

	/// <summary>Photon入室リトライ回数 限度数になったらサーバーに異常通知 </summary>
	public int PhotonJoinRetryCount = 0;

	/// <summary>共闘マップ開放ロック 解除OBJ</summary>
	public GameObject townRockObj;

	/// <summary>共闘マップ開放ロック 解除テキスト</summary>
	public UILabel townRockText;

	/// <summary>
	/// Chosen once in Awake and read by GetPlayerStartPos, CheckIntoScenario and CreatePlayer, so
	/// it decides where the player appears, which scenario plays and when Photon connects.
	/// </summary>
	[HideInInspector]
	public enum PlayerPosMode {
		quest_start,
		symbol_win,
		symbol_lose,
		resume
	}

	/// <summary>
	/// Rebuilt from every symbol info event and used only as a set of symbol ids whose EnemySymbol
	/// must refresh; its values are always 0.
	/// </summary>
	private Dictionary<int, int> symbolDic = new Dictionary<int, int>();/// <summary>シーン上にいる敵シンボルに対応する敵情報</summary>
	/// <summary>
	/// Replaced wholesale by each symbol info event and scanned every 0.2 seconds by OneSecUpdate.
	/// </summary>
	public List<BattleRoomInfo> _BattleRoomInfoList = new List<BattleRoomInfo>();
	/// <summary>
	/// Matched by _SymbolId against the saved battle symbol ids at quest clear, and used to build
	/// empty room entries when the master reports "none".
	/// </summary>
	public List<EnemySymbol> enemySymbolList = new List<EnemySymbol>();
	public EnemySymbol enemySymbol;

	/// <summary>
	/// Loaded in Start; its room_capacity caps both random joins and created rooms.
	/// </summary>
	private MQuestArea targetArea = null;

	public int _AreaDeb;
	public int _QuestDeb;
	/// <summary>
	/// Null until one second after Start, when the delayed callback loads it; GetQuestType reads it
	/// without waiting.
	/// </summary>
	private MQuest _pattern;

	/// <summary>プレイヤー配置モード</summary>
	private PlayerPosMode playerPosMode;

	/// <summary>プレイヤー開始位置</summary>
	private Vector3 playerStartPos;

	private FreeQuestManager _FreeQuestManager;

	/// <summary>
	/// Keeps its default until that same delayed callback sets it, so OnJoinedLobby and
	/// OnEnteredQuestStart see mission mode only after that point.
	/// </summary>
	private QuestType questType;

	/// <summary>
	/// Set in Awake on a win return and cleared 0.5 seconds after the opening fade completes.
	/// </summary>
	public bool _waitHideSymbolFx;

	/// <summary>シナリオを再生中かどうか</summary>
	private bool scenarioFlag;

	/// <summary>シナリオ中に切断されたかどうか</summary>
	private bool _IsScenarioSceneDisconnected;

	public bool onAnyHit;
	public bool onApplicationPause;

	/// <summary>
	/// Static, so the choice outlives this scene instance.
	/// </summary>
	protected static bool _IsEnableSymbol = true;

	public static bool IsEnableSymbol {
		get {
			return _IsEnableSymbol;
		}
		// Applies the value to every enemy symbol and every remote player before storing it.
		set {
			ReActiveSettingSymbol (value);
			AllSetRemotePlayerActive (value);
			_IsEnableSymbol = value;
		}
	}

	/// <summary>
	/// メニューを開く。
	/// </summary>
	public void OpenMenu ()
	{
		// Any open dialog blocks the menu, so the back button cannot stack it over another window.
		if (DialogManager.instance._DialogList.Count != 0) {
			return;
		}

		// In area 99 a tutorial user only hears the sound; the menu never opens there.
		if (UserDataManager._AreaId == 99 && UserDataManagerBase.t_user.isTutorialUser == true) {
			SoundManager.instance.PlaySE (1, 2);
			return;

		}
		DialogManager.OpenBattleMapMenu ();
		SoundManager.instance.PlaySE (1, 1);

	}

	protected override void Awake ()
	{
		base.Awake ();
		// Turned back on in OnDestroy, so multi-touch is off only while this scene exists.
		DialogManager.instance.uiCamera.allowMultiTouch = false;

		// A resume arrives without the friend list, so it is fetched here when empty.
		if (Title.QUEST_RESUME_FLAG && UserDataManager.instance._TUserFriendListList.Length == 0) {
			var api = new ApiFriendIndex ();
			int[] _favoriteFriendsFlag = { 0, 1 };
			api.SendRequest (_favoriteFriendsFlag, null, null);
		}
		//---------------------
		//バトルシーン部分の初期化
		//---------------------
		btn_menu.SetOnClick (OpenMenu);
		// The Android back button goes through the same checks as the menu button.
		SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate (OpenMenu);

		_Photon = DatabaseHelper.GetPhotonSetting ();

		lvLabel.text = UserDataManager.instance._UserDataCur.t_user.level.ToString ();
		diaLabel.text = UserDataManager.instance._UserDataCur.t_user.dia.ToString ();

		// Resume wins over a battle return; otherwise the two flags decide. Example:
		// WIN_LAST_BATTLE_FLAG true with gEntered true gives symbol_win, false with gEntered true
		// gives symbol_lose, and gEntered false gives quest_start.
		if (Title.QUEST_RESUME_FLAG) {
			playerPosMode = PlayerPosMode.resume;

			var api = new ApiNovelIndex ();
			api.SendRequest (
				() => {

				},() => {
					Debug.LogError("ApiNovelIndex失敗");
				}
			);

		} else if (BattleStage.WIN_LAST_BATTLE_FLAG && EnemySymbol.gEntered) {
			playerPosMode = PlayerPosMode.symbol_win;
			_waitHideSymbolFx = true;
		} else if (!BattleStage.WIN_LAST_BATTLE_FLAG && EnemySymbol.gEntered) {
			playerPosMode = PlayerPosMode.symbol_lose;
		} else {
			playerPosMode = PlayerPosMode.quest_start;
		}
		// Cleared at once so the next load of this scene is not taken for a resume again.
		Title.QUEST_RESUME_FLAG = false;
		//Loaderの完了処理で背景作っているフラグ
		BattleStage._IsBattleMapLoadBackGroundFlag = false;
		// When no quest API call has been made yet, the ids come from the inspector fields
		// _QuestDeb and _AreaDeb plus a fixed map id, then quest start and map start requests go
		// out; setting the flag makes this run once.
		if (!GameApiManager.QUEST_API_FLAG) {
			//まずmap_idを得る
			UserDataManager._QuestId = _QuestDeb;
			UserDataManager._AreaId = _AreaDeb;
			UserDataManager._MapId = 83300001;
			//このmap_id_patternを入力
			MQuest quest = DatabaseHelper.GetQuest (UserDataManager._AreaId, UserDataManager._QuestId);
			UserDataManager._MapPattern = quest.map_order_pattern;

            var apiStart = new ApiQuestStart();
            apiStart.SendRequest(
                UserDataManager._AreaId, UserDataManager._QuestId,
                () => {
                    QuestManager.Instance.Init(UserDataManager._QuestId);
                    QuestManager.Instance.QuestJoin();

                    var mapApiStart = new ApiMapStart();
                    mapApiStart.SendRequest(
                        UserDataManager._MapId,
                        () => {
                        },
                        () => {

                        }
                    );

                },
                () => {

                },
                0
            );
			GameApiManager.QUEST_API_FLAG = true;
		}

		// Plain assignment replaces any handler registered before, so only this scene's
		// OnEventCall receives raised events while it lives.
		PhotonNetwork.OnEventCall = OnEventCall;
		// Mission quests hide the map name; all others show the current map record's name.
		if (parts_body_area_select.SELECT_QUEST_TYPE != QuestType.mission) {
			//通常マップ
			MQuestMap questMap = DatabaseHelper.GetQuestMap (UserDataManager._MapId);
			nowMapName.text = questMap.name;
		} else if(parts_body_area_select.SELECT_QUEST_TYPE == QuestType.mission) {
			//ミッション
			nowMapName.gameObject.SetActive(false);
		}
		
		string useBackImgName = BattleMapModel.GetMapBackGround (UserDataManager._MapId);
		BackgroundManager.instance.SwitchBg (useBackImgName, 2);

		MQuest nowQuestPattern = DatabaseHelper.GetQuest (UserDataManager._AreaId, UserDataManager._QuestId);
		clearCondition.text = nowQuestPattern.name;
		_FreeQuestManager = FreeQuestManager.instance;
		SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive (false, false);

		if (SceneManager.hasInstance) {
			SceneManager.instance.execloadflg = false;
		}
	}

	private void Start ()
	{
		object[] obj = new object[5 * 1024];
		for (int idx = 0; idx < obj.Length; idx++) {
			obj[idx] = new byte[1024];
		}
		obj = null;
		// Must be loaded before any lobby join, since both join paths read its room_capacity.
		targetArea = DatabaseHelper.GetQuestAreaById (UserDataManager._AreaId.ToString ());

		UserDataManager.instance.UpdateStat ();

		if (PlayerArrow.instance) {
			PlayerArrow.instance.UnsetPlayerSeed ();
		}

		// An empty exclusive password hides the town lock UI; any other value shows it.
		if (string.IsNullOrEmpty (UserDataManager._ExclusivePassword)) {
			TownRock.HideTownRockUI ();
		} else {
			TownRock.ShowTownRockUI ();
		}

		// The first fade's completion starts a 0.5 second wait before _waitHideSymbolFx is
		// cleared.
		FadeManager.FadeBlack (
			true, 0.5f,
			() => {
				CoroutineExtensions.WaitThenCallbackRoutine(this, 0.5f, () => {
				_waitHideSymbolFx = false;});
			}, true,false
		);

        //もしStartだったらタウンから帰還する場所を初期スタート地点に。
        switch (UserDataManager.instance._QuestActive.area_type) {
            //クエストだったら
            case 1: //初回クエスト
                // Area types 1, 2 and 5 send the player back to the quest counter and 4 to the
                // event counter; other types leave the town start position unchanged.
                TownScene.gTownStartPos = TownScene.TownStartPos.quest_counter;
                break;
            case 2: //いつでもクエスト
                TownScene.gTownStartPos = TownScene.TownStartPos.quest_counter;
                break;
            case 4: //期間限定クエスト
                TownScene.gTownStartPos = TownScene.TownStartPos.event_counter;
                break;
            case 5: //ガチャ限定クエスト
                TownScene.gTownStartPos = TownScene.TownStartPos.quest_counter;
                break;
            default:
                break;
        }

		// Area 99 overrides the counter choice with the tutorial position and hides the chat UI.
		if (UserDataManager.instance._QuestActive.area_id == 99) {
			TownScene.gTownStartPos = TownScene.TownStartPos.tutorial;
			parts_chat_new_ui.instance.SetActive (false);
		}

		// Needed before the camera target is placed on it and before CreatePlayer moves the seed
		// there.
		playerStartPos = GetPlayerStartPos ();
		// A bare object at the start position gives the camera something to follow until the
		// player exists.
		GameObject map_camera = new GameObject ("dummy_target");
		map_camera.transform.position = playerStartPos;
		CameraController.instance.target = map_camera;
		// May set scenarioFlag, which decides whether the fade-in and connect below run now or
		// after the scenario ends.
		CheckIntoScenario();

		if (!scenarioFlag) {
			FadeManager.FadeBlack (
				false, 0.5f,
				() => {
				}, false,false
			);
			// A resumed run and a lost battle's return have connected in CheckIntoScenario: a second Connect would wait for the
			// next disconnect (the one LoadNextLevel makes for the battle) and connect again, and the scene change would wait forever.
			if (!UserDataManager.instance._QuestActive.quest_clear && UserDataManager._AreaId != 99 && playerPosMode != PlayerPosMode.resume && playerPosMode != PlayerPosMode.symbol_lose) {
				PhotonManager.Connect ();
			}
		}
		// Runs one second later; until then _pattern and questType hold their defaults.
		CoroutineExtensions.WaitThenCallbackRoutine(this, 1, () => {
		_pattern = DatabaseHelper.GetQuest (UserDataManager._AreaId, UserDataManager._QuestId);
		questType = (QuestType)_pattern.type;
		if (_pattern != null) {
			SoundManager.instance.PlayBGMAfterFadeOut (_pattern.bgm.ToInt(), 1.0f);
			if (ScenarioSceneManager.isRunning) {
				ScenarioSceneManager.instance.beforeBGMID = _pattern.bgm.ToInt();
			}
		}});

		// 入場制限がない場合のみ、プレイヤーを生成する
		if(PhotonManager.IsTownLockRockClear()){
			// CreatePlayer ends without spawning outside area 99 unless already in a room;
			// OnJoinedRoom starts it again once a room is joined.
			StartCoroutine (CreatePlayer ());
		}

		UiManager.instance.SetBlocker (false);
	}

	/// <summary>
	/// Locks the menu and back button, hides chat and pad, and points the camera at a fresh dummy
	/// object that CheckMoveSymbol then moves onto each symbol.
	/// </summary>
	public void QuestClear ()
	{
		btn_menu.GetComponent<BoxCollider> ().enabled = false;
		SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate (() => {
				});
		if(ChatController.instance != null) {
			ChatController.instance.gameObject.SetActive(false);
		}
		SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive (false, false);

		questEndFlag = true;
		dummyObj = new GameObject();
		CameraController.instance.target = dummyObj;

		// Every saved symbol id whose symbol has a barrier gets the barrier hidden before the hide
		// sequence starts.
		string[] remove_symbol_ids = PlayerPrefs.GetString("JOIN_BATTLE_SYMBOL_IDS" ,"").Split(',');
		for(int i = 0; i <remove_symbol_ids.Length; i++){
			foreach(EnemySymbol enemySymbol in enemySymbolList) {
				if(enemySymbol._SymbolId == remove_symbol_ids[i]. ToInt() && enemySymbol._Barrier != null){
					enemySymbol._Barrier.SetActive(false);
				}
			}
		}
		// isMove false makes the camera jump to the first symbol instead of tweening.
		CheckMoveSymbol(false);

		if (!battleMapUIRoot.activeSelf) {
			Debug.LogError("BattleMap QuestClear UIRootがオフだったのでONにする。");
			battleMapUIRoot.SetActive(true);
		}
	}
	/// <summary>
	/// Created in QuestClear; CheckMoveSymbol and MoveSymbolEffect need it set before they run.
	/// </summary>
	private GameObject dummyObj;

	/// <summary>
	/// Handles one saved symbol per call: the first saved id matching a symbol is blanked and
	/// saved, the camera is placed, and after any fade the symbol is hidden, whose callback calls
	/// this again with isMove true. When nothing matches, the clear effect follows 0.5 seconds
	/// later. Example: saved "3,7" with both symbols present hides 3 (saving ",7"), then 7, then
	/// plays the effect.
	/// </summary>
	private void CheckMoveSymbol(bool isMove)
	{
		string[] remove_symbol_ids = PlayerPrefs.GetString("JOIN_BATTLE_SYMBOL_IDS" ,"").Split(',');
		for(int i = 0; i <remove_symbol_ids.Length; i++){
			foreach(EnemySymbol enemySymbol in enemySymbolList) {
				if(enemySymbol._SymbolId == remove_symbol_ids[i]. ToInt()){
					// Array.Clear nulls the entry and String.Join writes null as an empty field,
					// so the list keeps its length and later passes skip the spent id.
					Array.Clear(remove_symbol_ids, i, 1);
					string remove_symbol_ids_string = String.Join(",", remove_symbol_ids);
					PlayerPrefs.SetString("JOIN_BATTLE_SYMBOL_IDS", remove_symbol_ids_string);
					PlayerPrefs.Save();
					if(!isMove){
						Vector3 vector = enemySymbol.transform.position;
						Vector3 move_vector = new Vector3(vector.x, vector.y, Camera.main.transform.position.z);
						dummyObj.transform.position = move_vector;
					}

					// Waiting on the fade keeps the hide effect from playing while the screen is
					// covered.
					CoroutineExtensions.WaitThenCallbackRoutine(this, () => {
						return !FadeManager.instance.isActive();
					}, 
						()=> {
						MoveSymbolEffect(enemySymbol, isMove);
					});
					// Returns after the first match so only one symbol is handled per pass.
					return;
				}
			}
		}
		CoroutineExtensions.WaitThenCallbackRoutine(this, 0.5f, () => {
			ShowQuestClearEffect ();
		});
	}
	/// <summary>
	/// With isMove the camera dummy tweens to the symbol over 0.5 seconds before hiding it; without
	/// it the camera already jumped there and hiding waits 1 second. A null or destroyed symbol
	/// ends the chain here.
	/// </summary>
	private void MoveSymbolEffect(EnemySymbol symbol, bool isMove)
	{
		if(symbol) {
			if(isMove) {
				Vector3 vector = symbol.transform.position;
				// Keeps the camera's own z so only x and y follow the symbol.
				Vector3 move_vector = new Vector3(vector.x, vector.y, Camera.main.transform.position.z);
				LeanTween.move(dummyObj, move_vector, 0.5f)
					.setOnComplete(()=> {
					HideSymbol (symbol);
				});
			}
			else {
				CoroutineExtensions.WaitThenCallbackRoutine(this, 1f, () => {
					HideSymbol (symbol);
				});
			}
		}
	}

	/// <summary>
	/// The coroutine's callback re-enters CheckMoveSymbol, which is what drives the loop over saved
	/// symbols.
	/// </summary>
	private void HideSymbol (EnemySymbol symbol)
	{
		if(symbol) {
			StartCoroutine (symbol.HideSymbol (() => {
				CheckMoveSymbol(true);
			}));
		}
	}

	/// <summary>
	/// The result panel is activated at zero alpha once the clear effect finishes. After the
	/// jingle, BGM 20 starts only when GetPlayBGMID returns -1, that is when nothing else is
	/// playing.
	/// </summary>
	private void ShowQuestClearEffect ()
	{
		StageEffectController.instance.PlayEffect ("14_Panel_Quest_clear_fx_02", () => {
			this._ResultPanel.transform.gameObject.SetActive (true);
            _ResultPanel.resultPanel.alpha = 0f;
            
        }, 1f);
		SoundManager.instance.StopBGM ();
		SoundManager.instance.PlayJingle (2, () => {
			if (SoundManager.instance.GetPlayBGMID () == -1) {
				SoundManager.instance.PlayBGM (20);
			}
		});

		_FreeQuestManager.DropFreeQuestUI ();
	
		// The local player may not exist yet, so freezing it waits for it.
		CoroutineExtensions.WaitThenCallbackRoutine(this, () => {
			return PlayerCharacter.LocalPlayer != null;
		},
		()  => {
			PlayerCharacter.LocalPlayer.dontMove = true;
		}
		);
	}

	//移動先経由地ボタンの作成
	public void NextButtonInstansiate(List<int> destMapIDList)
	{
		// One button per destination map id; each clone is reparented under the grid and its scale
		// reset to 1, since reparenting in Unity keeps world scale.
		for (int i = 0; i < destMapIDList.Count; i++) {
			GameObject nextButtonClone = (GameObject)GameObject.Instantiate (nextButton);
			SetNextButton nextButtonController = nextButtonClone.GetComponent<SetNextButton> ();
			nextButtonController.SetNextUIButton (destMapIDList[i]);
			nextButtonClone.transform.parent = nextButtonGrid.transform;
			nextButtonClone.transform.localScale = new Vector3 (1f, 1f, 1f);
		}
		// Makes the NGUI grid lay out the new clones.
		nextButtonGrid.repositionNow = true;
	}

	/// <summary>
	/// Always returns false.
	/// </summary>
	bool BattleHistoryListCheck()//カウンターと同時に行われることは無いからここに
	{
		return false;
	}

	/// <summary>
	/// Called when the join timer runs out. Adding 5 gives the next lobby join a new room code:
	/// from 0 the count becomes 5 and the map code gets "_re1"; another timeout gives 10 and
	/// "_re2".
	/// </summary>
	private void ReConnectPhoton()
	{
		//もっかいConnectします。
		SingletonPhotonMonoBehaviour<BattleMapScene>.instance.SelfPhotonDisconnect ();
		PhotonManager.Connect ();
		PhotonJoinRetryCount += 5;
	}
		/// <summary>
		/// Created fresh on each lobby join, the previous one cancelled first, and cancelled in
		/// OnJoinedRoom once the player count check passes.
		/// </summary>
		private TaskEvent JoinTimeout;

	/// <summary>
	/// PUN calls this by name after a lobby join, and the two failure handlers call it again by
	/// name through Invoke, so renaming it breaks both.
	/// </summary>
	private void OnJoinedLobby()
	{
		if (!SoundManager.hasInstance) {
			Debug.LogError ("SoundManager.instance == null");
			return;
		}

		//ミッションのみ。
		if (questType == QuestType.mission) {
			// Mission state is checked on every lobby join: an unstarted mission starts with the
			// quest's clear criteria, a failed one ends the quest.
			if (_FreeQuestManager.MissionNotStarted) {
				_FreeQuestManager.QuestStart (_pattern.clear_criteria_id);
			} else if (_FreeQuestManager.MissionFailed) {
				MissionQuestFailed ();
				_FreeQuestManager.DropFreeQuestUI ();
			}
		}

		// Already in a room means no new join and no timer.
		if (PhotonNetwork.inRoom) {
			return;
		}

		if (JoinTimeout != null) {
			JoinTimeout.Cancel ();
		}
		JoinTimeout = this.gameObject.AddComponent<TaskEvent> ();
		// The timer gets ReConnectPhoton as its callback with 10 as its time value.
		JoinTimeout.Init (10, ReConnectPhoton);

		string mapCode = UserDataManager._MapId.ToString ();
        // Only exact multiples of 5 add the suffix, so a create or join failure, which adds 1,
        // goes back to the plain code. Example: count 5 gives "_re1", count 6 gives the plain map
        // id.
        if(PhotonJoinRetryCount > 0 && PhotonJoinRetryCount % 5 == 0)
			mapCode = mapCode + "_re" + (PhotonJoinRetryCount / 5);
		// All three properties must match for JoinRandomRoom to pick a room, so players on other
		// maps, builds or passwords never meet.
		Hashtable roomProps = new Hashtable () {
			{ "map", mapCode },
			{ "build", BuildEnvironment.Buildname },
			{ "ps", UserDataManager.RoomPassword }
		};
		string log = "RoomProperties : " + mapCode + " " + BuildEnvironment.Buildname + " 5090";
		// A failure lands in OnPhotonRandomJoinFailed.
		PhotonNetwork.JoinRandomRoom (roomProps, (byte)targetArea.room_capacity);

		if (!battleMapUIRoot.activeSelf) {
			Debug.LogError("BattleMap OnJoinedLobby UIRootがオフだったのでONにする。");
			battleMapUIRoot.SetActive(true);
		}
	}

	/// <summary>
	/// Builds the same map code as OnJoinedLobby so later random joins can find the new room.
	/// </summary>
	private void OnPhotonRandomJoinFailed()
	{
		string mapCode = UserDataManager._MapId.ToString ();
		if(PhotonJoinRetryCount > 0 && PhotonJoinRetryCount % 5 == 0)
			mapCode = mapCode + "_re" + (PhotonJoinRetryCount / 5);
		string[] roomPropsArray = {"map", "build", "ps"};
		Hashtable roomProps = new Hashtable () {
			{ "map", mapCode },
			{ "build", BuildEnvironment.Buildname },
			{ "ps", UserDataManager.RoomPassword }
		};
		RoomOptions r = new RoomOptions ();
		// Created hidden and closed, so no random join can enter before its creator has;
		// OnJoinedRoom opens it from the master client.
		r.isVisible = false;
		r.isOpen = false;
		r.maxPlayers = (byte)targetArea.room_capacity;
		r.customRoomProperties = roomProps;
		// Listing the keys for the lobby is what lets JoinRandomRoom filter on them.
		r.customRoomPropertiesForLobby = roomPropsArray;
		PhotonNetwork.CreateRoom (string.Empty,  r , TypedLobby.Default);
	}

	private void OnPhotonCreateRoomFailed()
	{
		// 失敗したので2秒後に再接続
		this.Invoke ("OnJoinedLobby", 2);
		// Each failure adds 1, and the lobby join is retried after 2 seconds.
		PhotonJoinRetryCount++;

	}

	private void OnPhotonJoinRoomFailed()
	{
		// 失敗したので2秒後に再接続
		this.Invoke ("OnJoinedLobby", 2);
		PhotonJoinRetryCount++;
	}

	/// <summary>
	/// Sends event 111 reliably with the symbol id and whether the symbol is local. If the town
	/// lock is not clear, no answer is awaited: the join flag is reset and the battle starts with
	/// retry count 0, the steps the event 111 handler takes with a received "rid".
	/// </summary>
	public static void RequestJoinOrder(int symbol_id, bool islocalSymbol){
		Hashtable commandData = new Hashtable();
		commandData.Add("si", symbol_id);
		commandData.Add("ls", islocalSymbol);
		PhotonNetwork.RaiseEvent(111, (commandData), true, null);

		if(!PhotonManager.IsTownLockRockClear ()) {
			if (EnemySymbol._LastHitSymbol != null) {
				EnemySymbol._LastHitSymbol._IsSendJoinOrder = false;
			}
			UserDataManager._BattleJoinRetryCount = 0;
			EnemySymbol.CallBattle ();
		}
	}

	private void OnJoinedRoom()
	{
		// A successful join ends the retry sequence, so the next lobby join uses the plain map
		// code.
		PhotonJoinRetryCount = 0;

		DialogManager.Close("dialog_body_ConectingNow");

		UserDataManager._LastJoinMapName = PhotonNetwork.room.name;
		PlayerPrefs.SetInt ("_MapRoomInstanceCount", UserDataManager._MapRoomInstanceCount);
		PlayerPrefs.Save ();

		//繋がっているサーバーのIPアドレスを保存しておく。
		if (!String.IsNullOrEmpty (PhotonNetwork.ServerAddress)) {
			// Keeps only the host part of a "host:port" address.
			UserDataManager._MapRoomIpAddress = PhotonNetwork.ServerAddress.Split (':') [0];
		}

		//このタイミングで規定人数を超えているかどうか確認する。
		if (CheckPlayerCount (_Photon.map_join_limit)) {
			// Only when CheckPlayerCount passes for the configured join limit does the player
			// spawn, the quest join run, map info get requested and the join timer stop; otherwise
			// the timer stays armed.
			StartCoroutine (CreatePlayer ());

			QuestManager.Instance.QuestJoin ();

			PhotonManager.SendCommand ("mapinfo");

			// The master client makes the room visible and open only now, after its own join,
			// ending the hidden state set at creation.
			if (PhotonNetwork.isMasterClient) {
				PhotonNetwork.room.visible = true;
				PhotonNetwork.room.open = true;
			}
			JoinTimeout.Cancel ();
		}
	}
	private void OnConnectionFail(DisconnectCause cause)
	{
	}

	/// <summary>
	/// Every client re-applies the current symbol visibility so the newcomer's character follows
	/// it. Only the master then checks names: with two or more players named like the newcomer, the
	/// first of them in the order OrderByNum gives by ID loses its RPCs and objects.
	/// </summary>
	private void OnPhotonPlayerConnected(PhotonPlayer player)
	{
		//途中入場なので設定反映
		AllSetRemotePlayerActive (IsEnableSymbol);
		if (!PhotonNetwork.isMasterClient) {
			return;
		}
		int counter = 0;
		string playerName = player.name;
		IEnumerable<PhotonPlayer> list = PhotonNetwork.playerList.OrderByNum (x => x.ID);
		foreach (var chara in list) {
			if (chara.name == playerName) {
				counter++;
			}
		}
		if (1 < counter) {
			foreach (var chara in list) {
				if (chara.name == playerName) {
					PhotonNetwork.RemoveRPCs(chara);
					PhotonNetwork.DestroyPlayerObjects(chara);
					break;
				}
			}
		}
	}

	/// <summary>
	/// FreeView中以外は全部のActive値を指定された状態に統一する
	/// </summary>
	public static void AllSetRemotePlayerActive(bool value)
	{
		// The local player is never touched, and objects already in the wanted state are skipped.
		foreach (PlayerCharacter _player in BattleCharacterList.instance._players) {
			if (!_player.isMe && _player.gameObject.activeSelf != value) {
				_player.gameObject.SetActive (value);
			}
		}
	}

	public void OnPhotonPlayerDisconnected(PhotonPlayer player)
	{
		// Only the master client removes a leaving player's buffered RPCs and objects.
		if (PhotonNetwork.isMasterClient) {
			PhotonNetwork.RemoveRPCs(player);
			PhotonNetwork.DestroyPlayerObjects(player);
		}
	}

	private void OnMasterClientSwitched(PhotonPlayer newMasterClient)
	{
		// The client that became master destroys remote player objects whose view has no owner
		// left.
		if (PhotonNetwork.player.ID == newMasterClient.ID) {
			GameObject[] remotePlayer = GameObject.FindGameObjectsWithTag("RemotePlayer");
			foreach (var obj in remotePlayer) {
				PhotonView view = obj.GetComponent<PhotonView>();
				if (view != null && view.owner == null) {
					PhotonNetwork.Destroy(view);
				}
			}
		}
	}

	#region push game
	protected override void Update ()
	{
		base.Update ();

		// A drop during a scenario is only flagged; this reconnects once the scenario ends, and
		// _IsReConnected keeps it from repeating.
		if (!ScenarioSceneManager.isRunning && !_IsReConnected && _IsScenarioSceneDisconnected) {
			// 途中で切れちゃっている時
			DialogManager.OpenConectingNow ();
			CallReConnect (null, 0);
			_IsReConnected = true;
			_IsScenarioSceneDisconnected = false;
		}

		// OneSecUpdate actually runs every 0.2 seconds: oneSec resets to 0 each time it reaches
		// 0.2.
		oneSec += Time.deltaTime;

		if (0.2f <= oneSec) {
			oneSec = 0f;
			OneSecUpdate ();
		}
	}
	private float oneSec = 0.0f;

	private void OneSecUpdate()
	{
		long time = ApiServerTime.Time;

		for(int i = 0; i < _BattleRoomInfoList.Count; i++) {
			// A room counts as due when it has a create time, its close time is at or before
			// server time and no win time is recorded; such symbols refresh on every tick while
			// that holds.
			if(_BattleRoomInfoList[i]._RoomCreateTime != 0 && _BattleRoomInfoList[i]._CloseTime <= time && _BattleRoomInfoList[i]._BattleWinTime == 0) {	
				EnemySymbol symbol = BattleMapPosInfo.GetEnemySymbolBySymbolId(_BattleRoomInfoList[i]._SymbolId);
				symbol.UpdateBattleRoomInfo();
			}
		}
	}

	#endregion

	private void OnEventCall (byte eventCode, object content, int senderId)
	{
		// Only a client with _Allowed false disconnects on purpose, closes dialogs and is sent to
		// the title by either button.
		if (eventCode == (byte)PhotonEventCodes.Mentenance) {
			//メンテ判定
			if (!UserDataManager._Allowed) {
				if (!UserDataManager._Allowed) {
					SelfPhotonDisconnect ();
					DialogManager.Close ();
					DialogManager.OpenDialog ("メンテナンス", "現在メンテナンス中です。\nしばらく時間を置いてから、\n再度ソウルアームズをプレイして下さい。", "OK", string.Empty, () => {
						
						SoundManager.instance.PlaySE (1, 1);
						SceneManager.LoadTitleScene ();
					},null, () => {
						SoundManager.instance.PlaySE (1, 1);
						SceneManager.LoadTitleScene ();
					});
				}
			}
		} else if (eventCode == (byte)PhotonEventCodes.ChatMessageEvent) {
			//チャットがMasterClientから送られてきました
			if (ChatController.instance._Enable) {
				// Content must be a Hashtable with string entries message, from_user_id and
				// from_user_name; the casts throw otherwise.
				Hashtable commandData = (Hashtable)content;
				String message = (String)commandData["message"];

				String data = (String)commandData ["from_user_id"];
				NgUser.userinfo user = NgUser.GetUser (data.ToInt ());
				// A message whose sender id equals the userid NgUser.GetUser returns for it is
				// dropped before any display or logging.
				if (user.userid == data.ToInt ()) {
					return;
				}
				var username = (String)commandData ["from_user_name"];

				if (parts_chat_new_ui.instance) {
					// When the area channel (key -1) is the open one, the message is appended;
					// otherwise that channel is marked unread and the badge updated.
					if(parts_chat_new_ui.instance.currentChannel != null &&
						parts_chat_new_ui.instance.currentChannel.userId == -1 &&
						parts_chat_new_ui.instance.hasOpened)
					{
						ChatLogData Data = new ChatLogData();
						Data.from_user_id = data.ToInt();
						Data.from_user_name = username;
						Data.message = message;
						parts_chat_new_ui.instance.AddChatMsg( Data );
					}else{
						if (parts_chat_new_ui.instance.chatChannels.ContainsKey(-1)) {
							parts_chat_new_ui.instance.chatChannels[-1].hasRead = false;
						}
						parts_chat_new_ui.instance.updateBadge();
					}
				}
				// The speech bubble and the chat log always get the message, whatever the chat
				// window shows.
				VisiblePlayerList.ShowMessage (StringExtention.ToInt (data), message, Constants.CHAT_AREA_COLOR);
				ChatLogger cLogger = ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME);
				cLogger.Addlog(ChatController.CHAT_AREA, message, data.ToInt(), username, "", 0, String.Empty);
			}
		} else if (eventCode == 101) {
			// symbolDic and the room list are replaced, not merged.
			symbolDic = new Dictionary<int, int>();
			Dictionary<int, object> infoDic = (Dictionary<int, object>)content;
			//MasterClientから敵のシンボル情報が送られてきました。
			_BattleRoomInfoList.Clear ();

			// A string "none" at key 0 gives every local symbol an entry with zero counts and
			// times.
			if (infoDic.ContainsKey (0) && (infoDic [0] as string) == "none") {
				//クリア済みと言うことなのでpc=0で作らせてください
				foreach (EnemySymbol e_symbol in enemySymbolList) {
					BattleRoomInfo info = new BattleRoomInfo ();
					info._RoomCreateTime = 0;
					info._RoomName = string.Empty;
					info._RoomIp = string.Empty;
					info._SymbolId = e_symbol._SymbolId;
					info._RoomId = 0;
					info._build = string.Empty;
					info._RepopTime = 0;
					symbolDic[info._SymbolId] = 0;
					info._PlayerCount = 0;
					info._RareEncounter = 0;
					info._HelpRequest = 0;
					info._BattleWinTime = 0;
					info._CloseTime = 0;

					_BattleRoomInfoList.Add (info);
				}
			} else {
				foreach (int roomKey in infoDic.Keys) {
					// Each key holds a string-keyed table; rct, brn, pc, re, hr, bet and rt are
					// required and cast directly, while bri and si are optional, si defaulting to
					// "0".
					Dictionary<string,object> data = (Dictionary<string,object>)infoDic[roomKey];

					long room_create_time = (long)data["rct"];
					string room_name = (string)data["brn"];
					string room_ip = string.Empty;
					if(data.ContainsKey("bri")) {
						room_ip = (string)data["bri"];
					}
					int player_count = (int)data["pc"];
					int rare_encount = (int)data["re"];
					int help_request = (int)data["hr"];
					long battle_win_time = (long)data["bet"];
					int repop_time = (int)data["rt"];
					string room_symbol_id;

					if(data.ContainsKey("si")) {
						room_symbol_id = (string)data["si"];
					} else {
						room_symbol_id = "0";
					}

					BattleRoomInfo info = new BattleRoomInfo ();
					info._RoomCreateTime = room_create_time;
					info._RoomName = room_name;
					info._RoomIp = room_ip;
					info._SymbolId = room_symbol_id.ToInt();
					info._RoomId = 0;
					info._build = string.Empty;
					info._RepopTime = repop_time;
					symbolDic[info._SymbolId] = 0;
					info._PlayerCount = player_count;
					info._RareEncounter = rare_encount;
					info._HelpRequest = help_request;
					info._BattleWinTime = battle_win_time;
					// A fresh entry always has _CloseTime 0, so it becomes create time plus the
					// battle's time limit minus 30 when the battle record exists. Example: rct
					// 1000 and time_limit 600 give 1570; without a record it stays 0.
					if(info._CloseTime == 0) {
						MQuestMapBattle mapData = BattleModel.GetMQuestMapBattle(room_symbol_id.ToInt());
						if(mapData != null) {
							info._CloseTime = info._RoomCreateTime + mapData.time_limit - 30;
						}
					}

					_BattleRoomInfoList.Add (info);
				}
			}

			// Each reported symbol id refreshes its symbol once.
			foreach(KeyValuePair<int, int> kvp in symbolDic) {
				EnemySymbol symbol = BattleMapPosInfo.GetEnemySymbolBySymbolId(kvp.Key);
				symbol.UpdateBattleRoomInfo();
			}
		} else if (eventCode == 111) {
			// The pending join flag is always reset, but the battle starts only when "rid" is
			// present, its value becoming the retry count.
			if (EnemySymbol._LastHitSymbol != null) {
				EnemySymbol._LastHitSymbol._IsSendJoinOrder = false;
			}
			Hashtable commandData = (Hashtable)content;
			if (!commandData.ContainsKey("rid"))
				return;

			UserDataManager._BattleJoinRetryCount = (int)commandData["rid"];
			EnemySymbol.CallBattle ();
		}
	}

	#region Player
	/// <summary>
	/// プレイヤーキャラ生成
	/// </summary>
	/// <returns>The player.</returns>

	IEnumerator CreatePlayer ()
	{
		// Area 99 spawns the seed locally from Resources; elsewhere it is network-instantiated,
		// but only while connected and in a room, otherwise the coroutine ends with no player.
		GameObject seedObj;
		if (UserDataManager._AreaId == 99) {
			seedObj = GameObject.Instantiate (Resources.Load<GameObject> ("PlayerSeed"), Vector3.zero, Quaternion.identity) as GameObject;
		} else if (PhotonNetwork.connected && PhotonNetwork.inRoom) {
			seedObj = PhotonNetwork.Instantiate ("PlayerSeed", Vector3.zero, Quaternion.identity, 0);
		} else {
			//NotConnect
			yield break;
		}

		PlayerSeed seed = seedObj.GetComponent<PlayerSeed> ();
		seedObj.transform.parent = transform;
		if (UserDataManager._AreaId == 99) {
			// Only the locally created seed is told to load its player prefab here.
			seed.LoadPlayerPrefabFromPool();
		}

		// The seed fills _Player later, so this waits one frame at a time.
		while (seed._Player == null) {
			yield return null;
		}

		GameObject playerObj = seed._Player.gameObject;
		playerObj.tag = "Player";
		PlayerCharacter player = seed._Player;
		player.isMe = true;
		// isMe and _UserId must be set before the init call, which sends _UserId.
		player._UserId = UserDataManager.instance._UserDataCur.t_user.id;

		if (UserDataManager._AreaId == 99) {
			CallOnTutorialInit (player);
		} else {
			CallOnInit (player);
		}

		//プレイヤー開始位置をセット
		seedObj.transform.position = playerStartPos;
		//シードにポジション設定完了を伝える
		seed._PositionSet = true;
		
		// The camera follows the player only outside a scenario.
		if (!ScenarioSceneManager.isRunning) {
			CameraController.instance.target = playerObj;
		}

		// The static battle-return flags are cleared only here, after spawn, so they still reach
		// GetPlayerStartPos and CheckIntoScenario. A fresh start saves its position as the resume
		// point, and a resume overrides the position with the saved one.
		switch (playerPosMode) {
			case PlayerPosMode.quest_start:
				//最初のシンボル接触フラグを消す
				UserDataManager._LookedSymbolIdList.Clear ();
				SaveResume (seedObj);
				break;
			case PlayerPosMode.symbol_win:
				BattleStage.WIN_LAST_BATTLE_FLAG = false;
				EnemySymbol.gEntered = false;
				if(UserDataManager._LastStageId.Count > 0)
				{
					UserDataManager._LastStageId.Clear();
				}

				SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive (true, true);
				break;
			case PlayerPosMode.symbol_lose:
				BattleStage.WIN_LAST_BATTLE_FLAG = false;
				EnemySymbol.gEntered = false;
				if(UserDataManager._LastStageId.Count > 0)
				{
					UserDataManager._LastStageId.Clear();
				}
				break;
			case PlayerPosMode.resume:
				LoadResume (seedObj);
				SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive (true, true);
				break;
		}

		if (PlayerArrow.instance) {
			PlayerArrow.instance.SetPlayerSeed ();
		}

		// After a loss dontMove is left as it was.
		if (playerPosMode != PlayerPosMode.symbol_lose) {
			player.dontMove = false;
		}
	}

	//シナリオイン
	public void CheckIntoScenario()
	{
		// A cleared quest plays its clear scenario if one exists, then QuestClear; without one
		// QuestClear runs at once. Otherwise the mode picks the scenario: quest_start tries a
		// start scenario then a spot start scenario, symbol_win one for the last entered symbol,
		// and each connects only after its scenario. A true scenarioFlag tells Start to skip its
		// own fade-in and connect.
		if (UserDataManager.instance._QuestActive.quest_clear) {
			//クリアしているのでクリアシナリオ
			MQuestScenario scenario = DatabaseHelper.GetQuestScenarioPlay(
				ScenarioFlag.QuestClear, 0);
			if (scenario != null) {
				SceneManager.LoadAddScenarioScene(scenario.scene, scenario.scene_title,
					() => {
					//シナリオ後にクリアディスプレイの方に流す。
					ScenarioEnd(() => {
						QuestClear();
					});
				}, true);
				scenarioFlag = true;
			} else {
				QuestClear();
			}
		} else {
			switch (playerPosMode) {
				case PlayerPosMode.quest_start:
					if (!scenarioFlag) {
						MQuestScenario scenario = DatabaseHelper.GetQuestScenarioPlay(ScenarioFlag.QuestStart, UserDataManager._MapId);
						if (scenario != null) {
							SceneManager.LoadAddScenarioScene(scenario.scene, scenario.scene_title,
								() => {
								ScenarioEnd(() => {
										 OnEnteredQuestStart();
									//Delay付きのConnect

									//シナリオの最中にPhotonが切れるかもしれないから、BattleMap終了時にScenarioがFlagが立っていたらReConnectを呼ぶ
									CallReConnectEx(()=>{
										DialogManager.OpenConectingNow ();
										} ,1);
									
								});
							}, true);
							scenarioFlag = true;
						}else{
							scenario = DatabaseHelper.GetQuestScenarioPlay(ScenarioFlag.SpotQuestStart, UserDataManager._MapId);

							if (scenario != null) {
								SceneManager.LoadAddScenarioScene (scenario.scene, scenario.scene_title,
									() => {
									ScenarioEnd (() => {
										OnEnteredQuestStart ();
										//Delay付きのConnect

										//シナリオの最中にPhotonが切れるかもしれないから、BattleMap終了時にScenarioがFlagが立っていたらReConnectを呼ぶ
										CallReConnectEx(()=>{
											DialogManager.OpenConectingNow ();
											} ,1);
										
									});
								}, true);
								scenarioFlag = true;
							}

						}
						// With no scenario found, the start effect plays right away.
						if (!scenarioFlag) {
							OnEnteredQuestStart ();
						}
					}
					break;
				case PlayerPosMode.symbol_win:
					if (!scenarioFlag) {
						MQuestScenario scenario = DatabaseHelper.GetQuestScenarioPlay (ScenarioFlag.SymbolBattle, UserDataManager.instance._LastEnteredSymbolId);
						if (scenario != null) {
							SceneManager.LoadAddScenarioScene (scenario.scene, scenario.scene_title,
								() => {
								ScenarioEnd (() => {
									CoroutineExtensions.WaitThenCallbackRoutine(this, () => {
										return PlayerCharacter.LocalPlayer != null;}, 
										()=> {
										PlayerCharacter.LocalPlayer.dontMove =  false;
									});

									//シナリオの最中にPhotonが切れるかもしれないから、BattleMap終了時にScenarioがFlagが立っていたらReConnectを呼ぶ

									if (UserDataManager._AreaId != 99) {
										PhotonManager.Connect();
									}
								});
							}, true);
							scenarioFlag = true;
						}
					}

					SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive (true, true);
					break;
				case PlayerPosMode.symbol_lose:

					if (UserDataManager._AreaId != 99) {
						PhotonManager.Connect ();
					}
					break;
				default:

					if (UserDataManager._AreaId != 99) {
						PhotonManager.Connect ();
					}
					SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive (true, true);
					break;
			}
		}
	}

	/// <summary>
	/// When ScenarioSceneManager.OnExit returns true, OnFinish waits 0.5 seconds and then until no
	/// dialogs remain; otherwise it runs at once. A null OnFinish is skipped either way.
	/// </summary>
	public void ScenarioEnd(System.Action OnFinish)
	{
		if (ScenarioSceneManager.OnExit()) {
			if (OnFinish != null) {
				CoroutineExtensions.WaitThenCallbackRoutine(this, 0.5f,  () => {
					CoroutineExtensions.WaitThenCallbackRoutine(this, () => {
						return DialogManager.instance._DialogList.Count <= 0;
					}, OnFinish);
				});
			}
		} else {
			if (OnFinish != null) {
				OnFinish();
			}
		}
	}

	/// <summary>
	/// Quest start and resume both take the quest's start position, which LoadResume later replaces
	/// for a resume; win and loss take the exit positions EnemySymbol stored.
	/// </summary>
	private Vector3 GetPlayerStartPos ()
	{
		Vector3 pos = Vector3.zero;
		switch (playerPosMode) {
			case PlayerPosMode.quest_start:
			case PlayerPosMode.resume:
				BattleMapPosInfo.GetQuestStartPos (UserDataManager._QuestId, out pos);
				break;
			case PlayerPosMode.symbol_win:
				pos = EnemySymbol.gExitWinPos;
				break;
			case PlayerPosMode.symbol_lose:
				// After a loss the pad goes off after 1 second, then back on 1 second after the
				// local player exists.
				pos = EnemySymbol.gExitLoosePos;
				//敗戦処理
				CoroutineExtensions.WaitThenCallbackRoutine(this, 1, () => {
				SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive (false, false);
				CoroutineExtensions.WaitThenCallbackRoutine(this, () => {
					return PlayerCharacter.LocalPlayer != null;
				},
					()=> {
					CoroutineExtensions.WaitThenCallbackRoutine(this, 1.0f, () => {
						SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive (true, true);
					});
				});});
				break;
		}
		return pos;
	}

	public void OnEnteredQuestStart ()
	{
		// The waits run on the GameCoreRoot instance rather than on this scene. The player is
		// frozen, "Quest_start" plays, then isTutorialDialog decides: 0 and any other value free
		// the player, 1 and 2 show the first or second tutorial message, which enables the pad
		// when closed.
		CoroutineExtensions.WaitThenCallbackRoutine (SingletonExecInEditNoUpdate<GameCoreRoot>.instance, () => {
			return PlayerCharacter.LocalPlayer != null;
		}, () => {
			PlayerCharacter.LocalPlayer.dontMove = true;
			StageEffectController.instance.PlayEffect ("Quest_start", () => {

				int dialogNo = isTutorialDialog ();
				switch (dialogNo) {
				case 0:
					CoroutineExtensions.WaitThenCallbackRoutine (this, () => {
						return PlayerCharacter.LocalPlayer != null;
					}, () => {
						PlayerCharacter.LocalPlayer.dontMove = false;
					});
					SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive (true, true);
					break;
				case 1:
					PlayerCharacter.LocalPlayer.dontMove = true;
					CoroutineExtensions.WaitThenCallbackRoutine (this, 0.5f, () => {
						DialogManager.OpenDialogOneButton ("共闘マップ", "この画面は“共闘マップ”です。\nここを起点に様々な魔物とバトルする事になります。\n魔物のシンボルに接触するとバトルがスタートします。", "OK", () => {
							SoundManager.instance.PlaySE (1, 3);
							DialogManager.Close ();
							UnityEngine.Object prefab = SingletonMonoBehaviour<ResourceManager>.instance.getResource ("Tutorial", "TutorialParts_BattleMap_Messeage_First");
							GameObject dialog = Instantiate (prefab) as GameObject;
							if (dialog != null) {
								// Set only when the tutorial prefab instantiated.
								PlayerCharacter.willDisableVirtualPadOnDontMove = true;
								dialog_body_tutorial d = dialog.GetComponent<dialog_body_tutorial> ();
								d.Open (() => {
									SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive (true, true);
								});
							}
						}, null);
					});
					break;
				case 2:
					PlayerCharacter.LocalPlayer.dontMove = true;
					CoroutineExtensions.WaitThenCallbackRoutine (this, 0.5f, () => {
						SoundManager.instance.PlaySE (1, 3);
						DialogManager.Close ();

						UnityEngine.Object prefab = SingletonMonoBehaviour<ResourceManager>.instance.getResource ("Tutorial", "TutorialParts_BattleMap_Messeage_Second");
						GameObject dialog = Instantiate (prefab) as GameObject;
						if (dialog != null) {
							PlayerCharacter.willDisableVirtualPadOnDontMove = true;
							dialog_body_tutorial tutorialDialog = dialog.GetComponent<dialog_body_tutorial> ();
							tutorialDialog.Open (() => {
								SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive (true, true);
							});
						}
					});
					break;
				default:
					CoroutineExtensions.WaitThenCallbackRoutine (this, () => {
						return PlayerCharacter.LocalPlayer != null;
					}, () => {
						PlayerCharacter.LocalPlayer.dontMove = false;
					});
					SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive (true, true);
					break;
				}
				// クエスト開始処理の最後にここが入るので、ミッションモードのみ時間カウントを始める。
				if (questType == QuestType.mission) {
					// Mission time counting starts only after the start effect, and only when
					// questType is already mission.
					_FreeQuestManager.UIShowFirst ();
				}
			}, 1);
		}  );
	}

	/// <summary>
	/// チュートリアルのダイアログ表示必要性チェック
	///  0:依頼書まで
	///  1:共闘マップ初回
	///  2:共闘マップ二回目
	/// </summary>
	private int isTutorialDialog ()
	{
		//1:最初。2:依頼書を出した後。

				int dialogNum = 0;
		// No quest records gives 1. Otherwise the first record, in array order, for quest 10001
		// played once and not cleared gives 1, or for quest 11001 likewise gives 2; anything else
		// gives 0.
		if (UserDataManager.instance._UserDataCur.t_user_quest == null || UserDataManager.instance._UserDataCur.t_user_quest.Length == 0) {
			dialogNum = 1;
		} else {
			foreach (TUserQuest userQuest in UserDataManager.instance._UserDataCur.t_user_quest) {
				if (userQuest.quest_id == 10001 && userQuest.plays == 1 && userQuest.clears == 0) {
					//1回だけ
					dialogNum = 1;
					break;
				}
				if (userQuest.quest_id == 11001 && userQuest.plays == 1 && userQuest.clears == 0) {
					//2回だけ
					dialogNum = 2;
					break;
				}
			}

		}
		return dialogNum;
	}

	/// <summary>
	/// 中ボス等のオスシナリオがあり待つ。
	/// </summary>
	public bool SymbolEncountScenario(int symbolId)
	{
			// Returns true after starting a mid-boss encounter scenario for the symbol, with
			// movement and pad off until it ends; false when none exists. LocalPlayer must be
			// non-null when a scenario is found.
			MQuestScenario scenario = DatabaseHelper.GetQuestScenarioPlay(ScenarioFlag.MidBossEncount, symbolId);

			if (scenario != null) {
				// Marking it running before loading makes any disconnect from now on wait for the
				// scenario's end.
				ScenarioSceneManager.isRunning = true;
				PlayerCharacter.LocalPlayer.dontMove = true;
				SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive(false, false);
				SceneManager.LoadAddScenarioScene(scenario.scene, scenario.scene_title, ()=> {
					if(PlayerCharacter.LocalPlayer!=null)
					{
						PlayerCharacter.LocalPlayer.dontMove = true;
						PlayerCharacter.LocalPlayer.dontMove = false;
					}
					SingletonMonoBehaviour<VirtualPad>.instance.SetPadActive(true, true);
				},true);
				scenarioFlag = true;
				return true;
			}
			return false;

	}


	/// <summary>
	/// プレイヤーキャラ生成後の初期化
	/// </summary>
	/// <param name="player">生成したプレイヤーキャラ</param>
	void CallOnTutorialInit (PlayerCharacter player)
	{
		// Builds the setup table locally and hands it straight to networkCharacter.OnInit, with no
		// RPC. UpdateBattleParam runs before battle_param_base is serialized.
		Dictionary<string, object> param = new Dictionary<string, object> ();
		player.seed.playerName = UserDataManagerBase.t_user.titleName;
		player.SetLv (UserDataManagerBase.t_user.level);
		UserDataManager.instance.UpdateBattleParam (true);

		//CONVENTION
		param ["battle_param_base"] = UserDataManager.instance._BattleParamBase.ToJson ();
		param ["_UserId"] = player._UserId.ToString ();
		param ["name"] = (UserDataManagerBase.t_user.title + "\\" + UserDataManagerBase.t_user.name);
		param ["lv"] = UserDataManagerBase.t_user.level;
		//vvvv Equipment
		param ["equip_main"] = UserDataManager.equipMain.equip_id;
		//Sub装備はSubが無いことは無いと思うけど、用心深く参照
		if (UserDataManager.equipSub.equip_id > 0) {
			// equip_sub is left out when the sub equip id is 0 or less.
			param ["equip_sub"] = UserDataManager.equipSub.equip_id;
		}
		param ["equip_body"] = UserDataManager.equipBody.equip_id;
		param ["equip_head"] = UserDataManager.equipHead.equip_id;
		//盛り付けはあるかも知れないので参照処理が必要かも
		param ["equip_dress_body"] = UserDataManager.GetEquipDressBodyId ();
		param ["equip_dress_head"] = UserDataManager.GetEquipDressHeadId ();
		//^^^^ Equipment
		param ["hair"] = UserDataManager.hair;
		param ["face"] = UserDataManager.face;
		param ["voice"] = UserDataManager.voice;
		param ["gender"] = UserDataManager.instance._UserDataCur.t_user_character.gender;

		TUserEquip equip = UserDataManager.equipMain;
		if (UserDataManager._AreaId != 99) {
			// First needs a slot with active_flag 1 and throws if none exists. The active skill is
			// written as id and level, for example "301:5".
			TUserEquipSlot es = equip.GetEquipSlotListAll ().First (s => s.active_flag == 1);
			List<string> skill_id_lv_list = new List<string>();

			param ["equip_main_active_skill_id"] = equip.GetActiveSkillId () + ":" + es.lv.ToString ();

			// Passive slots (active_flag 2 or 3) become "skill_id:lv:no" joined by commas, for
			// example "501:3:2,502:1:3"; the shared list is cleared before each later equip reuses
			// it.
			var list = equip.GetEquipSlotListAll ().Where (s => s.active_flag == 2 || s.active_flag == 3);
			list.Each ((s, i) => {
				skill_id_lv_list.Add (s.skill_id + ":" + s.lv + ":" + s.no);
			});
			param ["equip_main_passive_skill_ids"] = string.Join (",", skill_id_lv_list.ToArray ());

			if (UserDataManager.equipSub  .id > 0) {
				var sub = UserDataManager.equipSub;
				es = sub.GetEquipSlotListAll ().First (s => s.active_flag == 1);
				param ["equip_sub_active_skill_id"] = sub.GetActiveSkillId () + ":" + es.lv.ToString ();

				list = sub.GetEquipSlotListAll ().Where (s => s.active_flag == 2 || s.active_flag == 3);
				skill_id_lv_list.Clear ();
				list.Each ((s, i) => {
					skill_id_lv_list.Add (s.skill_id + ":" + s.lv + ":" + s.no);
				});
				param ["equip_sub_passive_skill_ids"] = string.Join (",", skill_id_lv_list.ToArray ());
			}

			if (UserDataManager.equipHead.id > 0) {
				list = UserDataManager.equipHead.GetEquipSlotListAll ().Where (s => s.active_flag == 2 || s.active_flag == 3);
				skill_id_lv_list.Clear ();
				list.Each ((s, i) => {
					skill_id_lv_list.Add (s.skill_id + ":" + s.lv + ":" + s.no);
				});
				param ["equip_head_passive_skill_ids"] = string.Join (",", skill_id_lv_list.ToArray ());
			}
			if (UserDataManager.equipBody.id > 0) {
				list = UserDataManager.equipBody.GetEquipSlotListAll ().Where (s => s.active_flag == 2 || s.active_flag == 3);
				skill_id_lv_list.Clear ();
				list.Each ((s, i) => {
					skill_id_lv_list.Add (s.skill_id + ":" + s.lv + ":" + s.no);
				});
				param ["equip_body_passive_skill_ids"] = string.Join (",", skill_id_lv_list.ToArray ());
			}
		}//end if(UserDataManager._AreaId != 99)

		player.networkCharacter.OnInit (param);
	}

	/// <summary>
	/// Sends look and equipment to every client through a buffered RPC.
	/// </summary>
	void CallOnInit (PlayerCharacter character)
	{
		Dictionary<string, object> param = new Dictionary<string, object> ();

		character.seed.playerName = UserDataManagerBase.t_user.titleName;

		param ["name"] = UserDataManagerBase.t_user.titleName;
		param ["equip_main"] = UserDataManager.equipMain.equip_id;
		param ["equip_sub"] = UserDataManager.equipSub.equip_id;
		param ["equip_body"] = UserDataManager.equipBody.equip_id;
		param ["equip_head"] = UserDataManager.equipHead.equip_id;
		param ["equip_dress_body"] = UserDataManager.GetEquipDressBodyId ();
		param ["equip_dress_head"] = UserDataManager.GetEquipDressHeadId ();
		param ["hair"] = UserDataManager.hair;
		param ["face"] = UserDataManager.face;
		param ["voice"] = UserDataManager.voice;
		param ["gender"] = UserDataManager.instance._UserDataCur.t_user_character.gender;
		param ["_UserId"] = character._UserId.ToString ();

		// Removing this view's earlier buffered RPCs first leaves only the newest OnInit in the
		// buffer for players who join later.
		PhotonNetwork.RemoveRPCs(character.photonView);
		character.photonView.RPC ("OnInit", PhotonTargets.AllBuffered, new object[] { param });
	}
	#endregion

	/// <summary>
	/// Does nothing when the global symbol list is null.
	/// </summary>
	public static void ReActiveSettingSymbol (bool value){
		if (BattleMapPosInfo.gEnemySymbolList != null) {
			foreach (EnemySymbol symbol in BattleMapPosInfo.gEnemySymbolList) {
				symbol.gameObject.SetActive (value);
			}
		}
	}
	public int GetQuestType ()
	{
		return _pattern.type;
	}
	/// <summary>
	/// Retires through ApiQuestRetire; only on success does the jingle play, after which the quest
	/// is exited and the login bonus check scene loads.
	/// </summary>
	private void QuestFailed ()
	{
		questEndFlag = true;
		PlayerCharacter.LocalPlayer.dontMove = true;

		var api = new ApiQuestRetire ();
		api.SendRequest (
			1,
			() => {
				SoundManager.instance.StopBGM (); 
				SoundManager.instance.PlayJingle (5, () => {
					UserDataManager.instance.ExitQuest (); 
					SceneManager.LoadLoginBonusCheck();
				}); 
			},() => {
				
			}
		);
	}

	/// <summary>
	/// Waits for the local player, freezes it and ends the quest through ApiQuestEnd; on success
	/// the fail jingle and "Quest_fail" effect play before leaving for the login bonus check.
	/// </summary>
	public void MissionQuestFailed ()
	{
		questEndFlag = true;
		CoroutineExtensions.WaitThenCallbackRoutine (this, () => {
			return PlayerCharacter.LocalPlayer != null;
		}, () => {
			PlayerCharacter.LocalPlayer.dontMove = true;

			var api = new ApiQuestEnd ();
			api.SendRequest (
				UserDataManager._AreaId, UserDataManager._QuestId,
				() => {
					SoundManager.instance.StopBGM (); 
					SoundManager.instance.PlayJingle (5);
					StageEffectController.instance.PlayEffect ("Quest_fail", () => {
						UserDataManager.instance.ExitQuest (); 
						SceneManager.LoadLoginBonusCheck();
					}, 1);
				},() => {
					
				}
			);
		}); 
	}

	#region シンボル座標セーブ・ロード
	private void SaveResume (GameObject seedObj)
	{
		// Stores world position under "playerPos" for LoadResume.
		PlayerPrefsX.SetVector3 ("playerPos", seedObj.transform.position);
	}

	/// <summary>
	/// Falls back to the quest start position when nothing is saved. The value goes to
	/// localPosition, relative to this scene object that CreatePlayer parents the seed to.
	/// </summary>
	public void LoadResume (GameObject seedObj)
	{
		Vector3 questStart;
		BattleMapPosInfo.GetQuestStartPos (UserDataManager._QuestId, out questStart);
		PlayerSeed seed = seedObj.GetComponent<PlayerSeed> ();
		seed._PositionSet = true;
		CameraController.instance.target = seedObj;
		seedObj.transform.localPosition = PlayerPrefsX.GetVector3 ("playerPos", questStart);

	}
	#endregion

	/// <summary>
	/// A disconnect this client made itself, or one after a reconnect has started, is ignored.
	/// During a scenario the drop is only flagged for Update; otherwise, outside area 99, the
	/// connecting dialog opens and a reconnect starts with a deadline of 300 plus UnixTime.Now(),
	/// whose failure sends the player to the title.
	/// </summary>
	void OnDisconnectedFromPhoton ()
	{
		_IsJoinRoom = false;

		if (!_IsReConnected && !PhotonManager._IsSelfDisconnect) {

			if (ScenarioSceneManager.isRunning) {
				//シナリオ中に切れた場合は、シナリオ終了後に再接続する。
				_IsScenarioSceneDisconnected = true;
				return;
			} else {
				if (UserDataManager._AreaId != 99) {
					DialogManager.OpenConectingNow ();
					CallReConnect (() => {
						DialogManager.OpenDialogOneButton ("通信タイムアウト", "通信を試みましたがタイムアウトになりました。\nタイトル画面に戻ります。", "OK", 
							()=> {
							SceneManager.LoadTitleScene ();
							SoundManager.instance.PlaySE (1, 1);
						}, () => {
							SceneManager.LoadTitleScene ();
							SoundManager.instance.PlaySE (1, 1);
						});
					}, 300 + UnixTime.Now ());
				}
			}

		}

		// Set on every disconnect, so later ones skip the branch above until _IsReConnected is
		// cleared again.
		_IsReConnected = true;
	}

	/// <summary>
	/// Pausing or resuming while onAnyHit is set marks the map background to reload. Outside
	/// offline mode, a master client then calls SwitchMasterClient.
	/// </summary>
	void OnApplicationPause (bool pauseStatus)
	{
		if (pauseStatus) {
			if(onAnyHit) {
				onApplicationPause = true;
				BattleStage._IsBattleMapLoadBackGroundFlag = true;
			}

		} else {
			Debug.LogError ("OnApplicationPause BattleMapScene OnResume");

			if(onAnyHit) {
				onApplicationPause = true;
				BattleStage._IsBattleMapLoadBackGroundFlag = true;
			}
		}

		if(PhotonNetwork.offlineMode){
			return;
		}

		//DevMaster退出か
		if(PhotonNetwork.isMasterClient){
			SwitchMasterClient();
		}
	}

	#region IPhotonRoomSetting implementation
	/// <summary>
	/// Drops the symbol references, including the static EnemySymbol._LastHitSymbol, so nothing
	/// reaches this scene's symbols after it is gone, and restores multi-touch.
	/// </summary>
	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		enemySymbolList.Clear ();
		enemySymbol = null;
		EnemySymbol._LastHitSymbol = null;
		DialogManager.instance.uiCamera.allowMultiTouch = true;
	}
	#endregion

}
