/*
 * Moves the game between Unity scenes and keeps a set of static flags that say which kind of scene
 * is active. Each public Load method sets shared static state on other managers, usually starts a
 * black fade, and hands a LoadNextLevel coroutine to the persistent singleton instance.
 * LoadNextLevel runs the exit clean-up, waits for the Photon disconnect, pending API calls and
 * bundle downloads, passes through BlankScene, and then starts LoadNextLevelDirectly for the
 * target scene. OnLevelWasLoaded recomputes the scene flags after every load. LoadBattleMapScene
 * uses the instance field execloadflg to ignore repeated calls until the target scene activates.
 */
#define _DEBUGLOGFATAL
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System;
public class SceneManager : SingletonExecInEdit<SceneManager>
{

	public FadeControl _FadeControl;

	public float _FadeTime  = 0.25f;

	/// <summary>
	/// Scene-type flags are overwritten by OnLevelWasLoaded on every load; only _isInitScene starts
	/// true, so it holds until the first load completes.
	/// </summary>
	public static bool _isInitScene      = true;
	public static bool _isTownScene      = false;
	public static bool _isBattleScene    = false;
	public static bool _isBattleMapScene = false;
	public static bool _isDownloadScene  = false;
	public static bool _isTutorialScene  = false;
	public static bool _isLoginBonusScene = false;
	public static bool _isTitleScene     = false;
	public static bool _isBlankScene     = false;
	public static bool _isCharaMakeScene     = false;

	private static string _blankSceneName = "BlankScene";

	/// <summary>
	/// One-shot hook: LoadNextLevel invokes it on the next scene change and then sets it back to
	/// null.
	/// </summary>
	public static Action _OnChangeScene = null;

	/// <summary>
	/// Written by LoadNextLevel before BlankScene is loaded, so it names the scene being left, not
	/// BlankScene.
	/// </summary>
	public static string _LastSceneName = string.Empty;

 	/// <summary>
 	/// Set only by LoadBattleMapScene but cleared by LoadNextLevelDirectly after any scene change.
 	/// </summary>
 	public bool execloadflg;



	protected override void AwakeEdit()
	{
		name = "SceneManager";
		transform.position = Vector3.zero;
	}

	protected override void AwakeRun()
	{
		base.AwakeRun();
		// The fade object is created as a child of this object, so it is kept across scene loads
		// together with it.
		_FadeControl = this.CreateFade();
		// Coroutines are started on this instance, so keeping it alive across loads lets
		// LoadNextLevel keep running after the old scene unloads.
		DontDestroyOnLoad(gameObject);
	}

	FadeControl CreateFade()
	{
		GameObject fadeObject = new GameObject("_fade");
		FadeControl fade = fadeObject.AddComponent<FadeControl>();
		fadeObject.transform.parent = this.transform;
		return fade;
	}


	public static void LoadTitleScene()
	{
		// Timescale操作不具合対応
		Time.timeScale = 1;
		// 通信切断
		if(SingletonPhotonMonoBehaviour<PhotonStatus>.instance._IsConnected == true)
		{
			PhotonManager._IsSelfDisconnect = true;
			PhotonNetwork.Disconnect();
		}
		FadeManager.FadeBlack(true, 0.5f,
		                      ()=>{
			instance.StartCoroutine(LoadNextLevel("TitleScene"));
		});
	}

	public static void LoadNewsScene()
	{
		FadeManager.FadeBlack(true, 0.5f,
		                      ()=>{
			instance.StartCoroutine(LoadNextLevel("NewsScene"));
		}, true);
	}

	public static void LoadInitSceneForNewUser()
	{
		FadeManager.FadeBlack(true, 0.5f,
		                      ()=>{
			DialogManager.CloseAll();
			// Resets payment authorization, deletes the stored key baseKey + "_0", and registers
			// the device again before InitScene loads synchronously. This path skips
			// LoadNextLevel, so it has no blank scene, no Photon wait and no _LastSceneName
			// update.
			QuaviNex.Payment.resetAuthorization();
			PlayerPrefs.DeleteKey(UuIdManager.baseKey + "_0");
			UuIdManager.DeviceEntry();
			UnityEngine.SceneManagement.SceneManager.LoadScene("InitScene");
		},
		true);
	}

	public static void LoadInitScene()
	{
		FadeManager.FadeBlack(true, 0.5f,
		                      ()=>{
			DialogManager.CloseAll();
			UuIdManager.StartGame();
			UnityEngine.SceneManagement.SceneManager.LoadScene("InitScene");
		}
		, true);
	}

	public static void LoadTownScene()
	{
		UnityEngine.Time.timeScale = 1;
		UserDataManager._IsBattle = false;
		FadeManager.FadeBlack(true, 0.5f,
		                      ()=>{
			DialogManager.CloseAll();
			SingletonExecInEdit<SceneManager>.instance.StartCoroutine(LoadNextLevel("TownScene"));
		}
		, true);
	}

	/// <summary>
	/// Returns true, and opens a one-button dialog that leads back to town, only when the area's
	/// type is 4 and the current local time is past the parsed to_at of the event's term. Every
	/// other area returns false. With no argument, the area is looked up from
	/// UserDataManager._AreaId.
	/// </summary>
	public static bool IsEventEnd(MQuestArea area = null)
	{
		if(area == null)
		{
			area = DatabaseHelper.GetQuestAreaById(UserDataManager._AreaId.ToString());
		}
		if(area.type == 4)
		{
			int term_id     = DatabaseHelper.GetMEventInfo(area.type_param).term_id;
			MTerms m_terms  = DatabaseHelper.GetMTermsById(term_id);
			DateTime nowtime      = System.DateTime.Now;
			DateTime endtime      = DateTime.Parse(m_terms.to_at);
			if(nowtime > endtime)
			{
				DialogManager.OpenDialogOneButton("イベント終了", "イベントは終了しました。\nタウンに戻ります。",
					"OK", ()=>{LoadTownScene();});
				return true;
			}
		}
		return false;
	}

	public static void LoadLoginBonusCheck(System.Action OnFinish = null)
	{
		if(_isBattleScene)
		{
			// When leaving a battle, the stage's Photon session is closed before the bonus check
			// runs.
			SingletonPhotonMonoBehaviour<BattleStage>.instance.SelfPhotonDisconnect();
		}
		LoginBonus.CheckBonus(OnFinish);
	}

	public static void LoadLoginBonus(System.Action OnFinish = null)
	{
		UnityEngine.Time.timeScale = 1;
		// ログインボーナスがあるときにフェードせずに表示してしまう
		LoginBonusNewUI2.OnFinishEvent = OnFinish;
		FadeManager.FadeBlack(true, 0.5f,
		                      ()=>{
			instance.StartCoroutine(LoadNextLevel("LoginBonusScene"));
		}, true);
	}

	public static void LoadCharaMake()
	{
		FadeManager.FadeBlack(true, 0.5f,
		                      ()=>{
			instance.StartCoroutine(LoadNextLevel("CharaMakeScene"));
		}
		);
	}


	public static void LoadResumeBattleMapscene()
	{
		UnityEngine.Time.timeScale = 1;

		// Copies the active quest's map, quest and area ids into UserDataManager. If the event has
		// ended, the method returns after IsEventEnd has opened its dialog, and no further state
		// is set.
		UserDataManager._MapId = UserDataManager.instance._QuestActive.map_id;
		UserDataManager._QuestId = UserDataManager.instance._QuestActive.quest_id;
		UserDataManager._AreaId = UserDataManager.instance._QuestActive.area_id;
		MQuestArea retAreaData = DatabaseHelper.GetQuestAreaById(UserDataManager._AreaId.ToString());

		if(SceneManager.IsEventEnd(retAreaData))
		{
			return ;
		}
		UserDataManager._SelectLocationId = retAreaData.location_id;
		MQuest m_quest = DatabaseHelper.GetQuest(UserDataManager._AreaId, UserDataManager._QuestId);
		UserDataManager._MapPattern = m_quest.map_order_pattern;
		QuestManager.QUEST_TIME = m_quest.time_limit;

		EnemySymbol.gIsResume = true;

		// Title.QUEST_RESUME_FLAG is set unless the stored playerPos is exactly (-2,-2,-2). A
		// missing key returns the default (-1,-1,-1), so the flag is set.
		if(PlayerPrefsX.GetVector3("playerPos", new Vector3(-1,-1,-1)) == new Vector3(-2,-2,-2))
		{
		}
		else
		{
			Title.QUEST_RESUME_FLAG = true;
		}
		
		LoadBattleMapScene();
	}

	/// <summary>
	/// バトルマップシーンのロード
	/// </summary>
	public static void LoadBattleMapScene()
	{	
		// Repeated calls are ignored until execloadflg is cleared. LoadNextLevelDirectly
		// clears it after the target scene is allowed to activate, and an area id of 0 clears it before throwing.
		if (instance.execloadflg)
			return;
		
		// Set before any check below, so the area-id failure path must clear it itself or later
		// calls would be ignored for good.
		instance.execloadflg = true;
		

				UnityEngine.Time.timeScale = 1;

				if(_isBattleScene)
				{
					SingletonPhotonMonoBehaviour<BattleStage>.instance.SelfPhotonDisconnect();
				}

				UserDataManager._IsBattle = false;
				
				if (UserDataManager._AreaId == 0)
				{
				    instance.execloadflg = false;
				    throw new UnityException("UserDataManager._AreaId is 0.");
				}
				
				// Registers the downloads for the area's bundles, then the battle set;
				// LoadNextLevel starts the download phase if any file is still missing.
				System.Collections.Generic.IList<MAssetBundle> list_local = DatabaseHelper.GetAssetBundleInfoList(UserDataManager._AreaId, 1);
				
				if (list_local != null)
				{
					foreach(var m_bundle in list_local)
					{
						DownloadManager.RegisterBundleDownload(m_bundle.bundle_category);
					}
				}
				DownloadManager.RegisterBundleDLForBattle();

				Panel_NowLoad_Tips2.QuestStart();
				
				
				FadeManager.FadeBlack(true, 0.5f,
											()=>{
						instance.StartCoroutine(LoadNextLevel("BattleMapScene"));
					},true);
	}



	public static void LoadBattleScene(string roomName)
	{
		// The room name is stored before the fade, so it is already set when BattleScene loads.
		UserDataManager._BattleRoomName = roomName;
				Panel_NowLoad_Tips2.QuestStart();
				FadeManager.FadeBlack(true, 0.5f,
					()=>{
				instance.StartCoroutine(LoadNextLevel("BattleScene"));
		},true);

	}

	public static void LoadTutorialScenarioScene()
	{
		FadeManager.FadeBlack(true, 0.5f,
		                      ()=>{
			instance.StartCoroutine(LoadNextLevel("TutorialScenarioScene"));
		}
		,true);

	}
	public static void LoadTutorialScenarioSceneNoFade()
	{
		// Starts the same coroutine as the faded version, with no fade first.
		instance.StartCoroutine(LoadNextLevel("TutorialScenarioScene"));

	}

	public static void LoadTutorialBattleScene(string prefabName = null, System.Action onFinish = null)
	{
		
		// A null or empty name clears both static fields, so values from an earlier call do not
		// carry into this tutorial.
		if(!string.IsNullOrEmpty(prefabName))
		{
			TutorialSceneManager.AssetCategory = "Tutorial";
			TutorialSceneManager.PrefabName = prefabName;
		}
		else
		{
			TutorialSceneManager.AssetCategory = null;
			TutorialSceneManager.PrefabName = null;
		}
		TutorialSceneManager.finishAction = onFinish;

		FadeManager.FadeBlack(true, 0.5f,
		                      ()=>{
			instance.StartCoroutine(LoadNextLevel("TutorialBattleScene"));
		},true);
	}

	public static void LoadTutorialGachaScene()
	{
		TutorialSceneManager.finishAction = null;

		FadeManager.FadeBlack(true, 0.5f,
		                      ()=>{
			instance.StartCoroutine(LoadNextLevel("TutorialGachaScene"));
		},true);

	}

	/// <summary>
	/// Runs on the persistent instance, and steps run in order: the time scale is reset, the
	/// one-shot hook runs, the shop and dialogs are closed, and the method waits for a full Photon
	/// disconnect and for any GameApiManager call to finish. It then runs the download phase for
	/// targets containing "BattleMap" or "Town", and loads BlankScene before the target.
	/// </summary>
	public static IEnumerator LoadNextLevel(string SceneName)
	{
		// Timescale操作不具合対応
		UnityEngine.Time.timeScale = 1;


		if(_OnChangeScene != null)
		{
			_OnChangeScene();
			_OnChangeScene = null;
		}

		// シーンを抜ける時にショップが開いていたらロックを確実に解除
		if(ItemShop.instance != null && ItemShop.instance.isOpen)
		{
			ItemShop.instance.CloseShop(false);
		}

		// Read before any load starts, so this is still the scene being left.
		_LastSceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

		DialogManager.CloseAll();

		if(ChatLabelManager.instance != null)
		{
			ChatLabelManager.instance.AllDisableChatLabel();
		}

		if(PhotonNetwork.connectionState != ConnectionState.Disconnected)
		{
			PhotonManager._IsSelfDisconnect = true;
			PhotonNetwork.Disconnect();
			// Waits one frame at a time until the state reaches Disconnected; there is no timeout.
			while(PhotonNetwork.connectionState != ConnectionState.Disconnected)
			{
				yield return null;
			}
		}

		// バトルのシーンから抜けるとき
		// 次のロードシーン上で GameAPI が途中だと、システムの動作を邪魔するので待つ
		while(SingletonMonoBehaviour<GameApiManager>.instance.ApiConnectingFlag)
		{
			yield return null;
		}

		if(SceneName.Contains("BattleMap") && (!DownloadManager.IsAllFileLoaded()))
		{
		    PhotonNetwork.PrefabCache.Clear();
			DownloadManager.instance.StartDownloadPhase();
		    while(DownloadManager.IsActive)
		    {
		        yield return null;
		    }
		}
		else if(SceneName.Contains("Town"))
		{
			PhotonNetwork.PrefabCache.Clear();
			// Uses the flags of the scene being left, so only a return from battle or battle map
			// registers the town bundles again.
			bool returnFromBattle = (_isBattleScene || _isBattleMapScene);
			DownloadManager.instance.UnloadBattleRelatedBundles(returnFromBattle);

			if(returnFromBattle)
			{
				DownloadManager.RegisterBundleDLForTown();
			}
			if(!DownloadManager.IsAllFileLoaded())
			{
				DownloadManager.instance.StartDownloadPhase();
				while(DownloadManager.IsActive)
				{
					yield return null;
				}
			}
		}
		AsyncOperation ao = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(_blankSceneName);
		ao.allowSceneActivation = false;
		// With allowSceneActivation false, Unity stops async progress at 0.9, so this loop waits
		// for the load to finish without switching scenes.
		while (ao.progress < 0.9f)
		{
			yield return null;
		}
		ao.allowSceneActivation = true;
		
		//blank scene のフレームを挟む・・・
		yield return null;
		// Started as a separate coroutine, so the unload and GC below run about 2 seconds later,
		// while or after the target scene loads.
		instance.StartCoroutine(LoadNextLevelDirectly(SceneName));

		yield return new WaitForSeconds(2f);
		Resources.UnloadUnusedAssets();
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();

	}

	private static IEnumerator LoadNextLevelDirectly(string SceneName)
	{
		// Timescale操作不具合対応
		UnityEngine.Time.timeScale = 1;

		// Same 0.9 progress wait as for the blank scene. execloadflg is cleared only after
		// activation is allowed, so a new battle map request is accepted from that point.
		AsyncOperation ao = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(SceneName);
		ao.allowSceneActivation = false;
		while(ao.progress < 0.9f)
		{
			yield return null;
		}
		ao.allowSceneActivation = true;
		
		instance.execloadflg = false;

	}

	public static ScenarioSceneManager LoadAddScenarioScene(string name, string title = null, System.Action onFinish = null, bool isResumeBGM = true)
	{
// Timescale操作不具合対応
		UnityEngine.Time.timeScale = 1;

		// Scenario settings are applied only when the prefab carries ScenarioSceneManager.
		// Otherwise the method returns null and ScenarioSceneManager.isRunning is left unchanged.
		GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("ScenarioManager"));
		ScenarioSceneManager scenarioManager = go.GetComponent<ScenarioSceneManager>();
		if(scenarioManager != null)
		{
			ScenarioSceneManager.isRunning = true;
			scenarioManager.AssetCategory = "Scenario";
			scenarioManager.PrefabName = name;
			scenarioManager.Title = title;
			scenarioManager.finishAction = onFinish;
			scenarioManager.isResumeMusic = isResumeBGM;
		}
		return scenarioManager;
	}
	
	public static TutorialSceneManager LoadAddTutorialScene(string prefabName, System.Action onFinish = null)
	{
		
// Timescale操作不具合対応
		UnityEngine.Time.timeScale = 1;

		//もし残存していたら削除しておく
		if(SingletonMonoBehaviour<TutorialSceneManager>.hasInstance)
			UnityEngine.GameObject.DestroyImmediate(SingletonMonoBehaviour<TutorialSceneManager>.instance.gameObject);
		
		// The prefab path is "Tutorial/TutorialObject/" plus prefabName. A leftover
		// TutorialSceneManager was destroyed at once above, so the new one becomes the single
		// instance.
		GameObject obj = (GameObject)GameObject.Instantiate(Resources.Load("Tutorial/TutorialObject/" + prefabName));
		
		if(obj != null)
		{
			GameObject go = (GameObject)GameObject.Instantiate(Resources.Load("Tutorial/TutorialSceneManager"));
			TutorialSceneManager tutorialManager = go.GetComponent<TutorialSceneManager>();
			if(tutorialManager != null)
			{
				tutorialManager.TutorialObject = obj;
		
				TutorialSceneManager.finishAction = onFinish;
				
				// The tutorial object is parented under the manager, and isInOutFade is copied
				// only when the object has a UITutorialObjectParam.
				tutorialManager.TutorialObject.transform.parent = tutorialManager.transform;
				
				tutorialManager._currentUITutorialObjectParam = tutorialManager.TutorialObject.GetComponent<UITutorialObjectParam>();
				
				if(tutorialManager._currentUITutorialObjectParam != null)
				{
					tutorialManager.isInOutFade = tutorialManager._currentUITutorialObjectParam._InOutFade;		
				}
				
				return tutorialManager;
			}
		}else{
			Debug.LogError("SceneManager.LoadAddTutorialScene : Prefab Load Error => " + prefabName);
		}
		return null;
		
	}

	/// <summary>
	/// Each flag is a substring test on the active scene name, so one scene can set several flags.
	/// For example, "TutorialBattleScene" sets both _isBattleScene and _isTutorialScene, while
	/// "BattleMapScene" sets _isBattleMapScene but not _isBattleScene.
	/// </summary>
	private void OnLevelWasLoaded(int level)
	{

		Scene activeScene = UnityEngine.SceneManagement.SceneManager.GetActiveScene();

		_isBattleScene      = activeScene.name.Contains("BattleScene");
		_isBattleMapScene   = activeScene.name.Contains("BattleMapScene");
		_isTownScene        = activeScene.name.Contains("TownScene");
		_isDownloadScene    = activeScene.name.Contains("DownLoadScene");
		_isInitScene        = activeScene.name.Contains("InitScene");
		_isLoginBonusScene  = activeScene.name.Contains("LoginBonusScene");
		_isTitleScene       = activeScene.name.Contains("TitleScene");
		_isBlankScene       = activeScene.name.Contains("BlankScene");
		_isTutorialScene    = activeScene.name.Contains("Tutorial");
		_isCharaMakeScene   = activeScene.name.Contains("CharaMake");

	}

}
