/*
 * Runs every server API call through one queue, one request at a time, driven by a per-frame state
 * machine. Callers enqueue a Request through SetRequestURL or one of the endpoint helpers. Update
 * dequeues it when the step is ready, SendRequest signs and sends it, and the response handler
 * moves _step to success, error or timeout. The next frame then runs Success, Error or TimeOut,
 * which call the caller's callbacks, show dialogs or wait before resending. Every received
 * response is checked for a newer master data version, then a newer app version, then status and
 * signature.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

using System.Linq;
using System.IO;

using UniRx;
using MiniJSON;
using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression;

/// <summary>
/// Only one request is in flight at a time: the rest wait in _queue and are handled in enqueue
/// order.
/// </summary>
public class GameApiManager : SingletonMonoBehaviour<GameApiManager> {
	
	/// <summary>
	/// Set to the error_code of the most recent error body that carries one, and kept until the
	/// next such body.
	/// </summary>
	public static string ERROR_CODE = string.Empty;

	/// <summary>
	/// Replaced whenever a response carries an X-API-TOKEN header. This happens before the status
	/// check, so even a non-200 response updates it.
	/// </summary>
	public static string API_TOKEN = string.Empty;

    /// <summary>
    /// Used here as the JSON key of the master data version in each response body, not read from
    /// PlayerPrefs in this class.
    /// </summary>
    public const string PlayerPrefsMasterVersion = "master_version";
    public TextAsset _TestJson;

	/// <summary>
	/// Seconds before both an API request and the ping in Retry give up with a TimeoutException.
	/// </summary>
	private const float timeOutTime = 30;

    /// <summary>
    /// When set, GlobalStopWatch.Measure is called with the same label when a send starts and again
    /// when its response arrives.
    /// </summary>
    [SerializeField]
    private bool _TimeLog;


    /// <summary>
    /// Set by Error when a 5100000 body carries android "1.8.1". The maintenance popups then show
    /// the service-end dialog instead of the maintenance one.
    /// </summary>
    public bool isClose;
    /// <summary>
    /// Read and cleared in that same case: the popup shows only while this is true, and it is set
    /// back to false afterwards.
    /// </summary>
    public bool isPlay;

    public static bool QUEST_API_FLAG = false;

	/// <summary>
	/// Endpoint paths. The helpers below append one to HttpClient.baseUrl to build the request URL.
	/// </summary>
	public const string PING							= "/check";
	public const string ASSET_VERSION_PATH              = "/asset/version";
	public const string BATTLE_INDEX_PAtH				= "/battle/index";
	public const string BATTLE_START_PATH				= "/battle/start";
    public const string BATTLE_REVENGE_PATH             = "/battle/revenge";
    public const string BATTLE_ENTRY_PATH				= "/battle/entry";
    public const string BATTLE_RETRY_PATH				= "/quest/retry";
	public const string BATTLE_END_PATH					= "/battle/end";
	public const string BATTLE_RETIRE_PATH				= "/battle/retire";

	public const string CHARACTER_INDEX_PATH			= "/character/index";
	public const string CHARACTER_IMAGECHANGE_PATH		= "/character/imagechange";
	public const string SKILL_INDEX_PATH				= "/skill/index";
	public const string SKILL_SELL_PATH					= "/skill/sell";
	public const string SKILL_COMPOSITE_PATH			= "/skill/composite";

	public const string DEVICE_INDEX_PATH				= "/device/index";

	public const string DEVICE_ENTRY_PATH				= "/device/entry";
    public const string DEVICE_ENTRY2_PATH              = "/device/toppa";

	public const string EQUIP_INDEX_PATH				= "/equip/index";
	public const string EQUIP_CHANGE_PATH				= "/equip/change";
	public const string EQUIP_REMOVE_PATH				= "/equip/remove";
	public const string EQUIP_POWER_UP_PATH				= "/equip/powerup";
	public const string EQUIP_EVOLUTION_PATH			= "/equip/evolution";
	public const string EQUIP_RESOLUTION_PATH			= "/equip/resolution";
    public const string EQUIP_SLOT                      = "/equip/slot";

	public const string EXERCISE_INDEX_PATH		        = "/exercise/index";
	public const string EXERCISE_REWARD_PATH		    = "/exercise/reward";
	public const string EXERCISE_TITLE_PATH			    = "/exercise/title";

	public const string FRIEND_INDEX_PATH				= "/friend/index";
	public const string FRIEND_DATA_PATH 				= "/friend/data";
	public const string FRIEND_IDENTIFY_PATH			= "/friend/identify";
	public const string FRIEND_RECOMMEND_PATH			= "/friend/recommend";
	public const string FRIEND_REGIST_PATH				= "/friend/regist";
	public const string FRIEND_STATUS_PATH				= "/friend/status";
    public const string FRIEND_COMMENT_PATH             = "/friend/comment";

	public const string GACHA_INDEX_PATH				= "/gacha/index";
	public const string GACHA_LOT_PATH					= "/gacha/lot";

	public const string GUIDE_HELP_PATH					= "/guide/help";
	public const string GUIDE_TERMS_PATH				= "/guide/terms";
	public const string GUIDE_PRIVACY_PATH				= "/guide/privacy";
	public const string GUIDE_CONTACT_PATH				= "/guide/contact";
 
	public const string LOGIN_BONUS_PATH				= "/login/bonus";

	public const string SHOP_INDEX_PATH					= "/store/index";
	public const string SHOP_BUY_PATH					= "/store/buy";
	public const string SHOP_INVEST_PATH				= "/store/invest";

	public const string SHOP_TICKET_INFO_PATH			= "/shop/tickets";

	public const string MASTER_DOWNLOAD_PATH			= "/master/download";

	public const string MATERIAL_INDEX_PATH				= "/material/index";
	public const string MATERIAL_SELL_PATH				= "/material/sell";
	public const string MATERIAL_COMPOSITE_PATH			= "/material/composite";

	public const string NEWS_INDEX_PATH					= "/news/index";
	public const string NEWS_DETAIL_1_PATH				= "/news/detail/1";
	public const string NEWS_INFORMATION_PATH			= "/news/information";

	public const string PRESENT_INDEX_PATH				= "/present/index";
	public const string PRESENT_REGIST_PATH				= "/present/regist";
    public const string PRESENT_RECEIVE_PATH            = "/present/receive";
    public const string PRESENT_RECEIVED_PATH           = "/present/received";

	public const string QUEST_INFO_PATH					= "/quest/info";
	public const string QUEST_INDEX_PATH				= "/quest/index";
	public const string QUEST_START_PATH				= "/quest/start";
	public const string QUEST_END_PATH					= "/quest/end";
	public const string QUEST_RETIRE_PATH				= "/quest/retire";

    public const string EVENT_QUEST_START_PATH          = "/eventquest/start";
    public const string EVENT_QUEST_END_PATH            = "/eventquest/end";
    public const string EVENT_QUEST_ACTIVE_PATH         = "/eventquest/active";
    public const string EVENT_QUEST_RECOVER_PATH        = "/eventquest/recover";

    public const string EXCHANGER_SHOP_INFO             = "/exchangershop/info";
    public const string EXCHANGER_SHOP_EXCHANGE_PATH    = "/exchangershop/exchange";

    public const string RANKING_PATH                    = "/ranking/ranking";

    public const string ARENA_QUEST_START_PATH          = "/arenaquest/start";
    public const string ARENA_QUEST_END_PATH            = "/arenaquest/end";

    public const string MAP_START_PATH                  = "/map/start";
    public const string MAP_END_PATH                    = "/map/end";

    public const string SHOP_ANDROID_LAW_PATH           = "/shop/android/law";
    public const string SHOP_IOS_LAW_PATH               = "/shop/ios/law";

    public const string SMITH_INDEX_PATH                = "/smith/index";
    public const string SMITH_REPAIR_PATH               = "/smith/repair";
    public const string SMITH_RECEIVE_PATH              = "/smith/receive";
    public const string SMITH_EMPLOY_PATH               = "/smith/employ";
    public const string SMITH_BUY_PATH                  = "/smith/buy";
    public const string SMITH_INVEST_PATH               = "/smith/invest";
    public const string SMITH_QUICK_PATH                = "/smith/quick";

	public const string TUTORIAL_INDEX_1_PATH			= "/tutorial/index/1";
	public const string TUTORIAL_INDEX_2_PATH			= "/tutorial/index/2";
	public const string TUTORIAL_INDEX_999_PATH			= "/tutorial/index/999";

	public const string USER_INDEX_PATH					= "/user/index";
	public const string USER_DATA_PATH					= "/user/data";
    public const string USER_MIGRATION_PATH             = "/user/migration";

	public const string EQUIP_EXIST_PATH				= "/equip/exists";
	public const string EQUIP_UPLOAD_PATH				= "/equip/upload";

	public const string QUEST_ACTIVE_PATH				= "/quest/active";

	public const string SCENARIO_REGIST_PATH			= "/scenario/regist";

    public const string MEMO_CACHE_PUT_PATH             = "/mcache/put";
    public const string MEMO_CACHE_FETCH_PATH           = "/mcache/fetch";
    public const string MEMO_CACHE_DELETE_PATH          = "/mcache/delete";

    public const string ACHIEVEMENT_RECEIVE_PATH        = "/achievement/receive";
    public const string ACHIEVEMENT_RECEIVED_PATH       = "/achievement/received";

    public const string INFORMATION_SYNOPTIC_PATH       = "/information/synoptic";

    public const string EXCLUSIVE_GENERATE              = "/room/generate";
    public const string EXCLUSIVE_JOIN                  = "/room/join";
    public const string EXCLUSIVE_LEAVE                 = "/room/leave";

    public const string TOWN_INFORMATION                = "/information/town";
    // tutorial

    public const string TUTORIAL_START_PATH = "/tutorial/start";
    public const string TUTORIAL_RESUME_PATH = "/tutorial/resume";
    public const string TUTORIAL_PROLOGUE_PATH = "/tutorial/prologue";
	public const string TUTORIAL_FIRSTBATTLE_PATH = "/tutorial/firstbattle";
    public const string TUTORIAL_THREE_YEARS_PATH = "/tutorial/threeyears";
    public const string TUTORIAL_SKIP_PATH = "/tutorial/skip";
	public const string TUTORIAL_EPILOGUE_PATH = "/tutorial/epilogue";
	public const string TUTORIAL_BATTLE_START_PATH = "/tutorial/battle/start";
	public const string TUTORIAL_BATTLE_END_PATH = "/tutorial/battle/end";
	public const string TUTORIAL_EQUIP_CHANGE_PATH = "/tutorial/equip/change";
	public const string TUTORIAL_EQUIP_POWERUP_PATH = "/tutorial/equip/powerup";
	public const string TUTORIAL_EQUIP_EVOLUTION_PATH = "/tutorial/equip/evolution";
	public const string TUTORIAL_EQUIP_RESOLUTION_PATH = "/tutorial/equip/resolution";
	public const string TUTORIAL_SKILL_SET_PATH = "/tutorial/equip/slot";
	public const string TUTORIAL_SKILL_COMPOSITE_PATH = "/tutorial/skill/composite";
	public const string TUTORIAL_QUEST_START_PATH = "/tutorial/quest/start";
	public const string TUTORIAL_MAP_START_PATH = "/tutorial/map/start";
	public const string TUTORIAL_QUEST_END_PATH = "/tutorial/quest/end";

    // lobi

    public const string LOBI_ENCEXID = "/lobi/encexid";
    public const string LOBI_PLAYLOG = "/lobi/playlog";

    // novel
    public const string NOVEL_INDEX = "/novel/index";
    public const string NOVEL_REGIST = "/novel/regist";

    // panel
    public const string PANEL_INDEX = "/panel/index";
    public const string PANEL_REWARD = "/panel/reward";

	/// <summary>
	/// Shown in send_request and hidden after success, timeout, error or an update dialog. Its
	/// first child is toggled by build type in Start.
	/// </summary>
	[SerializeField]
	private GameObject _GoBlocker;

	/// <summary>
	/// Request lifecycle driven by Update: ready dequeues, send_request sends, and connecting waits
	/// for the network callback. success, timeout and error handle the outcome, wait_then_retry
	/// resends after a delay, and none idles until a dialog button or QueueClear moves it on.
	/// </summary>
	public enum STEP {
		ready,
		send_request,
		connecting,
		success,
		timeout,
		wait_then_retry,
		error,
		none,
	}

	/// <summary>
	/// One queued API call: the target URL, the body, and the callbacks that receive the raw
	/// response text.
	/// </summary>
	public class Request {
		public string url;
		public object post_data;
		public Action<string> success;
		public Action<string> error;

		public Dictionary<string, string> headers = new Dictionary<string, string> ();
		/// <summary>
		/// When true, a timeout or transport error shows a retry dialog and the same request can be
		/// resent. When false, the error callback gets the error text instead.
		/// </summary>
		public bool retry;

		/// <summary>
		/// The two shorter constructors default retry to true.
		/// </summary>
		public Request (string url, Action<string> success, Action<string> error) {
			this.url = url;
			this.post_data = null;
			this.success = success;
			this.error = error;
			retry = true;
		}

		public Request (string url, object post_data, Action<string> success, Action<string> error) {
			this.url = url;
			this.post_data = post_data;		
			this.success = success;
			this.error = error;
			retry = true;
		}

		public Request (string url, object post_data, Action<string> success, Action<string> error, bool retry) {
			this.url = url;
			this.post_data = post_data;	
			this.success = success;
			this.error = error;
			this.retry = retry;
		}
	}

	/// <summary>
	/// Request being sent or handled. Success clears it, while Error and TimeOut keep it so Retry
	/// and wait_then_retry can resend it.
	/// </summary>
	private GameApiManager.Request _currentRequest;
	/// <summary>
	/// FIFO of pending requests. QueueClear empties it without sending anything.
	/// </summary>
	private Queue<GameApiManager.Request> _queue = new Queue<GameApiManager.Request> ();

	/// <summary>
	/// Serialized so the inspector shows the current lifecycle step.
	/// </summary>
	[SerializeField]
	private STEP _step;

	/// <summary>
	/// Raw response body, handed to the success or error callback. It is cleared before each send
	/// and after Success or Error.
	/// </summary>
	[ReadOnly][SerializeField]
	private string _wwwText = string.Empty;

	[ReadOnly][SerializeField]
	private string _wwwError = string.Empty;

	/// <summary>
	/// Found lazily in SetBlockerActive among the children, inactive ones included, and then
	/// cached.
	/// </summary>
	private parts_network_access _parts_network_access;

	/// <summary>
	/// Last master version read from a response. It stays 0 until a response carrying that key
	/// arrives while the local database file exists.
	/// </summary>
	public int CurrentMasterVersion {
		get { 
			return _masterVersion;
		}
	}

	private int _masterVersion;

	/// <summary>
	/// The blocker starts hidden, and its first child is active only in develop builds.
	/// </summary>
	void Start () {
		_GoBlocker.SetActive (false);
		
		if (BuildEnvironment.isDevelopBuild) {
			_GoBlocker.transform.GetChild (0).gameObject.SetActive (true);
		} else {
			_GoBlocker.transform.GetChild (0).gameObject.SetActive (false);
		}
	}

	/// <summary>
	/// Runs one step per frame. connecting and none have no case, so the machine waits there for a
	/// network callback, a dialog button or QueueClear.
	/// </summary>
	void Update () {
		switch (_step) {
			// Dequeues only when idle, so requests never overlap.
			case GameApiManager.STEP.ready: {
				if (_queue.Count > 0) {
					_currentRequest = _queue.Dequeue ();
					_step = GameApiManager.STEP.send_request;
				}
			}
			break;
			// Counts unscaled time so the 0.5 s wait still elapses when Time.timeScale is 0. The
			// counter is reset before the same _currentRequest is resent.
			case GameApiManager.STEP.wait_then_retry: {
				waiting_spent_time += Time.unscaledDeltaTime;
				if (waiting_spent_time >= 0.5f) {
					waiting_spent_time = 0f;
					_step = GameApiManager.STEP.send_request;
				}
			}
			break;
			// SendRequest sets connecting at once, so this case runs for a single frame per
			// attempt.
			case GameApiManager.STEP.send_request: {
				_GoBlocker.SetActive (true);
				SendRequest ();
			}
			break;
			// Success resets _step to ready itself, so a callback that enqueues more work is
			// picked up on the next frame.
			case GameApiManager.STEP.success: {
				Success ();
				_GoBlocker.SetActive (false);
			}
			break;
			case GameApiManager.STEP.timeout: {
				TimeOut ();
				_GoBlocker.SetActive (false);
			}
			break;
			case GameApiManager.STEP.error: {
				Error ();
				_GoBlocker.SetActive (false);
			}
			break;
		}
	}

    /// <summary>
    /// Set at each send and cleared 0.1 s after a received response finds the queue empty.
    /// QueueClear also clears it.
    /// </summary>
    public bool ApiConnectingFlag;

    /// <summary>
    /// Shows or hides the blocker directly, outside the request queue.
    /// </summary>
    public void SetBlockerActive(bool flag, bool showImmediately=true) {
        _GoBlocker.SetActive(flag);
		
        if (_parts_network_access == null) {
			_parts_network_access = gameObject.GetComponentsInChildren<parts_network_access>(true).FirstOrDefault();
		}
		
        // When showing immediately, copies _ShowTime into _CurTime on the network access part.
        if (flag && showImmediately) {
            _parts_network_access._CurTime = _parts_network_access._ShowTime;
        }
    }

    /// <summary>
    /// Enqueued with null post data and retry on.
    /// </summary>
    public void AssetVersionApi(Action<string> Success, Action<string> Error) {
		string url = HttpClient.baseUrl + ASSET_VERSION_PATH;
		SetRequestURL (url, Success, Error);
	}

	/// <summary>
	/// Tutorial users hit the tutorial battle path with the same map_id and symbol_no body.
	/// </summary>
	public void BattleStartApi(int map_id, int symbol_no, Action<string> Success, Action<string> Error, int party_id = 0) {
        var post_data = new Dictionary<string, object>();
        post_data.Add("map_id", map_id);
        post_data.Add("symbol_no", symbol_no);

        if (UserDataManagerBase.t_user.isTutorialUser) {
            string url = HttpClient.baseUrl + TUTORIAL_BATTLE_START_PATH;
            SetRequestURL(url, post_data, Success, Error);
        }
        else {
            string url = HttpClient.baseUrl + BATTLE_START_PATH;
            SetRequestURL(url, post_data, Success, Error);
        }
	}

    /// <summary>
    /// Sends the battle history id to the battle entry path.
    /// </summary>
    public void BattleEntlyApi(int history_id, Action<string> Success, Action<string> Error, int party_id = 0) {
        var post_data = new Dictionary<string, object>();
        post_data.Add("user_quest_battle_history_id", history_id);

        string url = HttpClient.baseUrl + BATTLE_ENTRY_PATH;
        SetRequestURL(url, post_data, Success, Error);
    }

	/// <summary>
	/// Same body as TrueDeviceEntryApi, but sent to DEVICE_ENTRY2_PATH.
	/// </summary>
	public void ToppaDeviceEntryApi(Action<string> success, Action<string> error) {
		var post_data = new Dictionary<string, object>();
		post_data.Add("os", "2");
		post_data.Add("model", SystemInfo.deviceModel);
		post_data.Add("token", "test");

		string url = HttpClient.baseUrl + DEVICE_ENTRY2_PATH;
		SetRequestURL(url, post_data, success, error);
	}

	/// <summary>
	/// The body carries os, the device model and a token field.
	/// </summary>
	public void TrueDeviceEntryApi(Action<string> success, Action<string> error) {
		var post_data = new Dictionary<string, object>();
		post_data.Add("os", "2");
		post_data.Add("model", SystemInfo.deviceModel);
		post_data.Add("token", "test");

		string url = HttpClient.baseUrl + DEVICE_ENTRY_PATH;
		SetRequestURL(url, post_data, success, error);
	}

	/// <summary>
	/// Only enqueues; nothing is sent until Update finds the step ready. Pass retry false to have
	/// failures reach the error callback instead of a retry dialog.
	/// </summary>
	public void SetRequestURL(string url, object data, Action<string> success, Action<string> error, bool retry = true) {		
		_queue.Enqueue (new GameApiManager.Request (url, data, success, error, retry));

	}

	public void SetRequestURL(string url, Action<string> success, Action<string> error) {
		SetRequestURL(url, null, success, error, true);
	}

	/// <summary>
	/// Builds a signed request from _currentRequest, sends it with a 30 s timeout, and sets _step
	/// from the outcome. It never calls the request's callbacks itself; Update does that on the
	/// next frame.
	/// </summary>
	private void SendRequest() {
        if (_TimeLog) {
            GlobalStopWatch.Measure("api access", ColorEx.pink);
        }
        ApiConnectingFlag = true;

        // Runs only when a response is received. It waits 0.1 s and clears ApiConnectingFlag only
        // if nothing is queued, so back-to-back requests keep the flag set between them.
        Action endAction = () => {
            this.WaitThenCallbackRoutine(0.1f, () => {
                if (_queue.Count == 0) {
                    ApiConnectingFlag = false;
                }
            });
            if (_TimeLog) {
                GlobalStopWatch.Measure("api access", ColorEx.pink);
            }
        };

        // Cleared so the handlers never see a previous attempt's body or error.
        _wwwText = string.Empty;
		_wwwError = string.Empty;

		WWW req = HttpClient.instance.CreateSignedRequestApi(_currentRequest.url, _currentRequest.post_data);

        var autoProgress = new ScheduledNotifier<float>();
        float prevProgress = 0f;
        autoProgress
            .Where(val => prevProgress != val)
            .Subscribe(val => {
                prevProgress = val;
            }); 

        // Set before sending so Update stops calling SendRequest while the response is pending.
        _step = GameApiManager.STEP.connecting;
        req.SendRequest(autoProgress)
            .Timeout(TimeSpan.FromSeconds(timeOutTime))
            .Subscribe(
                res => {
					// Deserialize yields null for a body that is not JSON. Such a body is checked
					// against an empty dictionary instead.
					var dict = Json.Deserialize(res.text) as Dictionary<string, object> ?? new Dictionary<string, object>();

					// The version checks run before the status check. On either mismatch the step
					// stays at connecting and neither callback runs. The dialog's QueueClear then
					// puts the machine back to ready.
					if (!IsLatestMasterVersion (dict)) {
						ShowMasterVersionUpDialog ();
						return;
					}

					if (!IsLatestAppVersion (dict)) {
						ShowAppUpdateDialog ();
						return;
					}

					// A failing check still stores the body, so Error can read error_code from it.
					if (!IsCorrectReponseStatus(res, dict)) {
                        _wwwText = res.text;
                        _step = GameApiManager.STEP.error;
					} else {
                        _wwwText = res.text;
						_step = GameApiManager.STEP.success;
					}

                    endAction();
				}, ex => {
                    Debug.LogError(req.error);

					// A timeout goes to the retry dialog only for retry requests. Others go to
					// Error with "timeout" as the error text, which then reaches their error
					// callback.
					if (ex is System.TimeoutException ) {
						if (_currentRequest.retry) {
							_step = GameApiManager.STEP.timeout;
						} else {
							_step = GameApiManager.STEP.error;
						}
						Debug.LogError ("timeout callback...... : step : " + _step.ToString());
						_wwwError = "timeout";				
					} else if (!string.IsNullOrEmpty (ex.Message)) {
						// Any other exception with a message becomes a transport error, handled by
						// Error.
						_wwwError = ex.Message;
						_step = GameApiManager.STEP.error;
					}
				}
			);
	}

	// マスターバージョンチェック
	private bool IsLatestMasterVersion(Dictionary<string, object> dict) {
		// マスターのダウンロード自体が終わってない場合はマスター更新チェックは行わない
		if (!File.Exists (DatabaseManager.DatabasePath)) {
			return true;
		}

		// Without a downloaded database file there is nothing to compare, so the check passes.
		bool result = true;
		// Bodies without the key pass. Example: a body with master_version 12 and a local database
		// version of 11 fails in every scene except the early ones listed below.
		if (dict.ContainsKey (PlayerPrefsMasterVersion)) {
			_masterVersion = Convert.ToInt32 (dict [PlayerPrefsMasterVersion]);
			if (DatabaseHelper.GetDatabaseVersion() < _masterVersion) {
				// In the init, download, title, blank and character-making scenes an older
				// database is tolerated, except for a tutorial user in the blank scene.
				if (SceneManager._isInitScene || 
					SceneManager._isDownloadScene ||
					SceneManager._isTitleScene ||
					SceneManager._isBlankScene ||
					SceneManager._isCharaMakeScene) {

					if (UserDataManagerBase.hasInstance && UserDataManagerBase.t_user != null && 
						UserDataManagerBase.t_user.isTutorialUser && SceneManager._isBlankScene) {
						result = false;
					}

				} else if (SceneManager._isBattleMapScene ||
					SceneManager._isTownScene) {
					// Battle map and town scenes, like all remaining scenes, fail the check, so
					// the update dialog sends the player to the title scene.
					result = false;
				} else {				
					result = false;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Drops all queued requests and resets the step before opening the dialog, because the pending
	/// request was left at connecting. OK closes all dialogs and loads the title scene.
	/// </summary>
	private void ShowMasterVersionUpDialog() {
		// アップデート時の初期化
		QueueClear();
		_GoBlocker.SetActive(false);
        Debug.LogError("マスター更新ダイアログ");

		// アップデートダイアログを表示
		DialogManager.OpenDialog(
			"ゲームの更新",
            "ゲームデータが更新されました。\nタイトル画面に戻ります。",
			"OK", string.Empty, 
			delegate {
				DialogManager.CloseAll();
                SceneManager.LoadTitleScene();
			}, null, null);
	}

	/// <summary>
	/// Compares the server's android version with this build. The value has the form
	/// major.minor.patch_code. A missing or empty value, or one with fewer than three dot parts,
	/// passes.
	/// </summary>
	private bool IsLatestAppVersion(Dictionary<string, object> dict) {
		string key = "android";
		if (dict.ContainsKey (key)) {
			string versionString = (string)dict [key];
			if (string.IsNullOrEmpty (versionString)) {
				return true;
			}
			// Without an underscore part, the code counts as 0.
			string[] versionSplitArray = versionString.Split ('_');
			string checkVersionString = versionSplitArray [0];
			string checkVersionCode = "0";
			if(versionSplitArray.Length >= 2) {
				checkVersionCode = versionSplitArray [1];
			}
			
			// VersionCode
			string[] checkVersionArray = checkVersionString.Split ('.');
			if (checkVersionArray.Length < 3) {
				return true;
			}
			// Packs the version into one number, with a factor of 1000 per level: 1.2.3_45 gives
			// 1000000000 + 2000000 + 3000 + 45 = 1002003045. The ordering holds only while minor,
			// patch and code each stay below 1000.
			long c_major = (checkVersionArray [0].ToLong ()) * 1000 * 1000 * 1000;
			long c_minor = (checkVersionArray [1].ToLong ()) * 1000 * 1000;
			long c_patch = (checkVersionArray [2].ToLong ()) * 1000;
			long c_versioncode = (checkVersionCode.ToLong ());
			long checkVersion = c_major + c_minor + c_patch + c_versioncode;

			// BundleVersion + VersionCode
			string[] bundleVersionArray = BuildEnvironment.BUNDLE_VERSION.Split ('.');
			// The build is packed the same way with BUNDLE_VERSION_CODE. Bundle 1.2.3 with code 40
			// gives 1002003040, which is below 1002003045, so the check fails and the update
			// dialog opens.
			long b_major = (bundleVersionArray [0].ToLong ()) * 1000 * 1000 * 1000;
			long b_minor = (bundleVersionArray [1].ToLong ()) * 1000 * 1000;
			long b_patch = (bundleVersionArray [2].ToLong ()) * 1000;
			long bundleVersion = b_major + b_minor + b_patch + BuildEnvironment.BUNDLE_VERSION_CODE;

            return (bundleVersion >= checkVersion) ? true : false;
		}

		return true;
	}

	/// <summary>
	/// Clears the queue like the master dialog. Both dialog callbacks play a sound, open the store
	/// page for BuildEnvironment.bundleIdentifier and quit the app.
	/// </summary>
	private void ShowAppUpdateDialog() {
		// アップデート時の初期化
		QueueClear();
		_GoBlocker.SetActive(false);

		// アップデートダイアログを表示
		DialogManager.OpenDialogOneButton(
			"アップデート",
            "新しいバージョンがリリースされています。\n安定した通信環境にて、アップデートをして下さい。",
			"はい", () => {
				SoundManager.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);

				// PlayStore のアプリページに飛べばアプリ起動してくれますが・・・
				Application.OpenURL("market://details?id=" + BuildEnvironment.bundleIdentifier);
				// アプリ終了
				Application.Quit();
			},(

				() => {
					SoundManager.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
                
                    // PlayStore のアプリページに飛べばアプリ起動してくれますが・・・
					Application.OpenURL("market://details?id=" + BuildEnvironment.bundleIdentifier);
					// アプリ終了
					Application.Quit();
				}
            ));
	}

	/// <summary>
	/// Checks status, signature and body shape, and records the token, server time and allowed
	/// flag. Any UnityException raised inside is logged and counts as a failure.
	/// </summary>
	private bool IsCorrectReponseStatus(WWW www, Dictionary<string, object> dict) {

        try {
            string status = string.Empty;

            // Unity's WWW keeps the HTTP status line, such as "HTTP/1.1 200 OK", under STATUS.
            // Otherwise the lookup falls back to the "NULL" key.
            if (www.responseHeaders.ContainsKey("STATUS")) {
                status = www.responseHeaders["STATUS"];
            } else {
                status = www.responseHeaders["NULL"];
            }

            if (www.responseHeaders.ContainsKey("X-API-TOKEN")) {
                API_TOKEN = www.responseHeaders["X-API-TOKEN"];
            }

            // A status line without "200" fails before the signature is looked at.
            if (!status.Contains("200")) {
                return false;
            }

            // A 200 response must carry a signature; if it is absent, an exception is thrown and
            // the check fails.
            if (!www.responseHeaders.ContainsKey("X-API-SIGNATURE")) {
                throw new UnityException("RESPONSE SIGNATURE MISSING");
            }

            {
                var xApi = www.responseHeaders["X-API-SIGNATURE"];

                // The header format is $iv$signature. For "$abc$xyz", the next "$" after index 1
                // is at 4, so iv is "abc" (start 1, length 3). The signature starts at 5 with
                // length 8 - (3 + 2) = 3, giving "xyz".
                var iv = xApi.Substring(1, xApi.IndexOf("$", 1) - 1);
                var signature = xApi.Substring(xApi.IndexOf("$", 1) + 1, xApi.Length - (iv.Length + 2));

                // The iv is base64. It seeds CryptUtil, which validates the signature against the
                // raw body.
                var ivBytes = Convert.FromBase64String(iv);

                using (CryptUtil cu = new CryptUtil() { iv = ivBytes }) {
                    if (!cu.validateSignatures(www.text, signature)) {
                        throw new UnityException("RESPONSE DATA VALIDATION FAILED");
                    }
                }
            }

            // A correctly signed body can still be an HTML page or an error body, and both fail
            // here. Error bodies are read later by Error.
            if (www.text.StartsWith("<")) {
                Debug.LogError("Html tag may be included.");
                return false;
            }

            if (www.text.Contains("error_code")) {
                Debug.LogError("error code included." + www.text);
                return false;
            }


			// The server time and the allowed flag are updated only after all the checks above
			// pass.
			if (dict.ContainsKey("timestamp")) {
				ApiServerTime.Time = Convert.ToInt64(dict["timestamp"]);
			}

			// Reset first, so a missing allowed value or any value other than "true" leaves it
			// false.
			UserDataManager._Allowed = false;
			if (dict.ContainsKey("allowed") && dict["allowed"].ToString() == "true") {
				UserDataManager._Allowed = true;
			}


            return true;
        } catch (UnityException e) {
            Debug.LogError(e.Message);
            return false;
        }
    }

	/// <summary>
	/// Calls the success callback with the body, then returns to ready and forgets the request.
	/// </summary>
	private void Success() {
		if (_currentRequest != null && _currentRequest.success != null) {
			_currentRequest.success(_wwwText);
		}
		
		_step = GameApiManager.STEP.ready;
		_currentRequest = null;
		
		_wwwText = string.Empty;
		_wwwError = string.Empty;
	}
	
	/// <summary>
	/// Elapsed unscaled seconds spent in wait_then_retry.
	/// </summary>
	private float waiting_spent_time;
	
	/// <summary>
	/// Moves to none, so Update idles until the retry dialog's Retry or back button acts.
	/// </summary>
	private void TimeOut() {
		_step = GameApiManager.STEP.none;
		PopUpRetryDialog ("timeout");
	}
	
	/// <summary>
	/// Handles a failed request. A transport error (_wwwError set) is handled first, then a body
	/// (_wwwText set); if neither is set, a generic retry dialog opens. The finally block clears
	/// both strings on every path.
	/// </summary>
	private void Error() {	
		Debug.LogError ("www.error : " + _wwwError);
		// none stops Update from calling Error again while a dialog is open. Each branch below
		// sets the next step.
		_step = GameApiManager.STEP.none;
		
		try {
			if (!string.IsNullOrEmpty (_wwwError)) {
				// For non-retry requests, the callback gets the error text before the dialog logic
				// runs.
				if (!_currentRequest.retry) {
					_currentRequest.error (_wwwError);
				}

				// Retry requests get the retry dialog and stay in none until a button is pressed.
				if (_currentRequest.retry) {
                    PopUpRetryDialog("99999");
					_step = GameApiManager.STEP.none;
				} else {
					// Reached only when retry is false, so PopUpErrorDialog here only closes the
					// open dialog and, in the town scene, removes the town blocker.
					PopUpErrorDialog (_wwwError);
					// A body with no error_code at all also goes back to ready, further below.
					_step = GameApiManager.STEP.ready;
				}
				Debug.LogError (RichText.Red("予期せぬエラー : " + _wwwError));
			} else if (!string.IsNullOrEmpty (_wwwText)) {
				// This is the body that failed the status check; its error_code decides the
				// handling.
				IDictionary wwwTextJson = Json.Deserialize (_wwwText) as IDictionary;
				if (wwwTextJson != null && wwwTextJson.Contains ("error_code")) {
					// Stored for every code, including the ones handled below.
					ERROR_CODE = wwwTextJson ["error_code"].ToString ();

					// This code resends the same request after 0.5 s through wait_then_retry,
					// without a dialog.
					if (wwwTextJson["error_code"].ToString() == "1030102") {
						_step = GameApiManager.STEP.wait_then_retry;
					}
					else if (wwwTextJson["error_code"].ToString() == "1020103") {
						// The step stays none. The dialog's OK clears the queue and quits the app.
						DialogManager.OpenDialog(
							"端末認証エラー",
							"端末認証に失敗しました。\nアプリを終了します。",
							"OK", string.Empty, 
							delegate {
								QueueClear();

                                SoundManager.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
                                Application.Quit();
							}, null, null);
					}
					else if(wwwTextJson["error_code"].ToString()=="4200001"){
						// This and the next codes open an information dialog and return to ready
						// without calling the error callback.
						_step = GameApiManager.STEP.ready;
						DialogManager.OpenDialog(
							"道具屋",
							"ノーマルクエスト２エリアクリア後から利用可能になります",
							"OK", string.Empty, 
							delegate {
	
							}, null, null);
					}else if(wwwTextJson["error_code"].ToString()=="4220402"){
						_step = GameApiManager.STEP.ready;
						DialogManager.OpenDialog(
							"鍛冶屋",
							"課金石が不足しています",
							"OK", string.Empty, 
							delegate {
								
							}, null, null);
					}else if(wwwTextJson["error_code"].ToString()=="4220501"){
						_step = GameApiManager.STEP.ready;
						DialogManager.OpenDialog(
							"鍛冶屋",
							"商品購入条件解放レベルに到達していません",
							"OK", string.Empty, 
							delegate {
								
							}, null, null);
					}
					else if(wwwTextJson["error_code"].ToString()=="4120307"){
						_step = GameApiManager.STEP.ready;
						DialogManager.OpenDialog(
							"宝石合成が最大値です",
							"宝石合成可能回数がゼロになりました。\nこれ以上合成できません。",
							"OK", string.Empty, 
							delegate {

							}, 
							
							null, null
						);
						// After the dialog opens, the object named
						// dialog_body_equip_power_up_confirm is found and its grandparent is
						// destroyed.
						UnityEngine.GameObject.Destroy(GameObject.Find("dialog_body_equip_power_up_confirm").transform.parent.parent.gameObject); 
					}
					else if( wwwTextJson[ "error_code" ].ToString() == "5100000" )
					{
						// With android "1.8.1" in the body, isClose is set, and a popup shows only
						// if isPlay was true. Otherwise the step returns to ready silently.
						if(	wwwTextJson.Contains("android") && wwwTextJson[ "android" ].ToString()=="1.8.1"){

							isClose=true;
							if( SingletonMonoBehaviour<GameApiManager>.instance.isPlay ){
								PopUpEmergencyMaintenance(wwwTextJson.Contains("error_message")?wwwTextJson[ "error_message" ].ToString():null);
								SingletonMonoBehaviour<GameApiManager>.instance.isPlay=false;
                                _step = GameApiManager.STEP.ready;
							}
							else{
								_step = GameApiManager.STEP.ready;
							}
						}else{
							// Any other 5100000 body shows the maintenance popup, using the
							// server's error_message when present.
							PopUpEmergencyMaintenance(wwwTextJson.Contains("error_message")?wwwTextJson[ "error_message" ].ToString():null);
                            _step = GameApiManager.STEP.ready;
						}
					}
					else if(wwwTextJson["error_code"].ToString()=="1020104"){
						_step = GameApiManager.STEP.ready;
						DialogManager.OpenDialog(
							"アカウント停止",
							"何らかの理由でアカウントが停止されています。\n心当たりが無い場合、サポートまでお問い合わせ下さい。",
							"OK", string.Empty, 
							delegate {
								SoundManager.instance.PlaySE( 1, 1, 0f, false, -1, 0.05f );
								DialogManager.Close();
								SceneManager.LoadTitleScene();
							}, null, null
						);
					
					}else{
						// Unlisted codes go to the caller's error callback with the full body.
						_currentRequest.error (_wwwText);
						_step = GameApiManager.STEP.ready;
					}
				} else {
					// Deserialize returns null for a body that is not JSON, so such bodies land
					// here too.
					_currentRequest.error (_wwwText);
					_step = GameApiManager.STEP.ready;
				}
			} else {
				// With neither text nor error, no callback runs; only the retry dialog opens.
				PopUpRetryDialog ("99999");
				_step = GameApiManager.STEP.none;
			}
        } finally {
            _wwwText = string.Empty;
            _wwwError = string.Empty;
        }
	}

	/// <summary>
	/// Forces a GC pass, then pings the server. A reply resends _currentRequest, a timeout shows
	/// the retry dialog again, and any other failure goes through Error.
	/// </summary>
	private void Retry() {
		System.GC.WaitForPendingFinalizers();
		System.GC.Collect();
		ObservableWWW
			.Get(HttpClient.baseUrl + PING)
			.Timeout(TimeSpan.FromSeconds(timeOutTime))
			.Subscribe(
				res => {
					_step = GameApiManager.STEP.send_request;		
				}, ex => {
					if (ex is System.TimeoutException) {
						_step = GameApiManager.STEP.timeout;				
					} else {
						_step = GameApiManager.STEP.error;				
					}
				}
			);
	}

    /// <summary>
    /// First closes any open dialog and, in the town scene, removes the town blocker. It then opens
    /// the dialog only if the current request allows retries. Retry resends through Retry. The back
    /// button clears the queue and quits from the init scene or loads the title scene elsewhere;
    /// the third callback does the same.
    /// </summary>
    private void PopUpErrorDialog(string errorCode = "") {
		DialogManager.Close ();

		// トップ画面用の処理
		if (SceneManager._isTownScene) {
			TownUIManager.instance.SetRemoveBlocker();
		}

		if (_currentRequest.retry) {
            Debug.LogError("通信エラーダイアログ");
            DialogManager.OpenDialog(
				"通信エラー",
                "通信エラーが発生しました。\n\n電波の良い所で再度お試しください。",
				"リトライ", "戻る", 
				delegate {
					SoundManager.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
					Retry();
				}, 
				
				delegate{
					SoundManager.instance.PlaySE( 1, 2, 0f, false, -1, 0.05f );
					QueueClear();
                    if (SceneManager._isInitScene) {
                        Application.Quit();
                    }else {
                        SceneManager.LoadTitleScene();
                    }
				},

				delegate{
					SoundManager.instance.PlaySE( 1, 2, 0f, false, -1, 0.05f );
					QueueClear();
                    if (SceneManager._isInitScene) {
                        Application.Quit();
                    }else {
                        SceneManager.LoadTitleScene();
                    }
				}
			);
		} 
    }
	
	/// <summary>
	/// Same buttons as PopUpErrorDialog, but shown regardless of retry and with a sound. It does
	/// not close an already open dialog first.
	/// </summary>
	private void PopUpRetryDialog(string errorCode) {
		// トップ画面用の処理
		if (SceneManager._isTownScene) {
			TownUIManager.instance.SetRemoveBlocker();
		}

		SoundManager.instance.PlaySE ( 1, 4, 0f, false, -1, 0.05f );
        Debug.LogError("通信エラーダイアログ2");
        DialogManager.OpenDialog(
			"通信エラー",
            "通信に失敗しました。\n電波の良い所でもう一度お試し下さい。",
			"リトライ", "戻る",
			delegate {
            SoundManager.instance.PlaySE(1, 1, 0f, false, -1, 0.05f);
			Retry();
        }, 
		
		delegate{
            SoundManager.instance.PlaySE( 1, 2, 0f, false, -1, 0.05f );
			QueueClear();
                if (SceneManager._isInitScene) {
                    Application.Quit();
                }else {
                    SceneManager.LoadTitleScene();
                }
			},
			
			delegate{
				SoundManager.instance.PlaySE( 1, 2, 0f, false, -1, 0.05f );
				QueueClear();
			    if (SceneManager._isInitScene) {
			        Application.Quit();
			    }
			    else {
			        SceneManager.LoadTitleScene();
			    }
			}
		);
	}

	/// <summary>
	/// One-button notice whose callbacks only play a sound.
	/// </summary>
	public void PopUpGameClose() {
		DialogManager.OpenDialogOneButton(
			"サービス終了のお知らせ",
            "ソウルアームズはサービスを終了いたしました。\n長らくのご愛顧ありがとうございました。払戻しについては、\nタイトル画面のサポートよりお問い合わせください。",
			"戻る",
			() => {
         		SoundManager.instance.PlaySE( 1, 1, 0f, false, -1, 0.05f );
         	},
         	() => {
         		SoundManager.instance.PlaySE( 1, 1, 0f, false, -1, 0.05f );
         	}
		);
	}

	
	/// <summary>
	/// Chooses a maintenance or service-end title by isClose, and an empty message falls back to
	/// built-in text. The dialog has no button; its callback clears the queue and loads the title
	/// scene.
	/// </summary>
	private void PopUpMaintenance(string message) {		
		DialogManager.Close ();

		// トップ画面用の処理
		if (SceneManager._isTownScene) {
			TownUIManager.instance.SetRemoveBlocker();
		}

		if( !GameApiManager.instance.isClose)
			DialogManager.OpenDialogNoButton (
                "メンテナンス",
				!string.IsNullOrEmpty(message)?message:"現在メンテナンス中です。\nしばらく時間を置いてから、\n再度ソウルアームズをプレイして下さい。",
                delegate {
					QueueClear();
					SceneManager.LoadTitleScene();
				});
		else
			DialogManager.OpenDialogNoButton (
				"サービス終了のお知らせ",
				!string.IsNullOrEmpty(message)?message:"ソウルアームズはサービスを終了いたしました。\n長らくのご愛顧ありがとうございました。払戻しについては、\nタイトル画面のサポートよりお問い合わせください。",
				delegate {
					QueueClear();
					SceneManager.LoadTitleScene();
				});
	}

	/// <summary>
	/// Same behaviour as PopUpMaintenance; Error uses this one for code 5100000.
	/// </summary>
	private void PopUpEmergencyMaintenance(string message = null) {
		DialogManager.Close ();

		// トップ画面用の処理
		if (SceneManager._isTownScene) {
			TownUIManager.instance.SetRemoveBlocker();
		}

		if( !GameApiManager.instance.isClose)
			DialogManager.OpenDialogNoButton (
				"メンテナンス",
				!string.IsNullOrEmpty(message)?message:"現在メンテナンス中です。\nしばらく時間を置いてから、\n再度ソウルアームズをプレイして下さい。",
				delegate {
					QueueClear();
					SceneManager.LoadTitleScene();
				});
		else
			DialogManager.OpenDialogNoButton (
				"サービス終了のお知らせ",
				!string.IsNullOrEmpty(message)?message:"ソウルアームズはサービスを終了いたしました。\n長らくのご愛顧ありがとうございました。払戻しについては、\nタイトル画面のサポートよりお問い合わせください。",
				delegate {
					QueueClear();
					SceneManager.LoadTitleScene();
				});
	}

	/// <summary>
	/// Drops pending requests and returns to ready. _currentRequest is left as it is and gets
	/// replaced at the next dequeue.
	/// </summary>
	public void QueueClear() {
		_queue.Clear();
		_step = GameApiManager.STEP.ready;
		ApiConnectingFlag = false;
	}

    #region exclusive room

    /// <summary>
    /// Posts an empty dictionary as the body rather than null.
    /// </summary>
    public void ExclusiveRoomGetGenerate(Action<string> Success, Action<string> Error) {
        var post_data = new Dictionary<string, object>();
        string url = HttpClient.baseUrl + EXCLUSIVE_GENERATE;
        SetRequestURL(url, post_data, Success, Error);    
    }

    /// <summary>
    /// Join and leave both send the room password as room_pass.
    /// </summary>
    public void ExclusiveRoomTryJoin(string pass, Action<string> Success, Action<string> Error) {
        var post_data = new Dictionary<string, object>();
        post_data.Add("room_pass", pass);
        string url = HttpClient.baseUrl + EXCLUSIVE_JOIN;
        SetRequestURL(url, post_data, Success, Error);    
    }

    public void ExclusiveRoomTryLeave(string pass, Action<string> Success, Action<string> Error) {
        var post_data = new Dictionary<string, object>();
        post_data.Add("room_pass", pass);
        string url = HttpClient.baseUrl + EXCLUSIVE_LEAVE;
        SetRequestURL(url, post_data, Success, Error);    
    }

    #endregion


    #region town information
    /// <summary>
    /// Posts an empty body to the town information path.
    /// </summary>
    public void GetTownInfo(Action<string> Success, Action<string> Error) {
        var post_data = new Dictionary<string, object>();
        string url = HttpClient.baseUrl + TOWN_INFORMATION;
        SetRequestURL(url, post_data, Success, Error);    
    }
    #endregion
}
