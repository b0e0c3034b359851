/*
 * Connects the player to Photon, or joins a random offline room when a gating quest condition is
 * not met. Online, it waits for an idle peer, then sets custom authentication (the player id plus
 * a token encrypted with a password-derived AES key) and publishes map and symbol data as player
 * custom properties. Photon then calls the connection, room and failure callbacks by name. The
 * same object also carries master-to-joiner state sync: CallOnMasterStateSyncToSub packs every
 * active enemy's and player's FSM state, bad statuses and weapon slot by PhotonView id into one
 * RPC, and OnMasterStateSyncToSub applies it on the receiving client.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PhotonManager : SingletonPhotonMonoBehaviour<PhotonManager>
{
    public const string DefaultServerAddress = "127.0.0.1";

    private float timer;
    private float ave;

    public static bool _IsSelfDisconnect = false;

    public static int _ConnectCount = 0;

    public bool _IsJoinRoomFirst = false;

    private static bool isCustomTypesRegistered = false;

    /// <summary>
    /// True when the local player holds actor ID 1.
    /// </summary>
    public static bool isFirstClient
    {
        get
        {
            return PhotonNetwork.player.ID == 1;
        }
    }

    /// <summary>
    /// Accepts either a plain resource path or "category:name". For "ui:Button", category is "ui"
    /// and name is "Button", so ResourceManager is tried first and Resources.Load("Button") is the
    /// fallback. Segments after the second are ignored. If either part is empty (for example ":x"),
    /// the whole string is passed to Resources.Load.
    /// </summary>
    public static GameObject LoadPrefab(string prefabId)
    {
        string category = null, name = null;
        var split = prefabId.Split(':');
        if (split.Length >= 2) {
            category = split[0];
            name = split[1];
        }

        if (!string.IsNullOrEmpty(category) && !string.IsNullOrEmpty(name)) {
            GameObject res = SingletonMonoBehaviour<ResourceManager>.instance.getResource<GameObject>(category, name, false);
            if (res) {
                return res;
            } else {
                return Resources.Load(name, typeof(GameObject)) as GameObject;
            }
        } else {
            return Resources.Load(prefabId, typeof(GameObject)) as GameObject;
        }
    }

    protected override void Awake()
    {
        base.Awake();
        transform.position = Vector3.zero;
        // The static flag makes NetworkCharacter type registration happen once per process, even
        // when the singleton is recreated.
        if (!isCustomTypesRegistered)
        {
            NetworkCharacter.RegisterCustomType();
            isCustomTypesRegistered = true;
        }

        ObderelPhotonMonoBehaviour._IsJoinRoom = false;

        // Supplies the PhotonView that CallOnMasterStateSyncToSub sends its RPC through and that
        // OnMasterStateSyncToSub is received on.
        gameObject.AddComponent<PhotonView>();
    }

    public static void Connect()
    {
        // When the quest gate fails, the client stays offline and joins a room named "offline"
        // plus a number from 1 to 9999, since the int overload of Random.Range excludes its upper
        // bound.
        if (!IsTownLockRockClear()) {
            PhotonNetwork.offlineMode = true;
            PhotonNetwork.JoinRoom("offline" + UnityEngine.Random.Range(1, 10000));
            return;
        }

        _IsSelfDisconnect = false;
        PhotonNetwork.offlineMode = false;
        // In battle scenes, a leaving player's network objects are kept rather than removed
        // automatically.
        if(SceneManager._isBattleScene){
            PhotonNetwork.autoCleanUpPlayerObjects = false;
        }else{
            PhotonNetwork.autoCleanUpPlayerObjects = true;
        }
        PhotonNetwork.autoJoinLobby = true;

        // The setup is deferred until the peer is in its freshly created state, so the connection
        // starts from idle. The lambda reads user data at that later moment, not at the time
        // Connect is called.
        CoroutineExtensions.WaitThenCallbackRoutine(instance, () => { return PhotonNetwork.connectionStateDetailed == PeerState.PeerCreated; }, () =>
        {
            PhotonNetwork.sendRate = 30;
            PhotonNetwork.sendRateOnSerialize = 20;

            //プレイヤーIDをそのまま接続名とする。
            PhotonNetwork.playerName = UserDataManagerBase.t_user.id.ToString();

            // The server receives the player id both as username and in encrypted form as token.
            // EncryptString is deterministic, so the same id and password always give the same
            // token.
            string tokenStr = EncryptString(PhotonNetwork.playerName, PhotonIpAddress.AUTH_PASSWORD);

            PhotonNetwork.AuthValues = new AuthenticationValues();
            PhotonNetwork.AuthValues.AuthType = CustomAuthenticationType.Custom;
            PhotonNetwork.AuthValues.UserId = UserDataManagerBase.t_user.id.ToString();

            PhotonNetwork.AuthValues.AddAuthParameter("username", UserDataManagerBase.t_user.id.ToString());
            PhotonNetwork.AuthValues.AddAuthParameter("token", tokenStr);

            // 同じVersionのみルームに入る
            PhotonNetwork.ConnectUsingSettings("1.0");


            // These properties are set on the local player after ConnectUsingSettings is issued,
            // and they travel with the player to whatever room it joins.
            ExitGames.Client.Photon.Hashtable ht = new ExitGames.Client.Photon.Hashtable(6);
            ht.Add("map_address", UserDataManager._MapRoomIpAddress);
            ht.Add("map_room_name", UserDataManager._LastJoinMapName);
            ht.Add("symbol_id", UserDataManager.instance._LastEnteredSymbolId.ToString());
            ht.Add("name", UserDataManager.instance._UserDataCur.t_user.name);
            ht.Add("is_symbol_local", UserDataManager.instance._LastEnteredSymbolLocal);
            ht.Add("room_password", UserDataManager._ExclusivePassword);

            // The symbol's default interval applies unless an override with a nonzero interval
            // exists and its to_at, parsed as "yyyy-MM-dd HH:mm:ss", is still later than the
            // server time.
            int interval = BattleMapModel.GetSymbolInterval(UserDataManager.instance._LastEnteredSymbolId);
            if (UserDataManager.instance._SymbolIntervalOverride.interval != 0) {
                var ovToAt = System.DateTime.ParseExact(UserDataManager.instance._SymbolIntervalOverride.to_at, "yyyy-MM-dd HH:mm:ss", null);
                if (UnixTime.FromDateTime(ovToAt) > ApiServerTime.Time) {
                    interval = (int)UserDataManager.instance._SymbolIntervalOverride.interval;
                }
            }
            ht.Add("repop_time", interval);

            PhotonNetwork.player.SetCustomProperties(ht, null, false);

            if (PhotonNetwork.offlineMode) {
                // オフラインのときだけ、情報を集めるためにイベントを実行する
                NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnReceivedRoomListUpdate);
            }
        });
    }

    /// <summary>
    /// Starts a 15-second timer to OnTimeOut unless this is a reconnection. OnConnectedToPhoton
    /// cancels it by the same method name.
    /// </summary>
    private void SetTimeOut()
    {
        if (!ObderelPhotonMonoBehaviour._IsReConnected){
            Invoke("OnTimeOut", 15f);
        }
    }

    private void OnTimeOut()
    {
        // Both the OK callback and the dialog's other close callback return to the title scene.
        DialogManager.OpenDialog("通信エラー", "通信接続に失敗しました。接続状況を確認してください。", "OK", string.Empty, () => {
                SceneManager.LoadTitleScene();
            }, null, () => {
                SceneManager.LoadTitleScene();
            });
    }

    private void OnConnectedToPhoton()
    {
        CancelInvoke("OnTimeOut");
        // Records the local IP address and clears the reconnect flag once the connection is up.
        ObderelPhotonMonoBehaviour._JoinIpAddress = Network.player.ipAddress;
        ObderelPhotonMonoBehaviour._IsReConnected = false;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // The room is left before disconnecting, and Disconnect is skipped when the connection is
        // already down.
        if (PhotonNetwork.inRoom)
        {
            PhotonNetwork.LeaveRoom();
        }

        if (PhotonNetwork.connectionState != ConnectionState.Disconnected)
        {
            PhotonNetwork.Disconnect();
        }
    }

    private void OnJoinedLobby()
    {
    }

    private void OnFailedToConnectToPhoton(DisconnectCause cause)
    {
        IpCheck();
    }

    private void OnConnectionFail(DisconnectCause cause)
    {
        IpCheck();
    }

    private void OnCreatedRoom()
    {
    }

    private void OnJoinedRoom()
    {
        ObderelPhotonMonoBehaviour._IsJoinRoom = true;
        _IsJoinRoomFirst = true;
    }

    private void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
    }

    private void Ping()
    {
        // Key 0 carries the sender's realtimeSinceStartup and the event is raised with code 20.
        // Pong answers on code 21.
        Dictionary<byte, object> evInfo=new Dictionary<byte,object>();
        evInfo.Add(0, Time.realtimeSinceStartup);
        PhotonNetwork.RaiseEvent(20, evInfo, true, null);
    }

    private void Pong(IDictionary<byte, object> evInfo)
    {
        // Pong adds its own time under key 1 to the dictionary it was given, so that dictionary
        // changes before it is sent back.
        evInfo.Add(1, Time.realtimeSinceStartup);
        PhotonNetwork.RaiseEvent(21, evInfo, true, null);
    }

    public void OnReceivedRoomListUpdate()
    {
    }

    public static void SendCommand(string cmd)
    {
        Dictionary<byte, object> evInfo = new Dictionary<byte, object>();
        // Commands travel as event code 102, with the text under key 1 and prefixed "#cmd:".
        evInfo.Add(1, "#cmd:"+cmd);
        PhotonNetwork.RaiseEvent(102, evInfo, true, null);
    }

    /// <summary>
    /// Encrypts with RijndaelManaged at its default 256-bit key and 128-bit block, so
    /// GenerateKeyFromPassword returns 32 key bytes and 16 IV bytes. The default CBC mode with
    /// PKCS7 padding applies. A 5-byte UTF-8 id pads to 16 bytes, which becomes 24 Base64
    /// characters.
    /// </summary>
    public static string EncryptString(string sourceString, string password)
    {
        // RijndaelManagedオブジェクトを初期化
        var currentCipher = new System.Security.Cryptography.RijndaelManaged();
        byte[] key, iv;
        GenerateKeyFromPassword(password, currentCipher.KeySize, out key, currentCipher.BlockSize, out iv);
        currentCipher.Key = key;
        currentCipher.IV = iv;
        // 文字列をバイト型配列に変換する
        byte[] srcBytes = System.Text.Encoding.UTF8.GetBytes(sourceString);
        // 対称暗号化を行うオブジェクトを作成する
        var encryptor = currentCipher.CreateEncryptor();
        // バイト型配列を暗号化する
        byte[] encBytes = encryptor.TransformFinalBlock(srcBytes, 0, srcBytes.Length);
        // 暗号化をするオブジェクトを解放する
        encryptor.Dispose();
        // バイト型配列を文字列に変換して返す
        return System.Convert.ToBase64String(encBytes);
    }

    /// <summary>
    /// 文字列を復号化する
    /// </summary>
    /// <param name="sourceString">復号化する文字列</param>
    /// <param name="password">復号化に使用するパスワード</param>
    /// <returns>復号化された文字列</returns>
    public static string DecryptString(string sourceString, string password)
    {
        // RijndaelManagedオブジェクトを初期化
        var currentCipher = new System.Security.Cryptography.RijndaelManaged();
        byte[] key, iv;
        // Key and IV are rebuilt from the same password, salt and iteration count as in
        // EncryptString. Only with identical inputs does decryption reproduce the original text.
        GenerateKeyFromPassword(password, currentCipher.KeySize, out key, currentCipher.BlockSize, out iv);
        currentCipher.Key = key;
        currentCipher.IV = iv;
        // 文字列をバイト型配列に戻す
        byte[] srcBytes = System.Convert.FromBase64String(sourceString);
        // 対称暗号化を行うオブジェクトを作成する
        var decryptor = currentCipher.CreateDecryptor();
        // バイト型配列を復号化する
        //復号時に例外が発生する可能性がある
        byte[] decBytes = decryptor.TransformFinalBlock(srcBytes, 0, srcBytes.Length);
        // 対称暗号化を行うオブジェクトを解放する
        decryptor.Dispose();
        // バイト型配列を文字列に戻して返す
        return System.Text.Encoding.UTF8.GetString(decBytes);
    }

    /// <summary>
    /// パスワードから共有鍵と初期化ベクタを生成する
    /// </summary>
    /// <param name="password">基になるパスワード</param>
    /// <param name="keySize">共有鍵のサイズ（ビット）</param>
    /// <param name="key">作成された共有鍵</param>
    /// <param name="blockSize">初期化ベクタのサイズ（ビット）</param>
    /// <param name="iv">作成された初期化ベクタ</param>
    private static void GenerateKeyFromPassword(string password, int keySize, out byte[] key, int blockSize, out byte[] iv)
    {
        // The salt and iteration count are constant, so one password always yields the same bytes.
        // Key and IV are read one after the other from that single derivation stream, so the key
        // comes first and the IV is the next blockSize/8 bytes.
        byte[] saltBytes = System.Text.Encoding.UTF8.GetBytes("SALT_PLACEHOLDER");
        System.Security.Cryptography.Rfc2898DeriveBytes deriveBytes = new System.Security.Cryptography.Rfc2898DeriveBytes(password, saltBytes);
        deriveBytes.IterationCount = 1000;
        key = deriveBytes.GetBytes(keySize / 8);
        iv = deriveBytes.GetBytes(blockSize / 8);
    }

    private void IpCheck()
    {
    }

    /// <summary>
    /// The last two members take implicit values, is_main_equipped = 2 and bad_status_types = 3.
    /// Sender and receiver index the state dictionaries with these bytes.
    /// </summary>
    enum SyncKey : byte
    {
        parent_enabled_state = 0,
        child_fsm_enabled_state = 1,
        is_main_equipped,
        bad_status_types,
    }

    /// <summary>
    /// Enemies are packed before players into one dictionary keyed by PhotonView id. The whole
    /// snapshot goes to targetPlayer alone in a single RPC.
    /// </summary>
    public void CallOnMasterStateSyncToSub(PhotonPlayer targetPlayer)
    {
        var states = new Dictionary<int, object>();
        for (int i = 0; i < BattleCharacterList.activeEnemies.Count; i++)
        {
            EnemyCharacter enemy = BattleCharacterList.activeEnemies[i];
            SetStateValues(states, enemy);
        }

        for (int i = 0; i < BattleCharacterList.players.Count; i++)
        {
            var player = BattleCharacterList.players[i];
            SetStateValues(states, player);
        }

        photonView.RPC("OnMasterStateSyncToSub", targetPlayer, states);
    }

    /// <summary>
    /// Returns false and adds nothing for an inactive object or a view id already in the map, so
    /// the first character with a given id wins.
    /// </summary>
    private bool SetStateValues(Dictionary<int, object> states, BattleCharacter character)
    {
        if (character.gameObject.activeSelf && !states.ContainsKey(character.photonView.viewID))
        {
            string currentStateName = string.Empty;
            // For a remote-tagged player, the lowercased child FSM state name is sent as the
            // parent state. "idle" is sent when there is no enabled state or no child name.
            if (character is PlayerCharacter && character.CompareTag("RemotePlayer"))
            {
                if (character._fsm.enabledState != null && !string.IsNullOrEmpty(character._ChildFsmEnabledStateName))
                {
                    currentStateName = character._ChildFsmEnabledStateName.ToLower();
                }
                else
                {
                    currentStateName = "idle";
                }
            }
            else if (character._fsm.enabledState != null)
            {
                currentStateName = character._fsm.enabledState.stateName;
            }else{
                currentStateName = "idle";
            }

            var value = new Dictionary<byte, object>();
            value.Add((byte)SyncKey.parent_enabled_state, currentStateName);
            value.Add((byte)SyncKey.child_fsm_enabled_state, character._ChildFsmEnabledStateName);

            if (character._BadStatusTypeList.Count > 0)
            {
                // Each applied bad status maps its id to the time already elapsed. For example, an
                // effect_time of 10 with 4 remaining sends 6. Ids must be distinct for
                // ToDictionary.
                var badStatus = character._BadStatusTypeList
                    .Select((type) => { return character.GetAppliedBadStatus(type); })
                    .ToDictionary((bs) => bs.badStatusData.id, (bs) => bs.badStatusData.effect_time - bs.GetRemainingTime());
                value.Add((byte)SyncKey.bad_status_types, badStatus);
            }
            // Only players carry the is_main_equipped entry. The receiver's player branch reads it
            // unconditionally.
            if (character is PlayerCharacter)
            {
                PlayerCharacter player = character as PlayerCharacter;
                value.Add((byte)SyncKey.is_main_equipped, player._PlayerEvents._isMainEquiped);
            }

            states.Add(character.photonView.viewID, value);
            return true;
        }
        return false;
    }

    [PunRPC]
    private void OnMasterStateSyncToSub(Dictionary<int, object> states)
    {
        // Enemies that are inactive, absent from the snapshot, or whose _previousAnimClip already
        // equals the sent parent state name are left untouched.
        for (int i = 0; i < BattleCharacterList.activeEnemies.Count; i++)
        {
            EnemyCharacter enemy = BattleCharacterList.activeEnemies[i];
            if (enemy.gameObject.activeSelf)
            {
                var enemyViewId = enemy.photonView.viewID;
                if (!states.ContainsKey(enemyViewId))
                {
                    continue;
                }

                var data = states[enemyViewId] as Dictionary<byte, object>;
                if (data.Count < (byte)SyncKey.child_fsm_enabled_state || enemy._previousAnimClip.Equals(data[(byte)SyncKey.parent_enabled_state]))
                {
                    continue;
                }

                enemy._fsm.SetEnableState(data[(byte)SyncKey.parent_enabled_state] as string);
                // Bosses additionally have their current child FSM set from the child state entry.
                if (enemy is BossCharacter)
                {
                    enemy.currentChildFsm.SetEnableState(data[(byte)SyncKey.child_fsm_enabled_state] as string);
                }

                if (data.ContainsKey((byte)SyncKey.bad_status_types))
                {
                    var badStatuses = data[(byte)SyncKey.bad_status_types] as Dictionary<int, float>;
                    foreach (var bs in badStatuses)
                    {
                        int badStatusId = bs.Key;
                        // The elapsed time is negated before it reaches the factory. A sent value
                        // of 6 becomes -6.
                        float progressTime = bs.Value * -1;
                        BaseBadStatus.factory(enemy, badStatusId, progressTime);
                    }
                }
            }
        }

        for (int i = 0; i < BattleCharacterList.players.Count; i++)
        {
            PlayerCharacter player = BattleCharacterList.players[i];
            var playerViewId = player.photonView.viewID;
            // The local player and players missing from the snapshot are skipped. Entries with
            // fewer than two keys are skipped next.
            if (player.isMe || !states.ContainsKey(playerViewId))
            {
                continue;
            }

            var data = states[playerViewId] as Dictionary<byte, object>;
            if (data.Count < (byte)SyncKey.child_fsm_enabled_state + 1)
            {
                continue;
            }

            var isMainEquiped = (bool)data[(byte)SyncKey.is_main_equipped];
            if (data.ContainsKey((byte)SyncKey.bad_status_types))
            {
                var badStatuses = data[(byte)SyncKey.bad_status_types] as Dictionary<int, float>;
                foreach (var bs in badStatuses)
                {
                    int badStatusId = bs.Key;
                    float progressTime =  bs.Value * -1;
                    BaseBadStatus.factory(player, badStatusId, progressTime);
                }
            }

            // Applying the state waits until the player reports IsReady. The steps then run in
            // order: switch the weapon silently, set the parent state, send the child state to
            // stay, then set the child machine's state.
            CoroutineExtensions.WaitThenCallbackRoutine(player, () => { return player.IsReady; }, () =>
            {
                player._PlayerEvents.ChangeWeaponSilently(isMainEquiped);
                var pState = data[(byte)SyncKey.parent_enabled_state] as string;
                player._fsm.SetEnableState(pState);
                player._PlayerEvents.SendChildStateToStay();

                var cState = data[(byte)SyncKey.child_fsm_enabled_state] as string;
                player._PlayerEvents.currentChildMachine.SetEnableState(cState);
            });
        }
    }

    /// <summary>
    /// True when an active quest_type 100 counter has quest_id 0. It is also true when the current
    /// server time lies strictly between a counter's from_at and to_at and the user has cleared
    /// that quest at least once. A parse failure or any other exception ends the check and returns
    /// false.
    /// </summary>
    public static bool IsTownLockRockClear()
    {
        IList<MQuestCounter> counters = DatabaseHelper.GetQuestCounterList();
        TUserQuest[] userQuests = UserDataManager.instance._UserDataCur.t_user_quest;
        try
        {
            foreach (MQuestCounter counter in counters)
            {
                if (counter.quest_type != 100)
                {
                    continue;
                }

                if (counter.quest_id == 0)
                {
                    return true;
                }

                var fromAt = System.DateTime.ParseExact(counter.from_at, "yyyy-MM-dd HH:mm:ss", null);
                var toAt = System.DateTime.ParseExact(counter.to_at, "yyyy-MM-dd HH:mm:ss", null);
                var now = UnixTime.FromUnixTime(ApiServerTime.Time);
                if (fromAt < now && toAt > now)
                {
                    for (int i = 0; i < userQuests.Length; i++)
                    {
                        if (counter.quest_id == userQuests[i].quest_id && userQuests[i].clears >= 1)
                        {
                            return true;
                        }
                    }
                }
            }
        }
        catch (System.Exception)
        {
        }
        return false;
    }
}
