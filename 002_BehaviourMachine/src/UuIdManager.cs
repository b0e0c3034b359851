/*
 * Runs startup identity handling on enable, keyed by a build-specific PlayerPrefs prefix. If slot
 * 0 holds no uuid it goes through DeviceEntry, which registers the device; otherwise StartGame
 * authenticates with the stored id. Both call GameLibHelper.InitAll with callbacks for success,
 * failure, suspended account and switched account. Each failure path either opens a dialog that
 * quits the app or, when GameApiManager.isClose is set, moves on through GoNext. GoNext shows
 * _GoNext and hides the uuid UI. The manager also keeps _UuidList, saved as baseKey_0, _1, and so
 * on, which UuidUi rows add to and delete from.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
public class UuIdManager : SingletonExecInEditNoLateUpdate<UuIdManager>
{
    /// <summary>
    /// UUidString
    /// </summary>
    [SerializeField] string _uuid;
    public GameObject _GoNext;
    public GameObject _GoUuidUiPrefab;
    public GameObject _GoUuidUiRoot;
    public GameObject _Scroll;
    public GridReposition _GridReposition;
    public GameObject _DeleteContinueButton;
    public bool _TrueDeviceEntry;
    public List<string> _UuidList = new List<string>();
    public List<UuidUi> _UuidUiList = new List<UuidUi>();

    /// <summary>
    /// The getter falls back to PlayerPrefs slot 0 while _uuid is null or empty. Every path of the
    /// setter leaves _uuid equal to value, so assigning string.Empty brings the slot 0 fallback
    /// back.
    /// </summary>
    public string uuid {
        get
        {
            // Reads slot 0 on every access, even when the field value is returned.
            string lPlayerPrefsUuid = PlayerPrefs.GetString(baseKey + "_" + 0, string.Empty);
            if (String.IsNullOrEmpty(_uuid))
            {
                return lPlayerPrefsUuid;
            }
            return _uuid;
        }
        set
        {
            if (_uuid == null || _uuid != value || _uuid.Equals(string.Empty))
            {
                _uuid = value;
            }
        }
    }
    /// <summary>
    /// セーブキー
    /// </summary>
    public static string baseKey
    {
        // Each develop and stage variant shares one prefix. Any other build type gives null, and
        // concatenating null gives keys such as "_0".
        get
        {
            BuildType lBuildType = BuildEnvironment.buildType;
            switch (lBuildType)
            {
                case BuildType.develop0:
                case BuildType.develop1:
                case BuildType.develop2:
                case BuildType.develop3:
                    return "uuid_dev";
                case BuildType.stage0:
                case BuildType.stage1:
                case BuildType.stage2:
                case BuildType.stage3:
                    return "uuid_stg";
                case BuildType.release:
                    return "uuid_rel";
            }
            return null;
        }
    }

    override protected void OnEnableEdit()
    {
        this.name = "UuIdManager";
        this.transform.position = Vector3.zero;
    }
    protected override void OnEnableRun()
    {
        // Only the registered singleton runs startup; duplicate instances return here.
        if (SingletonExecInEditNoLateUpdate<UuIdManager>.instance != this) return;
        InitUUIDStart();
    }
    public void InitUUIDStart()
    {
        string lUuidStr = null;

        // Slot 0 is the primary id, for example "uuid_rel_0" in a release build.
        string lKey = baseKey + "_" + 0;
        if (PlayerPrefs.HasKey(lKey))
        {
            lUuidStr = PlayerPrefs.GetString(lKey);
        }
        // A missing key and a stored empty string both count as unregistered.
        if (String.IsNullOrEmpty(lUuidStr))
        {
            DeviceEntry();
        }
        else
        {
            StartGame();
        }
    }
    /// <summary>
    /// Polls every 0.5 seconds until UnixTime.Now() reaches Bot.startTime, then hides the uuid UI
    /// and starts. A zero startTime skips the wait.
    /// </summary>
    IEnumerator PeriodOfTimeStart()
    {
        if (Bot.startTime == 0L)
        {
            _GoUuidUiRoot.SetActive(false);
            StartGame();
            yield break;
        }

        bool flg = true;
        while (flg)
        {
            if (Bot.startTime <= UnixTime.Now())
            {
                flg = false;
                break;
            }
            yield return new WaitForSeconds(0.5f);
        }

        _GoUuidUiRoot.SetActive(false);
        StartGame();
        yield break;
    }
    protected override void UpdateRun()
    {

    }
    //uuidUiを追加する
    public void OnClickAdd()
    {
        // Adds a new row under the scroll. _Id is computed after reparenting, so with 3 existing
        // children the new row gets 4 - 1 = 3. It is both the row's index in _UuidUiList and its
        // key suffix.
        GameObject lGoNew = Instantiate(_GoUuidUiPrefab) as GameObject;
        lGoNew.transform.parent = _Scroll.transform;
        UuidUi lUuidUi = lGoNew.GetComponent<UuidUi>();
        lUuidUi._Id = _Scroll.transform.childCount - 1;
        lUuidUi._UIInput.enabled = true;
        _GridReposition.repositionNow = true;
        _UuidUiList.Add(lUuidUi);
    }
    /// <summary>
    /// 
    /// </summary>
    /// <param name="aId">A identifier.</param>
    public void OnClickDelete(int aId)
    {
        //配列から削除
        SingletonExecInEditNoLateUpdate<UuIdManager>.instance._UuidList.Remove(SingletonExecInEditNoLateUpdate<UuIdManager>.instance._UuidList[aId]);
        //ゲームオブジェクトの削除
        DestroyImmediate(SingletonExecInEditNoLateUpdate<UuIdManager>.instance._UuidUiList[aId].gameObject);
        //配列から削除
        SingletonExecInEditNoLateUpdate<UuIdManager>.instance._UuidUiList.Remove(SingletonExecInEditNoLateUpdate<UuIdManager>.instance._UuidUiList[aId]);

        //Gridでリポジション
        _GridReposition.repositionNow = true;
        //UUID削除
        int lCount = 0;
        // After the list entry and row are removed, every consecutive key from _0 is deleted until
        // the first gap. SaveUuid then rewrites the slots from index 0. For example, keys _0 to _2
        // with two entries left are all deleted, then _0 and _1 are rewritten.
        while (true)
        {
            string lKey = baseKey + "_" + lCount.ToString();
            if (PlayerPrefs.HasKey(lKey))
            {
                //キーの削除
                PlayerPrefs.DeleteKey(baseKey + "_" + lCount.ToString());
            }
            else { break; }
            lCount++;
        }

        //最新状況に保存
        SaveUuid();

    }
    /// <summary>
    /// Each call appends the current uuid when it is non-empty, even if it is already listed, so
    /// repeated saves grow the list. Slots are then written 0 to Count-1; list ["a"] with uuid "b"
    /// writes _0="a" and _1="b". Higher slots are not touched.
    /// </summary>
    public static void SaveUuid()
    {
        if (!String.IsNullOrEmpty(SingletonExecInEditNoLateUpdate<UuIdManager>.instance.uuid))
        {
            SingletonExecInEditNoLateUpdate<UuIdManager>.instance._UuidList.Add(SingletonExecInEditNoLateUpdate<UuIdManager>.instance.uuid);
        }
        for (int i = 0, j = SingletonExecInEditNoLateUpdate<UuIdManager>.instance._UuidList.Count; i < j; i++)
        {
            PlayerPrefs.SetString(baseKey + "_" + i.ToString(), SingletonExecInEditNoLateUpdate<UuIdManager>.instance._UuidList[i]);
            DebFunc.Log(new object[]{"uuid saved", baseKey + "_" + i.ToString()});
        }
        // PlayerPrefs.Save flushes all the slots written above to storage.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// With a closed API the user data is flagged ready before moving on. Calling this more than
    /// once repeats the same activation.
    /// </summary>
    public static void GoNext()
    {
        if (SingletonMonoBehaviour<GameApiManager>.instance.isClose)
        {
            UserDataManager.gReady = true;
        }

        SingletonExecInEditNoLateUpdate<UuIdManager>.instance._GoNext.SetActive(true);
        SingletonExecInEditNoLateUpdate<UuIdManager>.instance._GoUuidUiRoot.SetActive(false);
    }


    /// <summary>
    /// Authenticates an existing id. Offline it stops at a quit dialog, unless the API is closed.
    /// </summary>
    public static void StartGame()
    {

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            Debug.LogError("Application.internetReachability == NetworkReachability.NotReachable");

            if (!SingletonMonoBehaviour<GameApiManager>.instance.isClose)
            {
                DialogManager.OpenDialogNoButton("認証エラー", "通信に失敗しました。電波状態の良い場所で起動し直してください。改善しない場合はサポートにお問い合わせください。",
                    delegate()
                    {
                        Application.Quit();
                    }
               );
            }
            else
            {
                GoNext();
            }
        }
        else
        {
            // false selects the non-registration mode, unlike DeviceEntry. The four callbacks are
            // success, failure with code, suspended account and switched account.
            GameLibHelper.InitAll(
             false,
                //認証完了
                 delegate()
                 {
                     //uuid保持
                     if (!SingletonExecInEditNoLateUpdate<UuIdManager>.instance.uuid.Equals(GameLibHelper.getUUID()))
                     {
                         // Only an id that differs from GameLibHelper's is replaced and saved, and
                         // SaveUuid appends it after any existing list entries.
                         SingletonExecInEditNoLateUpdate<UuIdManager>.instance.uuid = GameLibHelper.getUUID();
                         SaveUuid();
                     }
                     GoNext();
                 },
                 //失敗
                 delegate(int code, string error)
                 {
                     SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("GameLibHelperInitFail:" + code + "->" + error);
                     Debug.LogError("GameLibHelperInitFail:" + code + "->" + error);

                     if (!SingletonMonoBehaviour<GameApiManager>.instance.isClose)
                     {
                         string lMessage = "IDの取得に失敗しました。\n通信環境等をご確認ください。\n改善しない場合はアカウントが利用停止されている可能性があります。\nサポートにお問い合わせください。";

                         //別端末で認証完了している場合
                         if (code == 20)//SERVER_REJECT
                         {
                         // Code 20 gets its own title and message, and the return keeps the
                         // generic dialog below from opening as well.
                         lMessage = "プレイデータが別の端末に引き継がれています。\n本端末でゲームをプレイしたい場合、\n再インストールした上で最初からスタートして下さい。";
                             DialogManager.OpenDialogNoButton("すでに別の端末に引き継がれています", lMessage,
                                 delegate()
                                 {
                                     Application.Quit();
                                 }
                            );
                             return;
                         }

                         DialogManager.OpenDialogNoButton("認証エラー", lMessage,
                             delegate()
                             {
                                 Application.Quit();
                             }
                        );

                     }
                     else
                     {
                         GoNext();
                     }
                 },
                //アカウント停止されている
                 delegate()
                 {
                     // With a closed API a suspended account still proceeds through GoNext.
                     SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("GameLibHelperInitAccountBang");
                     Debug.LogError("GameLibHelperInitAccountBang");

                     if (!SingletonMonoBehaviour<GameApiManager>.instance.isClose)
                     {
                         DialogManager.OpenDialogNoButton("認証エラー", "このアカウントは停止されています。",
                             delegate()
                             {
                                 Application.Quit();
                             }
                        );
                     }
                     else
                     {
                         GoNext();
                     }

                 },
                //アカウントが切り替えられている
                 delegate()
                 {
                     SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("GameLibHelperInitAccountChange");
                     Debug.LogError("GameLibHelperInitAccountChange");

                     if (!SingletonMonoBehaviour<GameApiManager>.instance.isClose)
                     {
                         DialogManager.OpenDialogNoButton("認証エラー", "プレイデータが別の端末に引き継がれています。\n本端末でゲームをプレイしたい場合、\n再インストールした上で最初からスタートして下さい。",
                             delegate()
                             {
                                 Application.Quit();
                             }
                        );
                     }
                     else
                     {
                         GoNext();
                     }

                 }
             );
        }

        // This runs after either branch, so with isClose GoNext can run here and also from the
        // offline branch or an InitAll callback.
        if (SingletonMonoBehaviour<GameApiManager>.instance.isClose)
        {
            GoNext();
        }


    }
    /// <summary>
    /// Registers a new device. The flags set first make RegisterDevice use the true-entry API and
    /// make the town scene open character creation on load.
    /// </summary>
    public static void DeviceEntry()
    {
        SingletonExecInEditNoLateUpdate<UuIdManager>.instance._TrueDeviceEntry = true;
        UICharacterMake.TOWN_CHARAMAKE_OPEN_FLAG = false;
        SingletonExecInEditNoLateUpdate<UuIdManager>.instance._TrueDeviceEntry = true;
        TownScene.gOpenCharaMakeWhenLoad = true;


        // As in StartGame, a closed API with no network goes straight to GoNext.
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            // Offline handling matches StartGame, but there is no trailing isClose call to GoNext.
            if (!SingletonMonoBehaviour<GameApiManager>.instance.isClose)
            {
                DialogManager.OpenDialogNoButton("認証エラー", "通信に失敗しました。電波状態の良い場所で起動し直してください。改善しない場合はサポートにお問い合わせください。",
                    delegate()
                    {
                        Application.Quit();
                    }
               );
            }
            else
            {
                GoNext();
            }
        }
        else
        {
            // true selects registration mode. On success the id from GameLibHelper replaces any
            // uuid set by a UuidUi row, then RegisterDevice runs.
            GameLibHelper.InitAll
            (
            true,
            delegate()
            {
                SingletonExecInEditNoLateUpdate<UuIdManager>.instance.uuid = GameLibHelper.getUUID();

                RegisterDevice();

            },
            delegate(int code, string error)
            {
                SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("GameLibHelperInitFail:" + code + "->" + error);
                if (!SingletonMonoBehaviour<GameApiManager>.instance.isClose)
                {
                    string lMessage = "IDの取得に失敗しました。\n通信環境等をご確認ください。\n改善しない場合はアカウントが利用停止されている可能性があります。\nサポートにお問い合わせください。";

                    //別端末で認証完了している場合
                    if (code == 20)//SERVER_REJECT
                    {
                        lMessage = "プレイデータが別の端末に引き継がれています。\n本端末でゲームをプレイしたい場合、\n再インストールした上で最初からスタートして下さい。";
                        DialogManager.OpenDialogNoButton("すでに別の端末に引き継がれています", lMessage,
                            delegate()
                            {
                                Application.Quit();
                            }
                       );
                        // Prevents the generic dialog from also opening for code 20.
                        return;
                    }

                    DialogManager.OpenDialogNoButton("認証エラー", lMessage,
                        delegate()
                        {
                            Application.Quit();
                        }
                   );

                }
                else
                {
                    GoNext();
                }
            },
            delegate()
            {
                // Unlike StartGame, the suspended-account and switched-account callbacks do
                // nothing when isClose is set; GoNext is not called.
                if (!SingletonMonoBehaviour<GameApiManager>.instance.isClose)
                {
                    SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("GameLibHelperInitAccountBang");
                    DialogManager.OpenDialogNoButton("認証エラー", "このアカウントは停止されています。",
                        delegate()
                        {
                            Application.Quit();
                        }
                   );
                }

            },
            delegate()
            {
                if (!SingletonMonoBehaviour<GameApiManager>.instance.isClose)
                {
                    SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("GameLibHelperInitAccountChange");
                    DialogManager.OpenDialogNoButton("認証エラー", "プレイデータが別の端末に引き継がれています。\n本端末でゲームをプレイしたい場合、\n再インストールした上で最初からスタートして下さい。",
                        delegate()
                        {
                            Application.Quit();
                        }
                   );
                }

            }
            );

        }
    }
    /// <summary>
    /// When GameLibEnable is set, no server API is called and success runs with a null payload.
    /// Otherwise _TrueDeviceEntry picks TrueDeviceEntryApi or ToppaDeviceEntryApi. The flag is
    /// cleared before the call, so it is used up once.
    /// </summary>
    private static void RegisterDevice()
    {
        if (BuildEnvironment.GameLibEnable)
        {
            UserDataManager.gTrueDeviceEntry = true;
            SingletonExecInEditNoLateUpdate<UuIdManager>.instance._TrueDeviceEntry = false;
            OnDeviceEntrySuccess(null);

            return;
        }

        if (SingletonExecInEditNoLateUpdate<UuIdManager>.instance._TrueDeviceEntry)
        {
            UserDataManager.gTrueDeviceEntry = true;
            SingletonExecInEditNoLateUpdate<UuIdManager>.instance._TrueDeviceEntry = false;
            Action<string> onSuccess = delegate(string aJson)
            {
                OnDeviceEntrySuccess(aJson);
            };
            Action<string> onFail = delegate(string aJson)
            {
                OnDeviceEntryFail(aJson);
            };

            SingletonMonoBehaviour<GameApiManager>.instance.TrueDeviceEntryApi(onSuccess, onFail);
        }
        else
        {
            Action<string> onSuccess = delegate(string aJson)
            {
                OnDeviceEntrySuccess(aJson);
            };
            Action<string> onFail = delegate(string aJson)
            {
                OnDeviceEntryFail(aJson);
            };

            SingletonMonoBehaviour<GameApiManager>.instance.ToppaDeviceEntryApi(onSuccess, onFail);
        }
    }

    /// <summary>
    /// Clearing uuid makes the getter fall back to stored slot 0. With a closed API nothing further
    /// happens here; GoNext is not called.
    /// </summary>
    public static void OnDeviceEntryFail(string aJson)
    {
        DebFunc.Log(new object[]{aJson});
        //取得したUUIDを飛ばす
        SingletonExecInEditNoLateUpdate<UuIdManager>.instance.uuid = string.Empty;
        SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("DeviceEntryFail");
        SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("Wifiが間違っているかもしれません");
        SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUIWindow(aJson);

        if (!SingletonMonoBehaviour<GameApiManager>.instance.isClose)
        {
            DialogManager.OpenDialogNoButton("認証エラー", "プレイデータが別の端末に引き継がれています。\n本端末でゲームをプレイしたい場合、\n再インストールした上で最初からスタートして下さい。",
                delegate()
                {
                    Application.Quit();
                }
           );
        }
    }
    /// <summary>
    /// Saves first, then chains GetUserId, AuthorizeModeration and UpdateKeywordList. Each step
    /// starts only after the previous one succeeds, and GoNext runs only after the last one.
    /// </summary>
    public static void OnDeviceEntrySuccess(string aJson)
    {
        SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("DeviceEntrySuccess");
        SaveUuid();

        GameLibHelper.GetUserId(
        delegate()
        {
            GameLibHelper.AuthorizeModeration(
                delegate()
                {
                    GameLibHelper.UpdateKeywordList
                    (
                        delegate()
                        {
                            GoNext();
                        },
                        delegate(int code, string error)
                        {
                            // All three failure handlers in this chain behave the same: a quit
                            // dialog showing code and error, or GoNext when the API is closed.
                            Debug.LogError("登録失敗");
                            if (!SingletonMonoBehaviour<GameApiManager>.instance.isClose)
                            {
                                SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("登録失敗");
                                DialogManager.OpenDialogNoButton("認証エラー", "code : " + code + "\n" + error,
                                    delegate()
                                    {
                                        Application.Quit();
                                    }
                               );
                            }
                            else
                            {
                                GoNext();
                            }
                        }
                    );
                },
                delegate(int code, string error)
                {
                    Debug.LogError("登録失敗");
                    if (!SingletonMonoBehaviour<GameApiManager>.instance.isClose)
                    {
                        SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("登録失敗");
                        DialogManager.OpenDialogNoButton("認証エラー", "code : " + code + "\n" + error,
                            delegate()
                            {
                                Application.Quit();
                            }
                       );
                    }
                    else
                    {
                        GoNext();
                    }

                }
            );
        },
            delegate(int code, string error)
            {
                Debug.LogError("登録失敗");
                if (!SingletonMonoBehaviour<GameApiManager>.instance.isClose)
                {
                    SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.GUILabelAdd("登録失敗");
                    DialogManager.OpenDialogNoButton("認証エラー", "code : " + code + "\n" + error,
                        delegate()
                        {
                            Application.Quit();
                        }
                   );
                }
                else
                {
                    GoNext();
                }
            }
        );
    }
}
