/*
 * Runs a resumable tutorial flow driven by a per-device step counter. The counter is stored in
 * PlayerPrefs under "tutorial_start_" plus the device uuid. Update reads it once per dispatch and
 * routes to character making, one of three scripted battles, scenario scenes, the login bonus or
 * the town. Each stage's completion callback raises the counter and clears the static _inited, so
 * the next Update dispatches the following stage. Server requests confirm progress and reopen a
 * retry dialog on failure, and LoadTutorialStepFromStatus rebuilds the local counter from the
 * server's tutorial status.
 */
using UnityEngine;
using System;

public class TutorialManager : MonoBehaviour
{
	public const int TutorialMGachaTabId = 0;
	
	//チュートリアルの最中に抜けないためのフラグ重複で感動パート抜けてガチャに週間行かないように
	// ---------------- ################ static field ################ ----------------
	protected static bool _tutorial_Exit;


	/// <summary>
	/// Set true only when the skip branch in Update completes.
	/// </summary>
	public static bool _isSkipUser = false;

	private static Action _partsNoneL = null;
	private static Action _partsNoneR = null;
	private static Action _partsGetGachaR = null;
	private static Action _partsNoneSc = null;

	// Use this for initialization
	void Awake () {
		// _inited is static and would keep its value from an earlier manager; clearing it makes
		// the first Update of this instance dispatch.
		_inited = false;
		SingletonMonoBehaviour<InputManager>.instance.AndroidBackButtonDelegateClear();
	}
	
	void Start () {
	}

	/// <summary>
	/// While this is false and skipApi_end is true, the next Update reads the stored step and
	/// dispatches; stage callbacks set it back to false to move on.
	/// </summary>
	public static bool _inited = false;
	/// <summary>
	/// Goes false only while the skip request is in flight, holding off Update so no second request
	/// is sent; both request callbacks set it true again.
	/// </summary>
	private bool skipApi_end = true;
	//ゲーム本編へのスキップ/通常チェック/チュートリアルスキップチェック
	void Update () {
		if(skipApi_end == true && _inited == false)
		{
			_inited = true;
			
			// A missing key reads as 0, the fresh start that opens character making.
			int tutorialStartStep = PlayerPrefs.GetInt("tutorial_start_"+UuIdManager.instance.uuid,0);
			
			TownScene.gOpenCharaMakeWhenLoad = false;
			
			
			// Steps 0 to 5 cover the stages up to the third battle and get the fake body
			// equipment; case 9 later swaps in the body from the initial user data.
			if(0 <= tutorialStartStep && tutorialStartStep < 6)
			{
				//チュートリアル中はキーパースロットは女
				UserDataManager.instance.SetEquipBodySetFake(32100900);
			}
			
			
			
			
			// The skip branch needs the server skip flag, a stored step of exactly 1 and no exit
			// yet.
			if(UserDataManagerBase.t_user.skip != 0 && tutorialStartStep == 1 && GetTutorialExit() == false)
			{	
				// The step is stored as 7 before any request, so the next dispatch takes case 7
				// whether the skip request succeeds or fails.
				_inited = false;
				PlayerPrefs.SetInt("tutorial_start_"+UuIdManager.instance.uuid,7);
				// A server tutorial step of 5 or more marks the user ready locally without sending
				// the skip request.
				if((int)GetTutorialStep() >= 5){
					_isSkipUser = true;
					UserDataManager.gUserReady = true;
					UserDataManager.gTrueDeviceEntry = false;
					SetTutorialExit(true);
				}else{
					//通信エラー時に再送できるように成功するまでline255へ帰ってこない為にfalse
					skipApi_end = false;

					SendTutorialResumePoint(1);
					ApiTutorialSkip api = new ApiTutorialSkip();
					
					api.SendRequest(()=>{
						_isSkipUser = true;
						UserDataManager.gUserReady = true;
						UserDataManager.gTrueDeviceEntry = false;
						SetTutorialExit(true);
						skipApi_end = true;
					},()=>{
						// On failure all dialogs close and the title scene loads; releasing
						// skipApi_end lets a later dispatch run with the stored step 7.
						DialogManager.Close();
						SceneManager.LoadTitleScene();
						skipApi_end = true;
					});
				}
				
			}else{
				// Stages advance in pairs: after each battle the callback raises the step to an
				// even value, and the resume request's success raises it to the next odd stage,
				// e.g. 1 → 2 → 3. Steps 2, 4 and 6 dispatch nothing here.
				switch(tutorialStartStep)
				{
				//ゲームを最初から始めました
				case 0:
					TownScene.gOpenCharaMakeWhenLoad = true;
					SceneManager.LoadCharaMake();
					break;
				//前回はチュートリアルの１戦途中で落ちました
				case 1:
					SendTutorialResumePoint(1);
					SingletonMonoBehaviour<SoundManager>.instance.StopBGM();
					// UpTutorialStep must run before SendApiTutorialResume, which derives the
					// server step from the value just stored.
					SceneManager.LoadTutorialBattleScene("new_tutorial_scene_123", ()=>{
						UpTutorialStep();
						SendApiTutorialResume();
					});
					break;
				//感動パートの途中です
				case 2:
					break;
				//前回はチュートリアルの２戦途中で落ちました
				case 3:
					SendTutorialResumePoint(2);
					SceneManager.LoadTutorialBattleScene("new_tutorial_scene_456", ()=>{
						UpTutorialStep();
						SendApiTutorialResume();
					});
					break;
				//ガチャ回しの途中です
				case 4:
					break;
				//前回はチュートリアルの３戦途中で落ちました
				case 5:
					SendTutorialResumePoint(3);
					SceneManager.LoadTutorialBattleScene("new_tutorial_scene_789", ()=>{
						UpTutorialStep();
						SendApiTutorialResume();
					});
					break;
				//フレンド戦の途中です
				case 6:
					break;
				//エピローグシナリオの残りがまだです
				case 7:
					SendTutorialResumePoint(4);
					// Raises the step to 8 and re-arms dispatch, so the next frame runs the login
					// bonus stage.
					TutorialScenarioEnd();
					break;
				//ログボがまだです
				case 8:
				{
					SingletonMonoBehaviour<SoundManager>.instance.StopBGM();
					// After half a second the login bonus check runs only if no dialog is open;
					// otherwise nothing loads, and since _inited stays true Update does not
					// dispatch again.
					this.WaitThenCallbackRoutine(0.5f, ()=> {
						if(SingletonExecInEdit<DialogManager>.instance._DialogList.Count == 0){
							SceneManager.LoadLoginBonusCheck(()=>{
								// Raises the step to 9 before the scenario scene loads, so the
								// three-years story is the next stage.
								TutorialScenarioEnd();
								SceneManager.LoadTutorialScenarioScene();
							});
						}
					});
				}
					break;
				//３年後ストーリーがまだです
				case 9:
					SendTutorialResumePoint(5);
					SingletonMonoBehaviour<SoundManager>.instance.StopBGM();
					
					SceneManager.LoadAddScenarioScene("main_scenario_005", string.Empty, ()=>{
						//キーパースロット中身差し替え
						MUserInit mUserInit = DatabaseHelper.GetMUserInit();
						UserDataManager.instance.SetEquipBodySetFake(mUserInit.body_equip);
						
						// The story's end is reported to the server, whose success stores step 10 and dispatches again.
						SendApiTutorialThreeYears();
					},true);
					break;
				//前回はチュートリアル終了中に落ちました
				case -999:
					UserDataManager.gUserReady = true;
					UserDataManager.gTrueDeviceEntry = false;
					SetTutorialExit(true);
					SceneManager.LoadTownScene();
					break;
				// Any other step, including the 10 stored after the three-years story, is logged
				// and treated as a finished tutorial: user marked ready, town loaded.
				default:
					Debug.LogError("TutorialManager Update default tutorial_step = "+tutorialStartStep);
					SingletonMonoBehaviour<SoundManager>.instance.StopBGM();
					UserDataManager.gUserReady = true;
					UserDataManager.gTrueDeviceEntry = false;
					SetTutorialExit(true);
					SceneManager.LoadTownScene();
					break;
				}
			}
		}
	}

	//PlayerPref.tutorial_startそのものを足すのでシンプルで止める
	//途中で落ちた時にどのパート以前に戻すか明示する為に付けた
	public static void UpTutorialStep()
	{
		// Read, increment and write, saved at once so a restart resumes from the new stage; from a
		// missing key it goes 0 → 1.
		int tutorialStartStep = PlayerPrefs.GetInt("tutorial_start_"+UuIdManager.instance.uuid,0);
		tutorialStartStep += 1;
		PlayerPrefs.SetInt("tutorial_start_"+UuIdManager.instance.uuid,tutorialStartStep);
		PlayerPrefs.Save();
		
		// Replaces the Android back button handler with an empty one.
		SingletonMonoBehaviour<InputManager>.instance.SetAndroidBackButtonDelegate(()=>{});
	}

	/// <summary>
	/// Stacks a TapJoy tutorial-step event with the given point and sends every stacked event at
	/// once.
	/// </summary>
	private void SendTutorialResumePoint(int point)
	{
		var step = new TapJoyEvent.TutorialStep();
		step.SetStep(point);
		TapJoyManager.StackCustomEvent(step);
		TapJoyManager.SendAllCustomEvent();
	}

	/// <summary>
	/// Writes and saves the step immediately; callers clear _inited afterwards so the new stage
	/// dispatches.
	/// </summary>
	public static void SetTutorialStartStep(int step)
	{
		PlayerPrefs.SetInt("tutorial_start_"+UuIdManager.instance.uuid,step);
		PlayerPrefs.Save();
	}
	
	
	// スタート時に必要な情報をサーバーから取ってくるAPIを送る
	public void SendApiTutorialPrologue()
	{		
		// A new request object is built on every call, including each retry from the error dialog.
		ApiTutorialPrologue api = new ApiTutorialPrologue();
		
		api.SendRequest(
			() => {
			
			//次のステートへ進む(次回の起動時にはこの値が見られ、シナリオの最初から始まる)
			SetTutorialStartStep(2);
			
			//初期化を走らせ直して、次はSendApiTutorialStartの呼ばれないステートへ強制的に飛ばしてTitleIndex2へ進む
			_inited = false;
			
			},
			() => {
			// The retry button calls this method again, with no retry limit; the stored step stays
			// unchanged until a request succeeds.
			DialogManager.OpenDialogOneButton("通信エラー", SystemStrings.GetApiError(api.GetErrorCode()), "リトライ", () => 
			{
				SendApiTutorialPrologue();
			}, null);
				
			});
	}
	
	
	// ヴォルフのイベント直前からの再開用	
	
	public void SendApiTutorialResume()
	{		
		int tutorial_step = PlayerPrefs.GetInt("tutorial_start_"+UuIdManager.instance.uuid, 0);
		Debug.LogError("SendApiTutorialResume tutorial_step = "+tutorial_step);

		// Integer division maps the even step stored after a battle to the server step: 2 → 2, 4 →
		// 3, 6 → 4.
		tutorial_step = tutorial_step / 2 + 1;

		ApiTutorialResume api = new ApiTutorialResume();
		
		api.SendRequest(
			tutorial_step, 			// 次のステップ
			() => {
			
				// On success the stored step rises to the next odd stage and dispatch is re-armed.
				TutorialScenarioEnd();
			
			},
			() => {
			DialogManager.OpenDialogOneButton("通信エラー", SystemStrings.GetApiError(api.GetErrorCode()), "リトライ", () => 
			{
				SendApiTutorialResume();
			}, null);
				
			});
	}
	
	//3年前ストーリーの前　API通信
	public void SendApiTutorialThreeYears()
	{		
		ApiTutorialThreeYears api = new ApiTutorialThreeYears();
		
		api.SendRequest(
			() => {
		
			SetTutorialStartStep(10);
			
			//初期化を走らせ直して、次はSendApiTutorialStartの呼ばれないステートへ強制的に飛ばしてTitleIndex2へ進む
			_inited = false;
			
			},
			() => {
			// For this one error code the step is still stored as 10 before the retry dialog
			// opens, but _inited is not cleared.
			if(api.GetErrorCode() == 1040102)
			{
				SetTutorialStartStep(10);
			}
			DialogManager.OpenDialogOneButton("通信エラー", SystemStrings.GetApiError(api.GetErrorCode()), "リトライ", () => 
			{
				SendApiTutorialThreeYears();
			}, null);
				
			});
	}
	
	//ガチャ直前の API通信
	public void SendApiTutorialGacha()
	{		
		ApiTutorialIndex2 api = new ApiTutorialIndex2();
		
		api.SendRequest(
			() => {
			
			// Success stores 7, the epilogue stage, and re-arms dispatch.
			SetTutorialStartStep(7);
			
			//初期化を走らせ直して、次はSendApiTutorialStartの呼ばれないステートへ強制的に飛ばしてTitleIndex2へ進む
			_inited = false;
			
			},
			() => {
			DialogManager.OpenDialogOneButton("通信エラー", SystemStrings.GetApiError(api.GetErrorCode()), "リトライ", () => 
			{
				SendApiTutorialGacha();
			}, null);
				
			});
	}
	
	
	//キャラメイク中の仮データをPlayerPrefsに保存する
	public static void SaveTutorialCharacterData(string name, int gender, int hair, int face, int voice)
	{
		// Each field gets its own uuid-suffixed key and all are saved together, so
		// LoadTutorialCharacterData can restore them after a restart.
		PlayerPrefs.SetInt("tutorial_gender_"+UuIdManager.instance.uuid,gender);
		PlayerPrefs.SetString("tutorial_name_"+UuIdManager.instance.uuid,name);
		PlayerPrefs.SetInt("tutorial_hair_"+UuIdManager.instance.uuid,hair);
		PlayerPrefs.SetInt("tutorial_face_"+UuIdManager.instance.uuid,face);
		PlayerPrefs.SetInt("tutorial_voice_"+UuIdManager.instance.uuid,voice);
		PlayerPrefs.Save();
	}

	public static void LoadTutorialCharacterData()
	{
		// Only a stored step above 0 restores the values, so at 0 and at -999 the user data is
		// left untouched; missing keys read as 0 or an empty name.
		if(PlayerPrefs.GetInt("tutorial_start_"+UuIdManager.instance.uuid,0) > 0) // 0のない場合は処理しない（例外処理）
		{
			int gender = PlayerPrefs.GetInt("tutorial_gender_"+UuIdManager.instance.uuid,0);
			string name = PlayerPrefs.GetString("tutorial_name_"+UuIdManager.instance.uuid,String.Empty);
			int hair = PlayerPrefs.GetInt("tutorial_hair_"+UuIdManager.instance.uuid,0);
			int face = PlayerPrefs.GetInt("tutorial_face_"+UuIdManager.instance.uuid,0);
			int voice = PlayerPrefs.GetInt("tutorial_voice_"+UuIdManager.instance.uuid,0);
			
			UserDataManagerBase.t_user_character.gender = gender;
			UserDataManagerBase.t_user.name = name;
			UserDataManagerBase.t_user_character.face = face;
			UserDataManagerBase.t_user_character.hair = hair;
			UserDataManagerBase.t_user_character.voice = voice;
		}
	}

	public static void LoadTutorialStepFromStatus(int status)
	{
			// 999 must be tested before the >= 5 branch, which would otherwise catch it. Each
			// status maps to the local stage to resume from, e.g. status 3 → step 5, the third
			// battle, and 5 or more → 8, the login bonus; anything below 1 restarts at 0.
			if (status == 999) {
				PlayerPrefs.SetInt("tutorial_start_"+UuIdManager.instance.uuid,-999);
			} else if (status >= 5) {
				PlayerPrefs.SetInt("tutorial_start_"+UuIdManager.instance.uuid,8);
			} else if (status == 4) {
				PlayerPrefs.SetInt("tutorial_start_"+UuIdManager.instance.uuid,7);
			}  else if (status == 3) {
				PlayerPrefs.SetInt("tutorial_start_"+UuIdManager.instance.uuid,5);
			}  else if (status == 2) {
				PlayerPrefs.SetInt("tutorial_start_"+UuIdManager.instance.uuid,3);
			}  else if (status == 1) {
				PlayerPrefs.SetInt("tutorial_start_"+UuIdManager.instance.uuid,1);
			} else {
				PlayerPrefs.SetInt("tutorial_start_"+UuIdManager.instance.uuid,0);
			}
			
			// The raw status also goes into the user data that GetTutorialStep reads, which is
			// separate from the local PlayerPrefs step.
			UserDataManagerBase.t_user.tutorial = status;
			PlayerPrefs.Save();
			
			
		
	}
	
	/// <summary>
	/// Stored as 1 or 0 under a uuid-suffixed key; a missing key reads back as false.
	/// </summary>
	public static void SetAfterTutorialFlag(bool set)
	{
		PlayerPrefs.SetInt("after_tutorial_"+UuIdManager.instance.uuid,(set == true)? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public static bool GetAfterTutorialFlag()
	{
		return PlayerPrefs.GetInt("after_tutorial_"+UuIdManager.instance.uuid,0) != 0;
	}

	/// <summary>
	/// Same storage pattern as the after-tutorial flag, under its own key.
	/// </summary>
	public static void SetTutorialCicleFlag(bool set)
	{
		PlayerPrefs.SetInt("tutorial_cicle_"+UuIdManager.instance.uuid,(set == true)? 1 : 0);
		PlayerPrefs.Save();
	}
	
	public static bool GetTutorialCicleFlag()
	{
		return PlayerPrefs.GetInt("tutorial_cicle_"+UuIdManager.instance.uuid,0) != 0;
	}
	

	// ---------------- ################ static methods ################ ----------------
	
	public static void SetTutorialExit(bool set)
	{
		_tutorial_Exit = set;
	}
	
	public static bool GetTutorialExit()
	{
		return _tutorial_Exit;
	}
	
	
	
	/// <summary>
	/// Forwards only when a battle stage instance exists, so calling it outside battle does
	/// nothing.
	/// </summary>
	public static void TutorialBattleEnd()
	{
		if (TutorialBattleStage.instance != null)
		{
			TutorialBattleStage.instance.TutorialBattleEnd();
		}
	}
	
		
	/// <summary>
	/// Raising the step and clearing _inited together make the next Update dispatch the following
	/// stage; the battle, resume and login-bonus callbacks depend on this.
	/// </summary>
	public void TutorialScenarioEnd()
	{
		// 次回にチュートリアルの続きに行かないよう、チュートリアルモードを解除
		UpTutorialStep();
		
		//初期化を走らせ直して、次はSendApiTutorialStartの呼ばれないステートへ強制的に飛ばしてTitleIndex2へ進む
		_inited = false;
	}
	
	/// <summary>
	/// Changes only the in-memory user value; the PlayerPrefs step is not touched.
	/// </summary>
	public static void SetTutorialStep(int tuStep)
	{
		UserDataManagerBase.t_user.tutorial = tuStep;
	}
	
	
	/// <summary>
	/// A plain cast, so a value with no enum member still comes back, and GetTuStepToString gives
	/// it the default label.
	/// </summary>
	public static TutorialStep GetTutorialStep()
	{
		return (TutorialStep) UserDataManagerBase.t_user.tutorial;
	}
	
	public static string GetTuStepToString()
	{
		TutorialStep step = GetTutorialStep();
		switch(step)
		{
		    case TutorialStep.start:
				return "キャラ作成後";
			case TutorialStep.prologue:
				return "ムービー後";
			//チュートリアルで固定されているバトル
			case TutorialStep.after1stBattle: 
				return "強制チュートリアルバトル後";
			case TutorialStep.loginBounus:
				return "ログボ受け取り後";
			case TutorialStep.afterThreeYears:
				return "3年後ストーリー後";
			case TutorialStep.afterQuest1:
				return "クエスト0-1後";
			case TutorialStep.equipResolve:
				return "装備分解後";
		    case TutorialStep.equipPowerUp:
				return "装備強化後";
			case TutorialStep.afterQuest2:
				return "クエスト0-2後";
			case TutorialStep.switchEquip:
				return "装備変更後";
			case TutorialStep.afterQuest3:
				return "クエスト0-3後";
			case TutorialStep.equipEvolve:
				return "装備進化後";
			case TutorialStep.afterQuest4:
				return "クエスト0-4後";
		    case TutorialStep.skillAttach:
				return "ソウルセット後";
			case TutorialStep.skillCompose:
				return "ソウル合成後";
			case TutorialStep.done:
				return "クエスト終了";
			default :
				return "エラー";
		}
			
	}
	
	//チュートリアルシーンが走ったか？
	public static bool IsTutorial()
	{
		// True whenever a TutorialSceneManager singleton instance exists at the moment of the
		// call.
		return SingletonMonoBehaviour<TutorialSceneManager>.hasInstance;
	}
	//チュートリアルユーザーかつ時期が一致チュートリアルされたか
	public static bool CheckTownTutorial(TutorialStep step){
		// Needs both the tutorial-user flag and an exact step match.
		if(UserDataManagerBase.t_user.isTutorialUser == true && GetTutorialStep() == step)
		{
			return true;
		}
		return false;
	}
	//復帰したチュートリアルユーザーか？
	public static bool CheckReactiveTutorialUser(){
		
		// Tests, through Android's Java classes, whether <external storage path>/<bundle
		// identifier>/cache exists and returns that result. It returns false only when the File
		// object is null, and true when the Environment class or storage directory is null or any
		// call throws.
		try
		{
			using(AndroidJavaClass environment = new AndroidJavaClass("android.os.Environment"))
			{
				if(environment != null){
					
					using(AndroidJavaObject ExternalStorageDirectory = environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
					{
						if(ExternalStorageDirectory != null){
							string path = ExternalStorageDirectory.Call<string>("getPath");
							string debugPath = path + "/"+BuildEnvironment.bundleIdentifier+"/cache";
							using(AndroidJavaObject file = new AndroidJavaObject("java.io.File",debugPath))
							{
								if(file != null){
									return file.Call<bool>("exists");
								}
								return false;
							}
						}
					}
				}else{
					Debug.LogError("info: CheckReactiveTutorialUser: Enviroment Class is null");
				}
			}
		}
		catch(Exception ex)
		{
			Debug.LogError("TutorialManager.CheckReactiveTutorialUser.");
			Debug.LogException(ex);
		}
		return true;
	}
	
	//復帰したチュートリアルユーザーのフラグミングを立てる
	public static void RaiseTutorialReactiveFlag()
	{
		// Creates the directory that CheckReactiveTutorialUser tests, parents included, when it is
		// missing; the mkdirs result is not checked and exceptions are only logged.
		try
		{
			using(AndroidJavaClass environment = new AndroidJavaClass("android.os.Environment"))
			{
				if(environment != null){
					
					using(AndroidJavaObject ExternalStorageDirectory = environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
					{
						if(ExternalStorageDirectory != null){
							string path = ExternalStorageDirectory.Call<string>("getPath");
							string debugPath = path + "/"+BuildEnvironment.bundleIdentifier+"/cache";
							using(AndroidJavaObject file = new AndroidJavaObject("java.io.File",debugPath))
							{
								if(file != null){
									bool isExename = file.Call<bool>("exists");
									if(!isExename){
										file.Call<bool>("mkdirs");
									}
								}
							}
						}
					}
				}else{
					Debug.LogError("info: RaiseTutorialReactiveFlag : android.os.Environment is null.");
				}
			}
		}
		catch(Exception ex)
		{
			Debug.LogException(ex);
		}
	}
	
}
