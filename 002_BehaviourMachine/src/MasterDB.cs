/*
 * Keeps the local SQLite master database current and reports when it is ready. RefreshDownloadDB
 * reads the local version and takes one of three paths: it downloads at once when there is no
 * usable local copy, it asks the server's asset-version API and downloads only when the server
 * number is higher, or it marks success straight away. Download hands the request to HttpClient,
 * whose Success or Error handler updates the shared _downloadStep, hides the input blocker and
 * invokes the stored OnDownloadFinish. The callback's first bool reports success, and the second
 * is true only when a new file was written. gEncrypted is worked out from the build type.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MasterDB : SingletonExecInEdit<MasterDB>
{
    /// <summary>
    /// Download state. downloadFinished counts both sucess and error as finished, so none and
    /// downloading are the only in-progress values.
    /// </summary>
    public enum Step
    {
        none,
        downloading,
        sucess,
        error,
    }

    /// <summary>
    /// Static flag that AwakeRun resets to false on every run-time Awake. Nothing in this class
    /// sets it to true.
    /// </summary>
    public static bool gUseStreamingAssets = false;

    /// <summary>
    /// True for the release and stage0 to stage3 build types and false for every other BuildType
    /// value. It is worked out again on each read.
    /// </summary>
    public static bool gEncrypted
    {
        get
        {
            switch (BuildEnvironment.buildType)
            {
                case BuildType.release:
                case BuildType.stage0:
                case BuildType.stage1:
                case BuildType.stage2:
                case BuildType.stage3:
                    return true;
                default:
                    return false;
            }
        }
    }

    /// <summary>
    /// Serialized so the Unity inspector shows it. The static accessors read it through the
    /// singleton instance, so that instance must exist.
    /// </summary>
    [SerializeField, ReadOnly]
    Step _downloadStep;
    public static Step downloadStep
    {
        get
        {
            return instance._downloadStep;
        }
    }

    /// <summary>
    /// True once a refresh or download has ended either way. A caller polling this must still check
    /// downloadStep to tell success from error.
    /// </summary>
    public static bool downloadFinished
    {
        get
        {
            return instance._downloadStep == Step.sucess || instance._downloadStep == Step.error;
        }
    }

    /// <summary>
    /// When set, Download skips the network and reports success using the existing local file.
    /// </summary>
    public bool _DontDownload = false;
    public bool _EncryptedDeb = true;
    /// <summary>
    /// Holds the callback only for a real network download. Success and Error invoke it with
    /// (succeeded, newFileWritten).
    /// </summary>
    public Action<bool, bool> OnDownloadFinish;
    public bool _TimeLog = false;

    /// <summary>
    /// Editor-side Awake: names the object, moves it to the origin and logs a debug label.
    /// </summary>
    protected override void AwakeEdit()
    {
        name = "MasterDB";
        transform.position = Vector3.zero;
        DebFuncManager.instance.GUILabelAdd("MasterDB Awake");
    }

    /// <summary>
    /// Closes the database connection when the application quits.
    /// </summary>
    protected override void OnApplicationQuitRun()
    {
        DatabaseManager.CloseDb();
    }

    /// <summary>
    /// Run-time Awake: after the base call it resets gUseStreamingAssets and activates the first
    /// child, so the object needs at least one child.
    /// </summary>
    protected override void AwakeRun()
    {
        base.AwakeRun();
        gUseStreamingAssets = false;
        transform.GetChild(0).gameObject.SetActive(true);
    }

    public void RefreshDownloadDB(Action<bool, bool> OnFinish = null)
    {
        //----------ローカルのデータベース存在チェク
        int local_db_ver = DatabaseHelper.GetDatabaseVersion();
        // Versions below 1, such as 0 or -1, count as no usable local database. The server version
        // check is then skipped and a download starts.
        if (local_db_ver < 1)
        {
            Download(OnFinish);
            return;
        }

        //---------------バージョンをチェク
        GameApiManager.instance.AssetVersionApi((string res) =>
        {
            // Example: with local 5 and server 7 it downloads. With local 7 and server 7 or 6 it
            // keeps the local file and reports (true, false).
            if (GameApiManager.instance.CurrentMasterVersion > local_db_ver)
            {
                Download(OnFinish);
            }
            else
            {
                _downloadStep = Step.sucess;
                if (OnFinish != null)
                {
                    OnFinish(true, false);
                }
            }
        }, (string err) =>
        {
            // A failed version request ends as error without downloading, even though a local
            // database of version 1 or more exists.
            _downloadStep = Step.error;
            if (OnFinish != null)
            {
                OnFinish(false, false);
            }
        });
    }

    //---------------一時的にマスターDBのバージョンを取得する(外部から参照するものではない)
    public static int GetDatabaseVersionInternal()
    {
        // Returns the id of the first m_version row. It returns -1 when the file is missing, when
        // the table is empty, or when any exception is thrown, because the catch swallows it.
        try
        {
            if (System.IO.File.Exists(DatabaseManager.DatabasePath))
            {
                IList<DataRow> ret_table = DatabaseManager.ExecuteQuery("SELECT * FROM m_version");
                if (ret_table.Count > 0)
                {
                    return CollectionUtils.GetInt(ret_table[0], "id");
                }
            }
            else
            {
                return -1;
            }
        }
        catch (Exception)
        {

        }
        return -1;
    }

    //------------マスターデータのダウンロード
    void Download(Action<bool, bool> OnFinish)
    {
        // OnFinish is not stored on this path; it is invoked directly.
        if (_DontDownload)
        {
            _downloadStep = Step.sucess;
            if (OnFinish != null) OnFinish(true, false);
            return;
        }
        // Stored so the asynchronous Success or Error handler can report back to this caller. A
        // later Download call replaces it.
        OnDownloadFinish = OnFinish;

        // Turns the input blocker on. Success and Error both turn it off again.
        DialogManager.instance.SetBlockerActive(true);

        DebFuncManager.instance.GUILabelAdd("MasterDB Download Start");
        _downloadStep = Step.downloading;
        // Progress values are only logged. Completion goes through Success or Error.
        HttpClient.instance.Download("/master/download", Success, Error, (float progress) =>
        {
            DebFunc.Log(progress);
        });
    }

    /// <summary>
    /// Step becomes error when writing the file fails, and the callback then reports false.
    /// </summary>
    void Success(object responce)
    {
        // Set first and changed to error if the write below fails, so the final value decides what
        // the callback receives.
        _downloadStep = Step.sucess;
        DialogManager.instance.SetBlockerActive(false);

        //----------DBが閉じられていない場合、一度閉じます
        DatabaseManager.CloseDb();

        // The response is expected to hold the raw database bytes. The as cast gives null for any
        // other type.
        byte[] result = responce as byte[];
        string ret_str = string.Empty;
        if (HttpClient.ToFile(DatabaseManager.DatabasePath, result))
        {
            ret_str = "Sqlite Master DownLoad OK:"+DatabaseHelper.GetDatabaseVersion()+"";

            // Example: if the local read returns 12, 12 is stored. If the local read returns 0 or
            // less and the server reported 12, 12 is stored. If both are 0 or less, PlayerPrefs is
            // left untouched.
            var master_ver = 0;
            if (DatabaseHelper.GetDatabaseVersion() > 0)
            {
                master_ver = DatabaseHelper.GetDatabaseVersion();
            }
            if(master_ver <=0 && GameApiManager.instance.CurrentMasterVersion > 0)
            {
                master_ver = GameApiManager.instance.CurrentMasterVersion;
            }

            if(master_ver > 0)
            {
                PlayerPrefs.SetInt("master_version", master_ver);
            }
        }
        else
        {
            ret_str = "Sqlite Master DownLoad Error:" + DatabaseHelper.GetDatabaseVersion();
            _downloadStep = Step.error;
        }

        DebFuncManager.instance.GUILabelAdd("MasterDB Download Done");

        // Reactivates the first child on both outcomes, before the callback runs.
        transform.GetChild(0).gameObject.SetActive(true);

        // Called with (false, false) when ToFile failed.
        if(OnDownloadFinish != null) OnDownloadFinish(_downloadStep == Step.sucess, _downloadStep == Step.sucess);
    }

    void Error(object err)
    {
        // Marks error before the dialog opens, so downloadFinished is already true.
        _downloadStep = Step.error;

        DialogManager.instance.SetBlockerActive(false);
        // The dialog's button loads the title scene. The callback below does not wait for it.
        DialogManager.OpenDialogOneButton("通信エラー", "マスターデータのダウンロードに失敗しました。", "OK", () =>
        {
            SceneManager.LoadTitleScene();
        });

        // Reports (false, false) at once, while the dialog is still open.
        if (OnDownloadFinish != null) OnDownloadFinish(false, false);
    }
}
