#define _DEBUGLOGFATAL

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using Object = UnityEngine.Object;

public class ResourceManager : SingletonMonoBehaviour<ResourceManager>
{
    //ローカルでテストをするか
    public bool isLocalResource = false;

    /// <summary>
    /// Time since startTime, refreshed by Update only while the town scene is active;
    /// DownloadImageStart compares it with bannerCheckTime.
    /// </summary>
    private long nowTime;
    /// <summary>
    /// Number of version text checks made by DownloadImageStart since its last reset.
    /// </summary>
    private int checkCount;
    /// <summary>
    /// While nowTime is below this, an image already in casheImageDic is served from the local file
    /// without a version check.
    /// </summary>
    private const float bannerCheckTime = 180f;

    //リソースパス
    public Dictionary<string, object> resourcePathList = new Dictionary<string, object>();

    //ロード用バンドルデータのリスト
    private Dictionary<string, BundleData> load_bundle_data = new Dictionary<string, BundleData>();

    /// <summary>
    /// Running image downloads keyed by DownloadImage; each transaction collects the callbacks of
    /// every caller waiting for that image.
    /// </summary>
    public Dictionary<DownloadImage, DownloadImageTransaction> nowDownloadStackImages = new Dictionary<DownloadImage, DownloadImageTransaction>();
    /// <summary>
    /// Maps an image file name to the version number read from its text file; held only in memory,
    /// so each image gets a version check the first time it is requested by this instance.
    /// </summary>
    private Dictionary<string, int> casheImageDic = new Dictionary<string, int>();

    /// <summary>
    /// キャッシュ用
    /// </summary>
    public class BundleData
    {
        /// <summary>
        /// Complete and failed are both false while a download or reload runs, and LoadBundleValue
        /// counts only such entries.
        /// </summary>
        private bool _isFinished = false;
        private bool _isFailed = false;
        public AssetBundle bundle;
        /// <summary>
        /// Set while a transfer runs so LoadBundleValue can read its progress, and cleared when the
        /// transfer ends with an error or a bundle.
        /// </summary>
        public WWW www;
        /// <summary>
        /// Compared with clearLevel in unloadBundleAll; SetLoadBundleData and reloadBundle leave it
        /// at 0.
        /// </summary>
        public int level;
        public string url = string.Empty;

        public bool isDownloadComplete
        {
            get { return this._isFinished; }

            set { this._isFinished = value; }
        }

        public bool isDownloadFailed
        {
            get { return this._isFailed; }

            set { this._isFailed = value; }
        }
    }

    /// <summary>
    /// One shared image download: url keeps the request URL with its time query so a later request
    /// can tell whether it targets the same file, and actions holds every callback to run with the
    /// result.
    /// </summary>
    public class DownloadImageTransaction
    {
        public string url;
        public Texture2D texture;
        public List<System.Action<Texture>> actions;
    }

    /// <summary>
    /// Start of the current image cache window; DownloadImageStart resets it together with nowTime
    /// and checkCount.
    /// </summary>
    private long startTime = UnixTime.Now();

    /// <summary>
    /// startTime is not moved outside the town scene, so the first town frame afterwards jumps
    /// nowTime by the whole time spent elsewhere.
    /// </summary>
    void Update()
    {
        if (!SceneManager._isTownScene) return;
        nowTime = UnixTime.Now() - startTime;
    }

    /// <summary>
    /// Folder under Application.temporaryCachePath where downloaded images are saved under their
    /// file names.
    /// </summary>
    public static readonly string imageCachesPath = "imageCashses";

    /// <summary>
    /// アセットバンドル配置
    /// </summary>
    /// <param name="category"></param>
    /// <param name="bundle"></param>
    public void SetLoadBundleData(string category, AssetBundle bundle)
    {
        // Replacing a category first unloads the old bundle, keeping objects already loaded from
        // it, and removes the entry, since Dictionary.Add throws on a duplicate key.
        if (load_bundle_data.ContainsKey(category))
        {
            this.unloadBundle(category);
        }

        BundleData data = new BundleData();
        data.bundle = bundle;
        // Marked complete at once so LoadBundleValue skips it; its level stays 0.
        data.isDownloadComplete = true;
        this.load_bundle_data.Add(category, data);
    }

    /// <summary>
    /// バンドルデータの存在チェック
    /// </summary>
    /// <returns>The bundle data.</returns>
    /// <param name="category">Category.</param>
    public bool HasBundleData(string category)
    {
        // True for any registered entry, including one still downloading, failed, or unloaded with
        // remove false; isBundleReady also requires a loaded bundle.
        return load_bundle_data.ContainsKey(category);
    }

    /// <summary>
    /// ロード済みバンドルカウンター
    /// </summary>
    /// <returns>The loaded count.</returns>
    public int LoadedBundleCnt
    {
        get
        {
            return load_bundle_data.Count;
        }
    }

    public bool isBundleReady(string category)
    {
        return load_bundle_data.ContainsKey(category) && (load_bundle_data[category].bundle != null);
    }

    /// <summary>
    /// Averages WWW progress over entries that are neither complete nor failed, counting an entry
    /// without a www as 0. For example, two running entries at 0.4 and 0.8 give (0.4 + 0.8) / 2 =
    /// 0.6. With no entries at all it returns -1.
    /// </summary>
    public float LoadBundleValue()
    {
        float totalProgress = -1f;
        int targetCnt = 0;
        if (load_bundle_data.Count < 1) return -1f;
        foreach (var pair in load_bundle_data)
        {
            var value = pair.Value;
            if (value.isDownloadComplete || value.isDownloadFailed) continue;
            ++targetCnt;

            if (totalProgress < 0f) totalProgress = 0f;
            if (value.www != null)
            {
                totalProgress += value.www.progress;
            }
        }
        return totalProgress / targetCnt;
    }

    /// <summary>
    /// In local mode, set by isLocalResource or localResource, a path with a slash goes to
    /// Resources.Load, and a bare name is matched against the prefabs list of the category's
    /// AssetBundlePrefab. Otherwise, when the category's bundle is loaded, the asset comes from
    /// that bundle; when it is not loaded, the call repeats itself in local mode. Returns null when
    /// nothing matches.
    /// </summary>
    public Object getResource(string category, string path, bool localResource = false, System.Type type = null)
    {
        if (isLocalResource || localResource)
        {
            // Resources paths take no extension, so a .mat suffix is removed and the type forced
            // to Material; for example "fx/fire.mat" loads "fx/fire" as a Material.
            if (path.Contains(".mat"))
            {
                path = path.Replace(".mat", string.Empty);
                type = typeof(Material);
            }
            if (path.Contains("/"))
            {
                if (type != null)
                {
                    return Resources.Load(path, type);
                }
                return Resources.Load(path);
            }
            else
            {
                GameObject obj = null;
                // Loads the category's AssetBundlePrefab object from Resources; its component
                // lists the objects that a bare name can match.
                obj = (GameObject)Resources.Load(getLocalAssetsPath(category));
                if (obj != null && obj.GetComponent<AssetBundlePrefab>() != null)
                {
                    AssetBundlePrefab asb = obj.GetComponent<AssetBundlePrefab>();

                    foreach (Object listObj in asb.prefabs)
                    {
                        if (listObj != null)
                        {
                            // The first object whose name equals path is returned, unless a type
                            // is given and differs from the object's exact runtime type; a Sprite
                            // request returns the first name match without that check.
                            if (path.Equals(listObj.name))
                            {
                                if (type == typeof(Sprite))
                                {
                                    return (Sprite)listObj;
                                }
                                else if (type != null && type != listObj.GetType())
                                {
                                    continue;
                                }
                                return listObj;
                            }
                        }
                    }
                }
                return null;
            }
        }
        if (load_bundle_data.ContainsKey(category) && load_bundle_data[category].bundle != null)
        {
            string resourcePath = path;
            // A bare name is mapped through resourcePathList[category], a Dictionary<string,
            // object> from asset name to its path inside the bundle, so resourcePathList needs an
            // entry for the category here; names not in that map are loaded as given.
            if (!resourcePath.Contains("/"))
            {
                Dictionary<string, object> categoryPathList = resourcePathList[category] as Dictionary<string, object>;
                if (categoryPathList.ContainsKey(path))
                {
                    resourcePath = categoryPathList[path] as string;
                }
            }
            return load_bundle_data[category].bundle.LoadAsset(resourcePath);
        }
        // Retrying with localResource true always lands in the local branch above, so the
        // recursion is only one level deep.
        return getResource(category, path, true, type);
    }

    public T getResource<T>(string category, string path, bool localResource = false) where T : UnityEngine.Object
    {
        // Uses as, so an object of another type yields null rather than an exception.
        return getResource(category, path, localResource, typeof(T)) as T;
    }

    /// <summary>
    /// The callback fires when the load finishes, or never if this GameObject is deactivated or
    /// destroyed first, because that stops its coroutines.
    /// </summary>
    public void getResourceAsync<T>(string category, string path, Action<T> callback, bool localResource = false) where T : UnityEngine.Object
    {
        StartCoroutine(getResourceAsyncRoutine<T>(category, path, callback, localResource));
    }

    /// <summary>
    /// Resolves paths the same way as getResource but with Resources.LoadAsync and LoadAssetAsync;
    /// each branch calls callback exactly once, with null when nothing matches.
    /// </summary>
    public IEnumerator getResourceAsyncRoutine<T>(string category, string path, Action<T> callback, bool localResource = false) where T : UnityEngine.Object
    {
        System.Type type = typeof(T);
        if (isLocalResource || localResource)
        {
            // Unlike getResource, the .mat suffix is removed but the requested type stays T.
            if (path.Contains(".mat"))
            {
                path = path.Replace(".mat", string.Empty);
            }
            if (path.Contains("/"))
            {
                ResourceRequest req = Resources.LoadAsync<T>(path);
                yield return req;
                callback(req.asset as T);
            }
            else
            {
                GameObject obj = null;
                ResourceRequest req_bundlePref = Resources.LoadAsync(getLocalAssetsPath(category));
                yield return req_bundlePref;
                obj = req_bundlePref.asset as GameObject;
                if (obj != null && obj.GetComponent<AssetBundlePrefab>() != null)
                {
                    AssetBundlePrefab asb = obj.GetComponent<AssetBundlePrefab>();

                    foreach (Object listObj in asb.prefabs)
                    {
                        if (listObj != null)
                        {
                            if (path.Equals(listObj.name))
                            {
                                if (type == typeof(Sprite))
                                {
                                    callback(listObj as T);
                                    yield break;
                                }
                                else if (type != null && type != listObj.GetType())
                                {
                                    continue;
                                }
                                callback(listObj as T);
                                yield break;
                            }
                        }
                    }
                }
                callback(null);
            }
            yield break;
        }
        if (load_bundle_data.ContainsKey(category) && load_bundle_data[category].bundle != null)
        {
            string resourcePath = path;
            if (!resourcePath.Contains("/"))
            {
                Dictionary<string, object> categoryPathList = resourcePathList[category] as Dictionary<string, object>;
                if (categoryPathList.ContainsKey(path))
                {
                    resourcePath = categoryPathList[path] as string;
                }
                else
                {
                    // An unregistered bare name is logged and then loaded from the bundle as
                    // given.
                    Debug.LogError("path is not registered in resource path list. : path : " + path);
                }
            }
            AssetBundleRequest req = load_bundle_data[category].bundle.LoadAssetAsync(resourcePath, type);
            yield return req;
            callback(req.asset as T);
            yield break;
        }
        // The local fallback runs as a separate coroutine that is not yielded, so this coroutine
        // ends before the callback fires.
        StartCoroutine(getResourceAsyncRoutine<T>(category, path, callback, true));
    }

    /// <summary>
    /// バンドルデータの再ロード
    /// </summary>
    /// <returns>_download_bundle_data</returns>
    /// <param name="categoryName">bundleカテゴリー名</param>
    public void reloadBundle(string categoryName, System.Action<bool> onFinished)
    {
        // An existing entry is refilled in place only when its bundle is null, as after
        // unloadBundle with remove false, and only from the cache file; if its bundle is present
        // or the file is missing, nothing runs and onFinished is never called.
        if (load_bundle_data.ContainsKey(categoryName))
        {
            var data = load_bundle_data[categoryName];
            if (data.bundle == null)
            {
                string localAssetsBundlePath = getLocalAssetsBundlePath(categoryName);

                if (System.IO.File.Exists(localAssetsBundlePath) == true)
                {
                    StartCoroutine(reloadBundleRoutine(localAssetsBundlePath, data, onFinished));
                }
            }
        }
        else
        {
            // A new entry is created at level 0 and added only after a successful load, so a
            // failed reload leaves no entry behind; a missing file again means onFinished is never
            // called.
            string localAssetsBundlePath = getLocalAssetsBundlePath(categoryName);

            if (System.IO.File.Exists(localAssetsBundlePath) == true)
            {
                var bundleData = new BundleData();
                bundleData.level = 0;
                StartCoroutine(
                    reloadBundleRoutine(localAssetsBundlePath, bundleData, (bool ok) =>
                    {
                        if (ok) load_bundle_data.Add(categoryName, bundleData);
                        if (onFinished != null) onFinished(ok);
                    })
               );
            }
        }
    }

    /// <summary>
    /// Exposes progress through bundleData.www during the load. onFinished gets true once the
    /// bundle is stored and marked complete, and false after an error or when the file holds no
    /// bundle; an error also marks the entry failed, so clearFailedBundle drops it.
    /// </summary>
    private IEnumerator reloadBundleRoutine(string localAssetsBundlePath, BundleData bundleData, System.Action<bool> onFinished)
    {
        using (WWW www = new WWW(localAssetsBundlePath))
        {
            bundleData.www = www;

            bundleData.isDownloadComplete = false;
            bundleData.isDownloadFailed = false;

            yield return www;

            if (www.error != null)
            {
                bundleData.isDownloadFailed = true;
                bundleData.www = null;
            }
            else
            {
                AssetBundle bundle = www.assetBundle;
                if (bundle)
                {
                    bundleData.bundle = bundle;
                    bundleData.isDownloadComplete = true;
                    bundleData.www = null;

                    if (onFinished != null) onFinished(true);

                    yield break;
                }
            }
        }
        if (onFinished != null) onFinished(false);
    }

    /// <summary>
    /// バンドルデータのアンロード
    /// </summary>
    /// <param name="categoryName">Category name.</param>
    /// <param name="remove">If set to <c>true</c> remove.</param>
    /// <param name="cleanOnUnload">If set to <c>true</c> clean on unload.</param>
    public void unloadBundle(string categoryName, bool remove = true, bool cleanOnUnload = false)
    {
        // Unload(true) also destroys objects already loaded from the bundle, while false leaves
        // them alive. With remove false the entry stays registered with a null bundle, so
        // HasBundleData stays true, isBundleReady turns false and reloadBundle can refill it; an
        // unknown category does nothing.
        if (load_bundle_data.ContainsKey(categoryName))
        {
            if (load_bundle_data[categoryName].bundle != null)
            {
                load_bundle_data[categoryName].bundle.Unload(cleanOnUnload);
                load_bundle_data[categoryName].bundle = null;
            }

            if (remove) load_bundle_data.Remove(categoryName);
        }
    }

    /// <summary>
    /// すべてのバンドルデータのアンロード. 残すレベル以下を削除.
    /// </summary>
    /// <param name="clearLevel">Clear level.</param>
    public void unloadBundleAll(int clearLevel = int.MaxValue)
    {
        foreach (var pair in load_bundle_data)
        {
            var data = pair.Value;
            // Entries at or below clearLevel are unloaded: clearLevel 1 unloads levels 0 and 1 and
            // keeps 2, and the default int.MaxValue unloads everything. remove is false because
            // removing keys while enumerating the dictionary throws InvalidOperationException.
            if (clearLevel >= data.level)
            {
                this.unloadBundle(pair.Key, false);
            }
        }
    }

    /// <summary>
    /// ロード、ダウンロードに失敗したバンドルデータを削除
    /// </summary>
    public void clearFailedBundle()
    {
        // Keys are collected first and removed after the loop, since removing them during
        // enumeration would throw.
        List<string> removeList = new List<string>();
        foreach (var pair in load_bundle_data)
        {
            var data = pair.Value;
            if (data.isDownloadFailed)
            {
                // Unloads any bundle the failed entry still holds before the entry is dropped.
                unloadBundle(pair.Key, false);
                removeList.Add(pair.Key);
            }
        }
        if (removeList.Count > 0)
        {
            foreach (string key in removeList)
            {
                load_bundle_data.Remove(key);
            }
        }
    }

    /// <summary>
    /// バンドルデータの取得
    /// </summary>
    /// <returns>_download_bundle_data</returns>
    /// <param name="category">Category.</param>
    public BundleData getLoadBundleData(string category)
    {
        // Returns the stored entry itself, since BundleData is a class, so changing its fields
        // changes what this manager sees; an unknown category gives null.
        if (load_bundle_data.ContainsKey(category))
        {
            return load_bundle_data[category];
        }
        return null;
    }

    public static string getStreamingAssetsBundleUrl(string categoryName)
    {
        return "jar:file://" + Application.dataPath + "/assets/" + categoryName + ".unity3d";
    }

    public static string getLocalAssetsBundleUrl(string categoryName)
    {
        return "file://" + getLocalAssetsBundlePath(categoryName);
    }

    /// <summary>
    /// Cache file for a category's bundle, persistentDataPath/assetCache/{category}.unity3d;
    /// DownloadAndCache writes it and reloadBundle reads it.
    /// </summary>
    public static string getLocalAssetsBundlePath(string categoryName)
    {
        return Path.Combine(Application.persistentDataPath, "assetCache/" + categoryName + ".unity3d");
    }

    /// <summary>
    /// Resources path of the category's AssetBundlePrefab used in local mode, e.g.
    /// "AssetBundlePrefab/ui_AssetBundlePrefab" for category "ui".
    /// </summary>
    public static string getLocalAssetsPath(string categoryName)
    {
        return "AssetBundlePrefab" + "/" + categoryName + "_AssetBundlePrefab";
    }

    /// <summary>
    /// Remote bundle URL made of the server base, a fixed platform and version folder, and
    /// {category}.unity3d.
    /// </summary>
    public static string getDownLoadAssetsPath(string categoryName)
    {
        string serverUrl = "http://dev.game.example:10080/asset/download";

        string version = string.Empty;
        version = "/android_v1_0_0";
        return serverUrl + version + "/" + categoryName + ".unity3d";
    }

    //ダウンロードをする際に使用出来る
    private IEnumerator DownloadAndCache(string categoryName, string url, int level = 0, int version = 1)
    {
        //LoadBundle用の受け皿の作製
        var bundleData = new BundleData();
        // The entry is registered before any waiting, so LoadBundleValue and HasBundleData see it
        // at once; a category that is already present makes Add throw ArgumentException.
        load_bundle_data.Add(categoryName, bundleData);

        // Wait for the Caching system to be ready
        while (!Caching.ready)
            yield return null;

        // Once the cache file exists, the url argument is replaced by its file URL, and bytes are
        // written back only after a download over the network.
        bool isChaceMode = true;
        // ローカルキャッシュが無ければ
        if (System.IO.File.Exists(getLocalAssetsBundlePath(categoryName)) == false)
        {
            isChaceMode = false;
        }
        //キャッシュが作られていたら
        else
        {
            url = getLocalAssetsBundleUrl(categoryName);
        }

        var data = new Dictionary<string, object>();
        data.Add("version", "Android_v1_0_0");
        data.Add("file", "Scenario.unity3d");

        using (WWW www = new WWW(url))
        {
            bundleData.www = www;
            bundleData.url = url;
            bundleData.level = level;
            bundleData.isDownloadComplete = false;
            bundleData.isDownloadFailed = false;

            yield return www;

            if (www.error != null)
            {
                bundleData.isDownloadFailed = true;
                bundleData.www = null;
                // On error the entry stays registered and marked failed until clearFailedBundle
                // removes it.
                yield return false;
            }
            else
            {
                AssetBundle bundle = www.assetBundle;
                if (bundle)
                {
                    bundleData.bundle = bundle;
                    bundleData.isDownloadComplete = true;
                    bundleData.www = null;

                    if (isChaceMode == false)
                    {
                        // Creates the assetCache folder if needed and stores the downloaded bytes,
                        // so later calls and reloadBundle load from disk.
                        System.IO.Directory.CreateDirectory(Path.GetDirectoryName(getLocalAssetsBundlePath(categoryName)));
                        System.IO.File.WriteAllBytes(getLocalAssetsBundlePath(categoryName), www.bytes);
                    }
                    yield return true;
                }
                else
                {
                    // A response that holds no bundle removes the entry entirely instead of
                    // marking it failed.
                    load_bundle_data.Remove(categoryName);
                    yield return false;
                }
            }
        }
    }

    /// <summary>
    /// Width and height only size the new texture; LoadImage replaces them with the size of the
    /// decoded image.
    /// </summary>
    private Texture ReadTexture(string path, int width, int height)
    {
        byte[] bytes = this.ReadPngFile(path);
        Texture2D texture = new Texture2D(width, height);
        texture.LoadImage(bytes);
        return texture;
    }

    private byte[] ReadPngFile(string path)
    {
        // Reads the whole file into memory; closing the reader also closes the underlying
        // FileStream.
        FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read);
        BinaryReader bin = new BinaryReader(fileStream);
        byte[] values = bin.ReadBytes((int)bin.BaseStream.Length);
        bin.Close();
        return values;
    }

    /// <summary>
    /// A name already in casheImageDic is loaded locally while nowTime is under bannerCheckTime.
    /// Otherwise the version text is fetched while checkCount is at most casheImageDic.Count * 2,
    /// and the next call resets the counter and the time window and loads locally. For example,
    /// with 3 cached names checkCount runs from 0 to 6, giving 7 checks, and the 8th such call
    /// resets.
    /// </summary>
    public void DownloadImageStart(DownloadImage image, System.Action<Texture> OnLoadFinish = null)
    {
        if (this.casheImageDic.ContainsKey(image.fileName) && this.nowTime < bannerCheckTime)
        {
            StartCoroutine(this.StartDownLoadLocalImage(image, OnLoadFinish));
        }
        else
        {
            Debug.LogError("キャッシュが無いか、もしくは" + bannerCheckTime + "秒以上経ったのでテキストをチェックする");
            if (this.checkCount <= this.casheImageDic.Count * 2)
            {
                StartCoroutine(this.StartDownloadVirsionText(image, OnLoadFinish));
                this.checkCount += 1;
            }
            else
            {
                this.checkCount = 0;
                this.nowTime = 0;
                this.startTime = UnixTime.Now();
                StartCoroutine(StartDownLoadLocalImage(image, OnLoadFinish));
            }
        }
    }

    /// <summary>
    /// テキストの確認を挟まずに画像ダウンロードをする処理
    /// </summary>
    /// <param name="image"></param>
    /// <param name="OnLoadFinish"></param>
    public void DownloadImageStartNoVirsionText(DownloadImage image, System.Action<Texture> OnLoadFinish = null)
    {
        // Checks only whether the saved file exists, not its version or age; a missing file goes
        // through the version text so that casheImageDic records the version.
        string save_dir = Application.temporaryCachePath + "/" + imageCachesPath + "/";
        string save_path = save_dir + image.fileName;
        //ローカルに何も無かったらテキストの確認を挟んで画像をダウンロードする
        if (!System.IO.File.Exists(save_path))
        {
            StartCoroutine(this.StartDownloadVirsionText(image, OnLoadFinish));
        }
        else
        {
            StartCoroutine(this.StartDownLoadLocalImage(image, OnLoadFinish));
        }
    }


    /// <summary>
    /// Drops every callback waiting on this image; the running download then finishes without
    /// saving its file or calling anyone.
    /// </summary>
    public void DownloadImageCancel(DownloadImage image)
    {
        if (nowDownloadStackImages.ContainsKey(image))
        {
            nowDownloadStackImages.Remove(image);
        }
    }

    /// <summary>
    /// Fetches the text file beside the image, e.g. banner.png becomes banner.txt?=&lt;time&gt;,
    /// the time query making every request URL differ. Its text read as a number is the image
    /// version: a new name is recorded and downloaded, a changed version overwrites the record and
    /// downloads again, and an unchanged one loads the local file. An error or an empty body passes
    /// null to OnLoadFinish.
    /// </summary>
    private IEnumerator StartDownloadVirsionText(DownloadImage image, System.Action<Texture> OnLoadFinish)
    {
        string url = HttpClient.imageUrl + image.GetServerDirectory() + image.fileName;
        url = url.Replace(".png", string.Empty);
        string getParameter = "?=" + UnixTime.Now();
        url = url + ".txt" + getParameter;

        using (WWW www = new WWW(url))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                if (BuildEnvironment.buildType != BuildType.release)
                {
                    Debug.LogError(url + "が無い 1");
                }
                if (OnLoadFinish != null) OnLoadFinish(null);
                yield break;
            }
            if (www.bytes.Length > 0)
            {
                if (casheImageDic.ContainsKey(image.fileName))
                {
                    if (casheImageDic[image.fileName] != www.text.ToInt())
                    {
                        //キャッシュと違ったらサーバー側にあるファイルをそのままダウンロードする
                        casheImageDic[image.fileName] = www.text.ToInt();
                        StartCoroutine(this.StartDownloadImage(image, OnLoadFinish));
                    }
                    else
                    {
                        //キャッシュに保存してあったとしても時間が経った時、そのファイルがあるかどうか確認する
                        StartCoroutine(this.StartDownLoadLocalImage(image, OnLoadFinish));
                    }
                }
                else
                {
                    //キャッシュが初めてだったら保存してダウンロードする
                    casheImageDic.Add(image.fileName, www.text.ToInt());
                    StartCoroutine(this.StartDownloadImage(image, OnLoadFinish));
                }
            }
            else
            {
                Debug.LogError(url + "が無い 2");
                if (OnLoadFinish != null) OnLoadFinish(null);
                yield break;
            }
        }
    }


    /// <summary>
    /// Prefers a texture already held by the image's transaction, then the saved file read through
    /// a file URL; OnLoadFinish gets null if reading that file fails.
    /// </summary>
    private IEnumerator StartDownLoadLocalImage(DownloadImage image, System.Action<Texture> OnLoadFinish)
    {
        //保存をしておく場所
        string save_dir = Application.temporaryCachePath + "/" + imageCachesPath + "/";
        string save_path = save_dir + image.fileName;
        //ダウンロード途中だったら保存させる
        if (nowDownloadStackImages.ContainsKey(image) && nowDownloadStackImages[image].texture != null)
        {
            if (OnLoadFinish != null) OnLoadFinish(nowDownloadStackImages[image].texture);
        }
        else if (System.IO.File.Exists(save_path))
        {
            WWW www = new WWW("file://" + save_path);
            using (www)
            {
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    if (BuildEnvironment.buildType != BuildType.release)
                    {
                        Debug.LogError("PlayerDownloadIcon Error:" + www.error + " => " + www.url);
                    }
                    if (OnLoadFinish != null) OnLoadFinish(null);
                    yield break;
                }
                if (OnLoadFinish != null) OnLoadFinish(www.texture);
            }
        }
        else
        {
            // Still downloading, or the cache file is gone: StartDownloadImage joins the running download or fetches it again.
            StartCoroutine(this.StartDownloadImage(image, OnLoadFinish));
        }
    }

    /// <summary>
    /// If a transaction for the same image and base URL is open, this callback joins it and the
    /// coroutine ends; a transaction with a different URL is repointed and its earlier callbacks
    /// are dropped. The response is saved under imageCachesPath and passed to every callback, while
    /// an error or an empty body passes null to each. The transaction is then removed, so the next
    /// request starts a new download.
    /// </summary>
    private IEnumerator StartDownloadImage(DownloadImage image, System.Action<Texture> OnLoadFinish)
    {
        //保存をしておく場所
        string save_dir = Application.temporaryCachePath + "/" + imageCachesPath + "/";
        string save_path = save_dir + image.fileName;
        string url = HttpClient.imageUrl + image.GetServerDirectory() + image.fileName;
        string getParameter = "?=" + UnixTime.Now();
        url = url + getParameter;

        if (nowDownloadStackImages.ContainsKey(image))
        {
            // StartsWith is used because the stored url carries a time query; for example
            // ".../banner.png?=123" starts with ".../banner.png".
            if (nowDownloadStackImages[image].url.StartsWith(HttpClient.imageUrl + image.GetServerDirectory() + image.fileName))
            {
                nowDownloadStackImages[image].actions.Add(OnLoadFinish);
                yield break;
            }
            else
            {
                nowDownloadStackImages[image].url = url;
                nowDownloadStackImages[image].actions.Clear();
                nowDownloadStackImages[image].actions.Add(OnLoadFinish);
            }
        }
        else
        {
            nowDownloadStackImages.Add(image, new DownloadImageTransaction());
            nowDownloadStackImages[image].url = url;
            nowDownloadStackImages[image].actions = new List<System.Action<Texture>>();
            nowDownloadStackImages[image].actions.Add(OnLoadFinish);
        }
        using (WWW www = new WWW(url))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                if (BuildEnvironment.buildType != BuildType.release)
                {
                    Debug.LogError("PlayerDownloadIcon Error:" + www.error + " => " + www.url);
                }
                if (nowDownloadStackImages.ContainsKey(image))
                {
                    foreach (var action in nowDownloadStackImages[image].actions)
                    {
                        if (action != null)
                        {
                            action(null);
                        }
                    }
                    nowDownloadStackImages.Remove(image);
                }
                yield break;
            }
            if (www.bytes.Length > 0)
            {
                // Skipped when DownloadImageCancel removed the transaction meanwhile, so a
                // cancelled image is neither saved nor delivered.
                if (nowDownloadStackImages.ContainsKey(image))
                {
                    // save_path up to its last slash is the cache folder, e.g.
                    // ".../imageCashses/banner.png" gives ".../imageCashses".
                    if (!System.IO.Directory.Exists(save_path.Substring(0, save_path.LastIndexOf("/"))))
                    {
                        //キャッシュ保存用のディレクトリが無かったら作る
                        System.IO.Directory.CreateDirectory(save_path.Substring(0, save_path.LastIndexOf("/")));
                    }
                    System.IO.File.WriteAllBytes(save_path, www.bytes);
                    //同じ画像を所持しているボタンに貼る処理
                    foreach (var action in nowDownloadStackImages[image].actions)
                    {
                        if (action != null)
                        {
                            action(www.texture);
                        }
                    }
                    nowDownloadStackImages.Remove(image);
                }
            }
            else
            {
                Debug.LogError("バナー画像ダウンロード失敗 filename = " + image.fileName);
                if (nowDownloadStackImages.ContainsKey(image))
                {
                    //失敗したので強制取り消し
                    foreach (var action in nowDownloadStackImages[image].actions)
                    {
                        if (action != null)
                        {
                            action(null);
                        }
                    }
                    nowDownloadStackImages.Remove(image);
                }
            }
        }
    }

    /// <summary>
    /// Deletes a folder tree depth first: each file is set to Normal so read-only files can be
    /// deleted, subfolders are emptied recursively, and the folder itself is removed last with
    /// recursive false, which succeeds because it is empty by then. A folder that does not exist is
    /// ignored.
    /// </summary>
    public static void DeleteDirectory(string targetDirectoryPath)
    {
        if (!Directory.Exists(targetDirectoryPath))
        {
            return;
        }

        //ディレクトリ以外の全ファイル、全ディレクトリのパス取得
        string[] charaPathList = Directory.GetFiles(targetDirectoryPath);
        foreach (string filePath in charaPathList)
        {
            File.SetAttributes(filePath, FileAttributes.Normal);
            File.Delete(filePath);
        }
        string[] charaFolderPathList = Directory.GetDirectories(targetDirectoryPath);
        foreach (string directoryPath in charaFolderPathList)
        {
            DeleteDirectory(directoryPath);
        }

        //ディレクトリを削除
        Directory.Delete(targetDirectoryPath, false);
    }
}
