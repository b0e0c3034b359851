/*
 * Runs a step-by-step asset bundle download flow from Update. It fetches a distribution version
 * text, then a hash list that fills the package table, checks cache status and a disk-space limit,
 * and fetches a resource path list. It then waits for an external start trigger and downloads or
 * loads each required bundle in a coroutine while a progress bar is updated. Every network fetch
 * sets the shared _downloadStatus, and the waiting steps only advance once it reads NEXT. The
 * packages to process are a cached, filtered view of the static package table, rebuilt whenever
 * _requiredPdCache is set to null. The component stays inactive until WaitToStartDownload or
 * StartDownloadPhase enables it, and it deactivates itself again at END.
 */
#define _DEBUGLOGFATAL

using System;
using System.IO;
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UniRx;

using MiniJSON;

public class DownloadManager : LordaVik
{
    // 初回ダウンロード時はtrue、ダウンロード完了後にfalseになる
    // ダウンロードリソースのリストの生成のタイミングが違う
    public static bool isInitDownload = true;
    /// <summary>
    /// Assigned in Awake. IsActive and IsWaitingDownloadStart dereference it, so reading them
    /// before any Awake has run throws a NullReferenceException.
    /// </summary>
    public static DownloadManager instance;
    // 配給バージョンはバージョンファイルを取得したタイミングでセットされる
    public static string distributionVersion;

    //*** DEFINE ***
    private const float maxRate = 0.99f;
    /// <summary>
    /// Seconds without any change in reported progress before TimeoutProgress throws. It is
    /// measured with Time.realtimeSinceStartup, so time scaling does not stretch it.
    /// </summary>
    private const float timeOutTime = 60f;

    //*** serialize field ***
    [SerializeField] private GameObject _ProgressBarPanel;
    [SerializeField] private GameObject _ProgressBarRoot;
    [SerializeField] private UILabel _ProgressMsgLbl;
    [SerializeField] private UILabel _ProgressNumLbl;
    [SerializeField] private UISprite _ProgressBar;

    /// <summary>
    /// Static table with one entry per bundle name, filled and updated by DownloadBundleHashList.
    /// It outlives each activation, so a later hash list updates the existing entries in place and
    /// keeps their isRequired and isLoaded flags.
    /// </summary>
    private static List<PackageData> _packageData = new List<PackageData>();

    // アセットバンドルがダウンロード後にロードをしない対象から
    // ロードを行う対象に切り替えた際にキャッシュのクリアをする
    private static List<PackageData> requiredPackageData
    {
        get
        {
            // The filtered list is rebuilt only when the cache is null. Each rebuild also
            // refreshes every entry's isVersionCached from Unity's cache, so that flag reflects
            // the cache as it was at the last rebuild.
            if(_requiredPdCache == null)
            {
                _requiredPdCache = new List<PackageData>();
                foreach (PackageData packageData in _packageData)
                {
                    packageData.isVersionCached = Caching.IsVersionCached(packageData.GetDownloadUrl(), packageData.version);
                    // On the initial download a bundle is kept if it is required or is not a
                    // battle resource. For example, an unrequired "prefab_enemy_a.unity3d" is
                    // skipped, while "prefab_bg_town.unity3d" is kept. Later runs keep only
                    // entries that are required and not yet loaded.
                    if(isInitDownload)
                    {
                        // 初期ダウンロード時は必須か戦闘以外のリソースを対象にする
                        if(packageData.isRequired || ! packageData.isBattleResource)
                        {
                            _requiredPdCache.Add(packageData);
                        }
                    }
                    else
                    {
                        // 初期ダウンロード以外は必須かつ未ロードのリソースを対象にする
                        if(packageData.isRequired && ! packageData.isLoaded)
                        {
                            _requiredPdCache.Add(packageData);
                        }
                    }
                }
            }
            return _requiredPdCache;
        }
    }
    /// <summary>
    /// A null value means the next read of requiredPackageData rebuilds the list. Every method that
    /// changes isRequired or isLoaded for later runs sets it to null.
    /// </summary>
    private static List<PackageData> _requiredPdCache;
    /// <summary>
    /// Index into requiredPackageData of the file now being processed. SetResponseProgress writes
    /// progress into that entry, and Downloading treats reaching Count as completion.
    /// DownloadBundleFiles advances it together with its own index and resets it to 0 on BROKEN.
    /// </summary>
    private int _checkCount = 0;

    /// <summary>
    /// Set at CHECK. When true, the limit check is skipped, and WaitingDownloadStart shifts the bar
    /// and may jump straight to TUTORIAL_CHECK.
    /// </summary>
    private bool _isAllFileCached = false;
    /// <summary>
    /// Raw text of limitation.txt with CRLF removed. It stays null until that file arrives and is
    /// parsed at LIMIT_CHECK.
    /// </summary>
    private string _maxCacheSizeStr;
    private long _maxCacheSize;

    /// <summary>
    /// Captured once in Awake. The cache-load offset is added to this stored value rather than to
    /// the current position, so repeated runs do not push the bar further each time.
    /// </summary>
    private Vector3 _defaultProgressBarRootLPos;

    /// <summary>
    /// Update walks these states in order. NONE, AWAKED and NO_CAPACITY have no work in Update, so
    /// the machine idles in them. NO_CAPACITY is left only by quitting through its dialog.
    /// </summary>
    private enum STEP
    {
        NONE,
        AWAKED,
        INIT,
        DISTRIBUTION_VERSION,
        DOWNLOAD_DATA_VERSION,
        CHECK,
        LIMIT_CHECK,
        NO_CAPACITY,
        RESOURCE_PATH_LIST,
        WAIT_DOWNLOAD_START,
        DOWNLOAD_FILE,
        WAIT_DOWNLOADED,
        TUTORIAL_CHECK,
        END,
    }

    private STEP _step = STEP.NONE;

    /// <summary>
    /// RETRY is set while the retry dialog is open, DONLOADING while a request is in flight, NEXT
    /// once the last request finished or a retry was accepted, and BROKEN by NoCapacityDialog.
    /// Inside DownloadBundleFiles, BROKEN triggers a cache wipe and a restart from the first file.
    /// </summary>
    private enum DownloadState
    {
        RETRY,
        DONLOADING,
        NEXT,
        BROKEN,
    }

    DownloadState _downloadStatus
    {
        get
        {
            return __downloadStatus;
        }
        set
        {
            __downloadStatus = value;
        }
    }
    private DownloadState __downloadStatus;
    /// <summary>
    /// While true, the WAIT_DOWNLOAD_START step holds and does nothing. StartDownloadPhase clears
    /// it.
    /// </summary>
    private bool _isWaitingStartDownload = false;

    //外部からはこの2つの関数でしか
    // アクティブを切り替えられない
    public void WaitToStartDownload()
    {
        // Raising the flag does not change _step, so an idle machine stays idle. An already
        // running flow stops at WAIT_DOWNLOAD_START until StartDownloadPhase is called.
        _isWaitingStartDownload = true;
        if(! gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
    }
    public void StartDownloadPhase(Action OnFinish = null)
    {
        // The callback is kept in a static field and invoked once by TutorialCheck, then cleared.
        // Calling again before that point replaces the earlier callback.
        OnFinishEvent = OnFinish;
        _isWaitingStartDownload = false;
        if(! gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }
        // Restarts the whole sequence from INIT whatever step was current, including a run that is
        // still in progress.
        _step = STEP.INIT;
    }

    /// <summary>
    /// Static, so a pending callback survives this component being destroyed and recreated.
    /// </summary>
    private static System.Action OnFinishEvent = null;

    public static bool IsActive
    {
        get
        {
            return instance.gameObject.activeSelf;
        }
    }
    public static bool IsWaitingDownloadStart
    {
        get
        {
            // True only while the flow is paused at WAIT_DOWNLOAD_START, which lets other scripts
            // know when to call StartDownloadPhase.
            return instance._step == DownloadManager.STEP.WAIT_DOWNLOAD_START;
        }
    }

    private void Awake()
    {
        // Sleep is disabled for the whole run and restored at END, in OnDestroy and in
        // OnApplicationQuit.
        instance = this;
        // スリープ時間の無効化
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // プログレスバーのローカル座標取得
        _defaultProgressBarRootLPos = _ProgressBarRoot.transform.localPosition;
        _step = STEP.AWAKED;
        // Deactivating here leaves the component idle until one of the two public entry points
        // enables it. Each later activation runs OnEnable, not Awake.
        gameObject.SetActive(false);
    }

    // 処理開始のタイミングを外側で制御するために
    // 毎回true時にstartとなると都合が悪いのでawakeにしました。
    private void Start ()
    {
    }

    private void OnEnable()
    {
        // Each activation resets the labels and hides the bar, so a second run does not show the
        // previous run's numbers.
        _ProgressMsgLbl.text = "ファイルチェック中…";
        _ProgressNumLbl.text = string.Empty;
        _ProgressBarPanel.SetActive(false);
        _ProgressBar.fillAmount = 0f;
        _ProgressBar.enabled = false;
    }

    private void Update()
    {
        switch (_step)
        {
        case STEP.AWAKED:
            break;

        case STEP.INIT:
            _step = STEP.DISTRIBUTION_VERSION;
            break;

        case STEP.DISTRIBUTION_VERSION:
            // 配給バージョンの取得
            long param = UnixTime.Now() / 600;
            // The query parameter is UnixTime.Now() divided by 600 with integer division. For
            // example, 1200 and 1799 both give 2, so every request in that span shares one URL.
            StartDownloadFile(AssetBundleDef.GetDownloadURL("version.txt", param.ToString()), DownloadDistributionVersion);
            // The step advances at once. StartDownloadFile has already set DONLOADING
            // synchronously, so the next step waits until the response arrives.
            _step = STEP.DOWNLOAD_DATA_VERSION;
            break;

        case STEP.DOWNLOAD_DATA_VERSION:
            // 配給バージョンの取得まち
            if(_downloadStatus != DownloadState.NEXT)
            {
                return;
            }
            // distributionVersion is set inside the same success callback that sets NEXT, so it is
            // already filled when this request is built.
            StartDownloadFile(AssetBundleDef.GetDownloadURL("asset_bundle_hash_list.txt", distributionVersion), DownloadBundleHashList);
            // Clears the filtered list so that it is rebuilt from the table refreshed by the new
            // hash list.
            _requiredPdCache = null;
            _checkCount = 0;
            _step = STEP.CHECK;
            break;

        case STEP.CHECK:
            // データバージョン情報の取得まち
            if(_downloadStatus != DownloadState.NEXT)
            {
                return;
            }
            // cachingがreadyになっていないとAPIがMissingReferenceExceptionを吐くらしい
            if (!Caching.ready)
            {
                // The Caching API is not used until the cache system reports ready.
                return;
            }
            // 初期ダウンロード時は初期ダウンロード対象にマークする
            if(isInitDownload)
            {
                // Required marks must be set before the filtered list is built, so that
                // isAllFileVersionCached sees them.
                ReserveInitBundleDownload();
            }
            // An empty required list counts as fully cached, which skips the limit check.
            _isAllFileCached = isAllFileVersionCached();
            if (_isAllFileCached == false)
            {
                StartDownloadFile(AssetBundleDef.GetDownloadURL("limitation.txt", distributionVersion), DownloadLimitSize);
                _step = STEP.LIMIT_CHECK;
            }
            else
            {
                // _downloadStatus is already NEXT from the hash list, so RESOURCE_PATH_LIST
                // proceeds on the next frame.
                _step = STEP.RESOURCE_PATH_LIST;
            }
            break;

        // 容量チェック
        case STEP.LIMIT_CHECK:
            // 容量リストのダウンロードまち
            if(_downloadStatus != DownloadState.NEXT)
            {
                return;
            }
            // 制限容量の取得
            // 空き容量の計算方法は
            // (制限容量 - 使用容量）
            try
            {
                // The cache limit is applied to Unity's cache only when parsing succeeds.
                // long.Parse's default style accepts surrounding whitespace, so a lone trailing LF
                // still parses. A null or malformed string falls into the catch.
                _maxCacheSize = long.Parse(_maxCacheSizeStr);
                Caching.maximumAvailableDiskSpace = _maxCacheSize;
            }
            catch
            {
                // The fallback is used only for the free-space comparison below. It is not applied
                // to Caching.maximumAvailableDiskSpace.
                _maxCacheSize = 1073741824;
                Debug.LogError("info: _totalDounwloadSize could not be parsed.");
            }
            // 制限容量 - 使用容量で必要な空き容量を算出
            long freeSpace = _maxCacheSize - Caching.spaceOccupied;
            // Example: a limit of 500 with 200 occupied gives 300. If the drive reports 250
            // available, CheckFreeDiskSpace returns true and the quit dialog opens. When occupied
            // exceeds the limit, freeSpace is negative and the check always passes.
            if (CheckFreeDiskSpace(freeSpace))
            {
                NoCapacityDialog();
                _step = STEP.NO_CAPACITY;
            }
            else
            {
                _step = STEP.RESOURCE_PATH_LIST;
            }
            break;

        // RESOURCE_PATHの取得処理
        // ダウンロードリソースリストが手に入る
        case STEP.RESOURCE_PATH_LIST:
            if(_downloadStatus != DownloadState.NEXT)
            {
                return;
            }
            // パスリストの取得開始
            StartDownloadFile(AssetBundleDef.GetDownloadURL("resource_path_list.txt", distributionVersion), DownloadResourcePathList);
            // The step moves on without waiting for the path list. DOWNLOAD_FILE waits for NEXT
            // before starting bundles, so the list arrives first.
            _step = STEP.WAIT_DOWNLOAD_START;
            break;

        case STEP.WAIT_DOWNLOAD_START:
            // 他のスクリプトから開始のトリガーが来るまで待機
            if(!_isWaitingStartDownload)
            {
                // WaitingDownloadStart sets _step on every path, so it runs once per arrival at
                // this step.
                WaitingDownloadStart();
            }
            break;

        case STEP.DOWNLOAD_FILE:
            // ネットワーク通信が終わっていない場合は待機
            if (_downloadStatus != DownloadState.NEXT)
            {
                return;
            }
            // The coroutine walks the required list while WAIT_DOWNLOADED polls progress through
            // Downloading each frame.
            StartCoroutine(DownloadBundleFiles());
            if(_step != STEP.END)
            {
                _step = STEP.WAIT_DOWNLOADED;
            }
            break;

        case STEP.WAIT_DOWNLOADED:
            if (_packageData != null)
            {
                Downloading();
            }
            break;

        case STEP.TUTORIAL_CHECK:
            // END runs on the next frame without waiting for TutorialCheck's callbacks.
            // OnFinishEvent is invoked from those callbacks, not from END.
            TutorialCheck();
            _step = STEP.END;
            break;

        case STEP.END:
            // スリープ再有効化
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            // From here on, requiredPackageData keeps only required entries that are not yet
            // loaded. The cached list is rebuilt at the next run's DOWNLOAD_DATA_VERSION.
            isInitDownload = false;
            SingletonMonoBehaviour<Panel_NowLoading_Anime_Black>.instance._CharaObj.SetActive(true);
            _ProgressBarPanel.SetActive(false);
            gameObject.SetActive(false);
            break;
        }
    }

    // 対象ファイル全体のサイズに対するダウンロード済みサイズの割合
    private float GetDownloadedFileRate()
    {
        // Sums over the filtered list. Example: files of 100 and 300 bytes with 100 and 150
        // downloaded give 250 / 400 = 0.625. An empty list or a zero total returns 1, which
        // Downloading clamps to maxRate.
        long current_file_size = 0;
        long total_size = 0;
        foreach (PackageData pd in requiredPackageData)
        {
            total_size += pd.fileSize;
            current_file_size += pd.downloadedFileSize;
        }
        if (total_size == 0)
        {
            return 1;
        }
        
        if(_ProgressBar.fillAmount == 0)
        {
            return (float)current_file_size / total_size;
        }

        return (float)current_file_size / total_size;
    }

    private void ClearDownloadedFileRate()
    {
        // Resets every table entry, not only the required ones. It runs after a hash list is
        // parsed, on BROKEN, and in InitDownloadConditions.
        foreach (PackageData pd in _packageData)
        {
            pd.downloadedFileSize = 0;
        }
    }

    // リトライかキャンセル選択肢
    // リトライ : 失敗した処理をやり直す
    // キャンセル : アプリを終了する
    private void RetryDialog(string error_mes, System.Action callback=null)
    {
        // Setting RETRY stalls every loop that waits for NEXT. Accepting sets NEXT and runs the
        // callback, which may set DONLOADING again at once. Cancel and the third handler both quit
        // the application.
        Debug.LogError(("error_mes : " + error_mes));
        _downloadStatus = DownloadState.RETRY;
        DialogManager.OpenDialog("リトライ", "通信に失敗しました。リトライしますか？", "リトライ", "キャンセル", () =>
        {
            _downloadStatus = DownloadState.NEXT;
            if(callback != null)
            {
                callback();
            }

        }, () =>
        {
            Application.Quit();
        }, () =>
        {
            Application.Quit();
        });
    }

    private void NoCapacityDialog()
    {
        // BROKEN is set before the dialog opens. Both handlers play a sound and quit, so this path
        // never continues the download.
        _downloadStatus = DownloadState.BROKEN;
        DialogManager.OpenDialogOneButton("空き容量が不足しています", "端末の記憶容量をご確認の上、\n空き容量を確保した後に再度ダウンロードをお試し下さい。", "OK", () =>
        {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
            Application.Quit();
        },() =>
        {
            SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 1);
            Application.Quit();
        });
    }

    /// <summary>
    /// 汎用関数
    /// WWWのファイルダウンロードからコールバック呼び出しまで
    /// </summary>
    /// <param name="url"></param>
    /// <param name="download_func"></param>
    private void StartDownloadFile(string url, Func<WWW, bool> download_func)
    {
        // Sets DONLOADING synchronously, so the caller's next step can wait on it straight away.
        // On success the status becomes NEXT before the parser runs, and the parser's return value
        // is not read. On error the retry callback calls this method again with the same URL and
        // parser.
        _downloadStatus = DownloadState.DONLOADING;

        ObservableWWW.GetWWW(url, null, TimeoutProgress())
            .Subscribe(
                (res) =>
                {
                    _downloadStatus = DownloadState.NEXT;
                    // ダウンロード内容の整理
                    if (download_func != null)
                    {
                        download_func(res);
                    }
                },
                (ex) =>
                {
                    // リトライ処理を呼び出し
                    Debug.LogException(ex);
                    RetryDialog(ex.Message, () =>
                    { 
                        // リトライ処理
                        StartDownloadFile(url, download_func);
                    });
                }
            );
    }

    private ScheduledNotifier<float> TimeoutProgress()
    {
        // Each progress value resets the idle timer when it differs from the previous one. If the
        // same value keeps arriving for more than timeOutTime seconds, the handler throws
        // TimeoutException.
        ScheduledNotifier<float> notifier = new ScheduledNotifier<float>();

        // 一定時間ダウンロードの進捗が変わらなければタイムアウト扱い
        float startTime = Time.realtimeSinceStartup;
        float prevProgress = 0;
        int timeCnt = 0;
        notifier.Subscribe(val =>
        {
            if (prevProgress != val)
            {
                prevProgress = val;
                startTime = Time.realtimeSinceStartup;
            }
            if (Time.realtimeSinceStartup - startTime <= timeOutTime)
            {
                if((int)(Time.realtimeSinceStartup - startTime) >= timeCnt)
                {
                    timeCnt++;
                }
            }
            else
            {
                throw new System.TimeoutException();
            }

            // ファイルダウンロード中のみ進捗を反映する
            if (_step == STEP.DOWNLOAD_FILE || _step == STEP.WAIT_DOWNLOADED)
            {
                SetResponseProgress(val);
            }
        });
        return notifier;
    }

    private void SetResponseProgress(float progress)
    {
        // The entry at _checkCount must be the one the coroutine is loading. Example: fileSize
        // 2000 and progress 0.25 give 500 downloaded bytes.
        PackageData pd = requiredPackageData[_checkCount];
        pd.downloadedFileSize = (long)(pd.fileSize * progress);
    }

    #region DownloadFuncs

    /// <summary>
    /// 配給バージョンのテキスト解析
    /// </summary>
    /// <param name="www"></param>
    /// <returns></returns>
    private bool DownloadDistributionVersion(WWW www)
    {
        // CRLF is stripped first, then any lone LF, so "abc\r\n" and "abc\n" both become "abc".
        // The result becomes the version segment of later URLs.
        if (www.isDone && www.error == null)
        {
            // 取得データ格納
            string versions = www.text;
            // CRLF改行
            distributionVersion = versions.Replace("\r\n", string.Empty);
            // LF改行
            distributionVersion = distributionVersion.Replace("\n", string.Empty);
            return true;
        }
        return false;
    }

    /// <summary>
    /// キャッシュ制限容量の取得
    /// </summary>
    /// <param name="www"></param>
    /// <returns></returns>
    private bool DownloadLimitSize(WWW www)
    {
        if (www.isDone && www.error == null)
        {
            // 取得データ格納
            string bytes = www.text;
            // Only CRLF pairs are removed here; any other whitespace left over is handled by
            // long.Parse at LIMIT_CHECK.
            _maxCacheSizeStr = bytes.Replace("\r\n", string.Empty);
            return true;
        }
        return false;
    }

    /// <summary>
    /// リソースパスリストの作成
    /// </summary>
    /// <param name="www"></param>
    /// <returns></returns>
    private bool DownloadResourcePathList(WWW www)
    {
        if (www.isDone && www.error == null)
        {
            // 取得データ格納
            string json = www.text;
            // If the JSON is not an object, the as-cast yields null, and null is stored in
            // resourcePathList.
            ResourceManager.instance.resourcePathList = Json.Deserialize(json) as Dictionary<string, object>;
            return true;
        }
        return false;
    }

    /// <summary>
    /// バンドルハッシュリストの取得
    /// </summary>
    /// <param name="www"></param>
    /// <returns></returns>
    private bool DownloadBundleHashList(WWW www)
    {
        if (www.isDone && www.error == null)
        {
            // 取得データ格納
            var packageInfoArray = www.text.Replace("\r", string.Empty).Split('\n');
            foreach (var packageInfo in packageInfoArray)
            {
                if (string.IsNullOrEmpty(packageInfo))
                {
                    continue;
                }

                string[] packageParam = packageInfo.Split(',');
                string packageName = packageParam[0];
                string crc = packageParam[1];
                int version = int.Parse(packageParam[2]);
                long fileSize = long.Parse(packageParam[3]);

                // nameをキーにパッケージを一意に扱う
                if (_packageData.Any(pd => pd.name == packageName))
                {
                    PackageData pd = _packageData.First(p=>p.name == packageName);
                    pd.SetParam(crc, version, fileSize);
                }
                else
                {
                    PackageData pd = new PackageData(packageName,crc,version,fileSize);
                    _packageData.Add(pd);
                }
            }
            // Progress from any earlier run is reset so the bar starts from zero for the new list.
            ClearDownloadedFileRate();
            return true;
        }
        return false;
    }

    #endregion

    // ダウンロードの不要をチェックする
    public static bool IsAllFileLoaded()
    {
        // Reads the filtered list, so it may trigger a rebuild. It is true when nothing matches
        // the current filter.
        return requiredPackageData.Count == 0;
    }

    public static bool isAllFileVersionCached()
    {
        // Stops at the first uncached entry. An empty list returns true.
        bool isCheckPass = true;
        foreach (var packageData in requiredPackageData)
        {
            if (!packageData.isVersionCached)
            {
                isCheckPass = false;
                // 一個でもキャッシュに保存されてなかったらループ抜ける
                break;
            }
        }
        return isCheckPass;
    }

    /// <summary>
    /// One entry per bundle name. It holds the parsed hash-list values plus flags that decide
    /// whether the bundle is in the filtered download list.
    /// </summary>
    private class PackageData
    {
        public PackageData(string name, string crc, int version, long fileSize)
        {
            this.name = name;
            SetParam(crc, version, fileSize);
        }
        
        public void SetParam(string crc, int version, long fileSize)
        {
            // uint.Parse throws on a non-numeric or negative crc, which the hash-list parser does
            // not catch.
            this.crc = uint.Parse(crc);
            this.version = version;
            this.fileSize = fileSize;
        }
        
        public string name;
        public uint crc;
        public int version;
        public long fileSize;
        
        /// <summary>
        /// Bytes counted as downloaded, derived from reported progress times fileSize.
        /// GetDownloadedFileRate sums this field.
        /// </summary>
        public long downloadedFileSize;

        /// <summary>
        /// Written only while requiredPackageData is rebuilt. It chooses between the checking and
        /// downloading labels.
        /// </summary>
        public bool isVersionCached;

        /// <summary>
        /// Set by ReserveInitBundleDownload and RegisterBundleDownload, and cleared by
        /// UnloadBattleRelatedBundles.
        /// </summary>
        public bool isRequired = false;
        /// <summary>
        /// Set for every listed entry when Downloading completes. It is cleared by the Register*For
        /// methods, by unloading and by InitDownloadConditions.
        /// </summary>
        public bool isLoaded;

        public bool isBattleResource
        {
            get
            {
                if(_isBattleResource == null)
                {
                    // Computed once from the name. For example, "prefab_bg_forest" is a battle
                    // resource, but "prefab_bg_town" is not, because of the town exclusion.
                    _isBattleResource = name.Contains("prefab_enemy") || (name.Contains("prefab_bg") && !name.Contains("town")) || name.Contains("prefab_skill");
                }
                return (bool)_isBattleResource;
            }
        }
        private bool? _isBattleResource;

        public bool isAudioResource
        {
            get
            {
                if(_isAudioResource == null)
                {
                    _isAudioResource = name.Contains("bgm_pack");
                }
                return (bool)_isAudioResource;
            }
        }
        private bool? _isAudioResource;

        private string _categoryName = string.Empty;
        public string categoryName
        {
            get
            {
                // An empty string marks a value not yet computed. "x.unity3d" becomes "x".
                if(_categoryName == string.Empty)
                {
                    _categoryName = name.Replace(".unity3d", string.Empty);
                }
                return _categoryName;
            }
        }

        private string[] equipNameParts = new string[]{ "equip_", "atlas_" };
        private string[] soundNameParts = new string[]{ "bgm_pack", "se_pack", "jingle_pack", "voice_pack"};
        private string[] enemyNameParts = new string[]{ "prefab_enemy"};
        private string[] bgNameParts = new string[]{ "prefab_bg", "ui_bg"};

        public string GetDownloadMessage()
        {
            string message = "ゲームデータダウンロード中…";
            // The first matching group wins, in the order equip, sound, enemy, background. A name
            // matching none gets the generic game-data message.
            if(equipNameParts.Any(s => name.Contains(s))) message = "装備データダウンロード中…";
            else if(soundNameParts.Any(s => name.Contains(s))) message = "サウンドデータダウンロード中…";
            else if(enemyNameParts.Any(s => name.Contains(s))) message = "敵データダウンロード中…";
            else if(bgNameParts.Any(s => name.Contains(s))) message = "背景データダウンロード中…";
            return message;
        }

        public string GetDownloadUrl()
        {
            // Passes the same version used for IsVersionCached and LoadFromCacheOrDownload, so the
            // cache check and the actual load use the same URL and version.
            return AssetBundleDef.GetDownloadURL(name, version.ToString());
        }

        public string GetTempFolderPath()
        {
            return Application.temporaryCachePath + "/" + name;
        }

        public string GetTempFolderUrl()
        {
            return "file://" + GetTempFolderPath();
        }
    }

    private void WaitingDownloadStart()
    {
        // The bar is shown only when at least one bundle is listed.
        if(requiredPackageData.Count > 0)
        {
            _ProgressBarPanel.SetActive(true);
            _ProgressBarRoot.SetActive(true);
        }

        // キャッシュされていないファイルがありダウンロードが必要な場合
        if (_isAllFileCached == false)
        {
            // タイトルから呼ばれた場合
            if (SceneManager._isTitleScene && Title.instance != null)
            {
                // 初期ダウンロードの設定ならBGMを流す
                if (isInitDownload)
                {
                    SingletonMonoBehaviour<SoundManager>.instance.PlayBGMAfterFadeOut (0, 1.0f);
                    // The new track starts only after the fade time, so it follows the fade-out
                    // started on the line above.
                    CoroutineExtensions.WaitThenCallbackRoutine(this, SingletonMonoBehaviour<SoundManager>.instance.fadeTime, () => {SingletonMonoBehaviour<SoundManager>.instance.PlayBGM(25);});
                    Panel_NowLoad_Tips2.instance.ActivateForDownload();
                }

                Title.instance.gameObject.SetActive(false);
            }
            else
            {
                SingletonMonoBehaviour<Panel_NowLoading_Anime_Black>.instance._CharaObj.SetActive(false);
            }
        }
        // すべてのファイルがキャッシュ済みの場合
        else
        {
            // キャッシュからのロード中はプログレスバーの位置をずらす
            _ProgressBarRoot.transform.localPosition = _defaultProgressBarRootLPos + new Vector3(0,20,0);
            // When everything is cached and nothing is listed, bundle loading is skipped entirely.
            if (requiredPackageData.Count == 0)
            {
                _step = STEP.TUTORIAL_CHECK;
                return;
            }
        }
        _step = STEP.DOWNLOAD_FILE;
    }

    private IEnumerator DownloadBundleFiles()
    {
        // The loop index is separate from _checkCount, but both are kept in step. Count is read
        // again on every pass.
        while (!Caching.ready)
        {
            yield return null;
        }

        int i = 0;
        while (i < requiredPackageData.Count)
        {
            PackageData pd = requiredPackageData[i];
            // 同じファイルのリトライ待ち
            while (_downloadStatus != DownloadState.NEXT)
            {
                // Waits out a retry dialog left open from the previous file before touching the
                // next one.
                yield return null;
            }

            // バンドル系のファイル
            if (pd.name.EndsWith(".unity3d"))
            {
                // Only names ending in .unity3d are loaded. For any other name the status stays
                // NEXT, and the file is counted as done.
                DownloadAssetBundleFile(pd);
            }

            // ダウンロードが終了するのを待つ
            while (_downloadStatus == DownloadState.DONLOADING)
            {
                yield return null;
            }

            // ガベコレの強制実行
            GC.WaitForPendingFinalizers();
            // Runs after every file, whatever its outcome.
            GC.Collect();

            switch (_downloadStatus)
            {
                // 再DL処理
                case DownloadState.RETRY:
                    // Neither index moves, so the next pass waits for NEXT from the retry dialog
                    // and then loads the same entry again.
                    break;

                // エラー処理
                case DownloadState.BROKEN:
                    // キャッシュを消して、
                    // 総ダウンロード量、バンドル、をクリアする
                    ResourceManager.instance.unloadBundleAll(int.MaxValue);
                    Caching.CleanCache();
                    ClearDownloadedFileRate();
                    // After wiping all bundles and the cache, both indices return to 0 and the
                    // whole list is loaded again.
                    i = 0;
                    _checkCount = 0;
                    break;

                // 次のファイルをダウンロード
                default:
                    // The coroutine index and _checkCount advance together, which keeps
                    // SetResponseProgress writing into the current entry.
                    _checkCount++;
                    i++;
                    break;
            }
        }
    }

    /// <summary>
    /// アセットバンドルをキャッシュから読み込むか、なければダウンロードする
    /// </summary>
    /// <param name="pd"></param>
    private void DownloadAssetBundleFile(PackageData pd)
    {
        // カテゴリ名の取得
        string category = pd.name.Split(new char[] { '.' })[0];

        // 古いバンドルをアンロードして無駄にメモリを消費しないようにする
        ResourceManager.instance.unloadBundle(category, true, false);

        // キャッシュになかったファイルはこのタイミングでダウンロードされる
        if (pd.isVersionCached)
        {
            // The category is the text before the first '.', for example "ui_bg.unity3d" gives
            // "ui_bg". The old bundle in that category is unloaded before the new one loads, and
            // the label says checking when the version is already cached.
            _ProgressMsgLbl.text = "ファイルチェック中…";
        }
        else
        {
            _ProgressMsgLbl.text = pd.GetDownloadMessage();
        }
        _downloadStatus = DownloadState.DONLOADING;

        // ObservableWWWはcache使用不可
        WWW req = WWW.LoadFromCacheOrDownload(pd.GetDownloadUrl(), pd.version);
        // LoadFromCacheOrDownload reads a cached copy of that version or downloads and caches it.
        // On success, the bundle is stored under its category and the status becomes NEXT.
        ObservableWWW.SendRequest(req, TimeoutProgress())
            .Subscribe(
                (res) =>
                {
                    AssetBundle _bundle = res.assetBundle;

                    // バンドルの格納
                    ResourceManager.instance.SetLoadBundleData(category, _bundle);

                    _downloadStatus = DownloadState.NEXT;
                },
                (ex) =>
                {
                    Debug.LogError(req.error);
                    RetryDialog(ex.Message);
                    // RetryDialog has already set RETRY, and this assignment keeps it, which ends
                    // the coroutine's wait on DONLOADING.
                    _downloadStatus = DownloadState.RETRY;
                }
            );
    }
    private long GetFileSize(string file_path)
    {
        // A missing file counts as zero bytes instead of throwing.
        if (!File.Exists (file_path)) {
            return 0;
        }
        long file_size = 0;
        using (FileStream file = File.OpenRead (file_path)) {
            file_size = file.Length;
        }
        return file_size;
    }
    public static string GetMovieFolderPath()
    {
        // Movie files are stored under StreamingAssets.
        return Application.streamingAssetsPath;
    }

    private long GetMovieFileSize(string movieName)
    {
        string path = GetMovieFolderPath() + "/" + movieName;
        return GetFileSize(path);
    }

    private void CreateFile(string movieName, byte[] data)
    {
        string path = GetMovieFolderPath () + "/" + movieName;
        // File.Create overwrites any existing file at that path.
        using (FileStream file = File.Create (path)) {
            file.Write (data, 0, data.Length);
        }
    }

    private void Downloading()
    {
        float rate = GetDownloadedFileRate();
        // Example: a rate of 0.995 is clamped to 0.99 and shown as "99.0%". Because of the clamp,
        // the bar never reads 100%.
        if(rate >= maxRate)
        {
            rate = maxRate;
        }

        if (_checkCount < requiredPackageData.Count)
        {
            _ProgressNumLbl.text = rate.ToString("0.0%");
            _ProgressBar.fillAmount = rate;
            if(_ProgressBar.enabled == false)
            {
                _ProgressBar.enabled = true;
            }
        }
        else
        {
            // 全ファイル完了時はロード済みフラグを立てる
            _ProgressNumLbl.text = maxRate.ToString("0.0%");
            _ProgressBar.fillAmount = maxRate;
            // The cached list is not rebuilt here, so these flags change membership only after the
            // next rebuild.
            foreach(var packageData in requiredPackageData)
            {
                packageData.isLoaded = true;
            }

            // Completion is reached when _checkCount has passed every listed file.
            _step = STEP.TUTORIAL_CHECK;
        }
    }

    private void TutorialCheck()
    {
        // マスターデータの更新
        MasterDB.instance.RefreshDownloadDB((result, update) =>
        {
            if (result)
            {
                if (!UserDataManager.gTrueDeviceEntry)
                {
                    ApiUserData api = new ApiUserData();
                    api.SendRequest(() =>
                    {
                        UserDataManager.instance.UpdateStat();
                        _ProgressBarRoot.SetActive(false);
                        if (OnFinishEvent != null)
                        {
                            OnFinishEvent();
                            OnFinishEvent = null;
                        }
                    }, () =>
                    {
                        RetryDialog("ApiUserData failed.", TutorialCheck);
                    });
                }
                else
                {
                    _ProgressBarRoot.SetActive(false);
                    if (OnFinishEvent != null)
                    {
                        OnFinishEvent();
                        OnFinishEvent = null;
                    }
                }
            }
            else
            {
                RetryDialog("MasterDB.instance.RefleshDownloadDB failed.", TutorialCheck);
            }
        });
    }

    // 初期ダウンロード時に、初期ダウンロード対象のバンドルを
    // ダウンロード対象としてマークする
    private void ReserveInitBundleDownload()
    {
        // Marks every table entry whose categoryName equals any listed bundle_category, comparing
        // all pairs.
        IList<MAssetBundle> mAssetBundleList = DatabaseHelper.GetAssetBundleInfoList(0, 0);
        foreach(var mAssetBundle in mAssetBundleList)
        {
            foreach(var packageData in _packageData)
            {
                if(packageData.categoryName == mAssetBundle.bundle_category)
                {
                    packageData.isRequired = true;
                }
            }   
        }
        // Cleared so the next read of requiredPackageData includes the newly marked entries.
        _requiredPdCache = null;
    }

    public static void RegisterBundleDownload(string bundleCategory)
    {
        // isLoaded is left unchanged, so an already loaded entry stays out of the non-initial
        // filter. The cache is cleared only when a name matches.
        foreach (var packageData in _packageData)
        {
            if(packageData.categoryName == bundleCategory)
            {
                packageData.isRequired = true;
                _requiredPdCache = null;
            }
        }
    }

    public static void RegisterBundleDLForBattle()
    {
        // Throws UnityException when the hash list has no matching entry. Clearing isLoaded puts
        // each bundle back into the next non-initial download.
        if(!_packageData.Any(pd => pd.categoryName == "prefab_skill")) throw new UnityException("no bundle info : prefab_skill");
        PackageData packageSkill = _packageData.First( pd => pd.categoryName == "prefab_skill");
        packageSkill.isRequired = true;
        packageSkill.isLoaded = false;

        if(!_packageData.Any(pd => pd.categoryName == "bgm_pack")) throw new UnityException("no bundle info : bgm_pack");
        PackageData packageBgm = _packageData.First( pd => pd.categoryName == "bgm_pack");
        packageBgm.isRequired = true;
        packageBgm.isLoaded = false;

        _requiredPdCache = null;
    }
    public static void RegisterBundleDLForTown()
    {
        // Same as the battle registration, but for the BGM pack only.
        if(!_packageData.Any(pd => pd.categoryName == "bgm_pack")) throw new UnityException("no bundle info : bgm_pack");
        PackageData packageBgm = _packageData.First( pd => pd.categoryName == "bgm_pack");
        packageBgm.isRequired = true;
        packageBgm.isLoaded = false;

        _requiredPdCache = null;
    }
    public void UnloadBattleRelatedBundles(bool withAudio = false)
    {
        foreach(var packageData in _packageData)
        {
            // Only loaded entries are touched. Battle resources are always unloaded, and audio
            // resources only when withAudio is true. The last unload argument is false only for
            // bgm_pack.
            if(packageData.isLoaded)
            {
                // 戦闘リソースと、指定時はオーディオリソースをアンロードする
                if(packageData.isBattleResource || (withAudio && packageData.isAudioResource))
                {
                    ResourceManager.instance.unloadBundle(packageData.categoryName, true, packageData.categoryName == "bgm_pack" ? false : true);
                    // Clearing both flags means the bundle must be registered again before a later
                    // run reloads it.
                    packageData.isRequired = false;
                    packageData.isLoaded = false;
                }
            }
        }
        _requiredPdCache = null;
        // Also empties NetworkingPeer.PrefabCache after the bundles are unloaded.
        NetworkingPeer.PrefabCache.Clear();
    }

    // 空き容量チェック
    // 正確には計測不可能
    private bool CheckFreeDiskSpace(long cmpSize)
    {
        long driveSpace = 0;

        // Returns true when the space reported for persistentDataPath is below cmpSize. Example:
        // 250 available against 300 needed returns true.
        driveSpace = CheckDriveSpace.getAvailableSpaceInBytes(Application.persistentDataPath);
        
        // 空き容量が不足している場合はtrueを返す
        if (driveSpace < cmpSize)
        {
            Debug.LogError("CacheClear because of FreeSpaceCheck. : driveSpace : " + driveSpace + " : cmpSize : " + cmpSize);
            return true;
        }
        else
        {
            return false;
        }
    }

    public void InitDownloadConditions(bool cleanCache = true)
    {
        // Unloads every bundle and clears progress and loaded flags, optionally wiping the cache
        // first. _step becomes NONE, so Update idles until StartDownloadPhase. The filtered list
        // is rebuilt at the next run's DOWNLOAD_DATA_VERSION.
        if(cleanCache)
        {
            Caching.CleanCache();
        }
        ResourceManager.instance.unloadBundleAll(int.MaxValue);
        ClearDownloadedFileRate();
        _packageData.ForEach(pd => pd.isLoaded = false);
        _step = STEP.NONE;
    }

    private void OnDestroy()
    {
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        // instance is cleared only if it still points to this component, so a newer component's
        // reference is kept.
        if(instance == this)
        {
            instance = null;
        }
    }

    private void OnApplicationQuit()
    {
        // Restores the system sleep setting when the application quits during a download.
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
    }
}
