// Stand-in for Photon PUN 1 (a game's servers, answered on this machine): connecting, lobby and rooms with the local player alone as master client, callbacks sent to every script as PUN sends them; only the members the project calls.
using System;
using System.Collections.Generic;
using UnityEngine;
using Hashtable = ExitGames.Client.Photon.Hashtable;

public static class PhotonNetwork
{
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    /// <summary>Receives the events raised with RaiseEvent that reach this client.</summary>
    public static EventCallback OnEventCall;

    public static ServerSettings PhotonServerSettings = new ServerSettings();
    public static AuthenticationValues AuthValues;
    public static bool autoJoinLobby = true;
    public static bool autoCleanUpPlayerObjects = true;
    /// <summary>
    /// Plain fields that nothing in this stub reads, so changing them alters no timing; in PUN,
    /// setting them changes how often the client sends messages and serializes views.
    /// </summary>
    public static int sendRate = 20;
    public static int sendRateOnSerialize = 10;
    public static List<FriendInfo> Friends = new List<FriendInfo>();

    private static bool offline;
    private static PeerState state = PeerState.PeerCreated;
    private static int session;
    private static Room currentRoom;
    private static PhotonPlayer localPlayer = new PhotonPlayer(true, -1, string.Empty);
    private static bool queueRunning = true;
    private static bool pumpPosted;
    private static readonly Queue<KeyValuePair<int, Action>> answers = new Queue<KeyValuePair<int, Action>>();
    private static readonly List<PhotonView> instantiated = new List<PhotonView>();
    private static int lastSceneViewId;
    private static int lastOwnViewId;

    static PhotonNetwork()
    {
        PlayerLoop.OnReset += Reset;
    }

    public static Dictionary<string, GameObject> PrefabCache
    {
        get { return NetworkingPeer.PrefabCache; }
    }

    public static PhotonPlayer player
    {
        get { return localPlayer; }
    }

    public static string playerName
    {
        get { return localPlayer.name; }
        set { localPlayer.name = value; }
    }

    public static Room room
    {
        get { return currentRoom; }
    }

    public static bool inRoom
    {
        get { return currentRoom != null; }
    }

    public static PhotonPlayer[] playerList
    {
        get { return currentRoom != null ? currentRoom.players.ToArray() : new PhotonPlayer[0]; }
    }

    public static bool isMasterClient
    {
        get { return offline || (currentRoom != null && currentRoom.masterClientId == localPlayer.ID); }
    }

    /// <summary>While false, answers from the server wait (as PUN holds incoming messages).</summary>
    public static bool isMessageQueueRunning
    {
        get { return queueRunning; }
        set
        {
            queueRunning = value;
            if (value && answers.Count > 0) PostPump();
        }
    }

    /// <summary>Offline mode: rooms are made on the spot. It can't be switched on while connected to the server.</summary>
    public static bool offlineMode
    {
        get { return offline; }
        set
        {
            if (value == offline) return;
            if (value && state != PeerState.PeerCreated)
            {
                Debug.LogError("Can't start OFFLINE mode while connected!");
                return;
            }
            LeaveRoomLocally();
            offline = value;
            session++;
            state = value ? PeerState.ConnectedToMaster : PeerState.PeerCreated;
            if (value) Answer(() => NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnConnectedToMaster));
        }
    }

    public static PeerState connectionStateDetailed
    {
        get { return state; }
    }

    public static ConnectionState connectionState
    {
        get
        {
            switch (state)
            {
                case PeerState.PeerCreated: return ConnectionState.Disconnected;
                case PeerState.ConnectingToMasterserver: return ConnectionState.Connecting;
                case PeerState.Disconnecting: return ConnectionState.Disconnecting;
                default: return ConnectionState.Connected;
            }
        }
    }

    public static bool connected
    {
        get { return connectionState == ConnectionState.Connected; }
    }

    /// <summary>The address of the server connected to (empty offline or when not connected).</summary>
    public static string ServerAddress
    {
        get { return connected && !offline ? PhotonServerSettings.ServerAddress + ":" + PhotonServerSettings.ServerPort : string.Empty; }
    }

    /// <summary>The round trip in milliseconds: the local server answers on the next frame.</summary>
    public static int GetPing()
    {
        return connected && !offline ? (int)(PlayerLoop.FrameTime * 1000f) : 0;
    }

    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (offline || state != PeerState.PeerCreated)
        {
            Debug.LogWarning("ConnectUsingSettings() failed. Can only connect while disconnected. Current state: " + state);
            return false;
        }
        if (PhotonServerSettings.HostType == ServerSettings.HostingOption.OfflineMode)
        {
            offlineMode = true;
            return true;
        }
        state = PeerState.ConnectingToMasterserver;
        Answer(() =>
        {
            state = PeerState.ConnectedToMaster;
            NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnConnectedToPhoton);
            ReachMaster();
        });
        return true;
    }

    public static void Disconnect()
    {
        if (offline)
        {
            if (state == PeerState.PeerCreated) return;
            bool left = LeaveRoomLocally();
            session++;
            state = PeerState.PeerCreated;
            Answer(() => SendDisconnected(left));
            return;
        }
        if (state == PeerState.PeerCreated || state == PeerState.Disconnecting) return;
        session++;
        state = PeerState.Disconnecting;
        Answer(() =>
        {
            bool left = LeaveRoomLocally();
            state = PeerState.PeerCreated;
            SendDisconnected(left);
        });
    }

    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers)
    {
        if (offline) return EnterOfflineRoom("offline room", null);
        if (!CanJoin("JoinRandomRoom")) return false;
        PeerState back = state;
        state = PeerState.Joining;
        // The expected properties and player limit are never checked, because the local server
        // holds no open room; every random join online ends in OnPhotonRandomJoinFailed, and the
        // state returns to what it was before the call.
        Answer(() =>
        {
            state = back;
            NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnPhotonRandomJoinFailed, (short)32760, "No match found");
        });
        return true;
    }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        if (offline) return EnterOfflineRoom(roomName, roomOptions);
        if (!CanJoin("CreateRoom")) return false;
        string name = string.IsNullOrEmpty(roomName) ? Guid.NewGuid().ToString() : roomName;
        state = PeerState.Joining;
        Answer(() => { var made = new Room(name, roomOptions); PhotonRoomServer.Created(made, localPlayer); EnterRoom(made); });
        return true;
    }

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        // Always creates a room under this name; PUN would join an existing room of that name
        // first, but the local server never holds one to join.
        return CreateRoom(roomName, roomOptions, typedLobby);
    }

    /// <summary>Online the local server holds no room but the one this client is in, so the join fails as for a room that does not exist.</summary>
    public static bool JoinRoom(string roomName)
    {
        if (offline) return EnterOfflineRoom(roomName, null);
        if (!CanJoin("JoinRoom")) return false;
        PeerState back = state;
        state = PeerState.Joining;
        Answer(() =>
        {
            state = back;
            NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnPhotonJoinRoomFailed, (short)32758, "Game does not exist");
        });
        return true;
    }

    public static bool LeaveRoom()
    {
        if (currentRoom == null)
        {
            Debug.LogWarning("PhotonNetwork.LeaveRoom() failed: not in a room.");
            return false;
        }
        if (offline)
        {
            LeaveRoomLocally();
            state = PeerState.ConnectedToMaster;
            Answer(() => NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnLeftRoom));
            return true;
        }
        state = PeerState.Leaving;
        Answer(() =>
        {
            LeaveRoomLocally();
            state = PeerState.ConnectingToMasterserver;
            NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnLeftRoom);
            Answer(() =>
            {
                state = PeerState.ConnectedToMaster;
                ReachMaster();
            });
        });
        return true;
    }

    /// <summary>Only the master may hand the role on, and only to a player in the room.</summary>
    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        // Only answers whether the hand-over would be allowed: masterClientId and the room are
        // left unchanged and no callback is sent, whereas PUN asks the server to make that player
        // master client.
        return currentRoom != null && isMasterClient && currentRoom.players.Contains(masterClientPlayer);
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
    {
        return Instantiate(prefabName, position, rotation, group, null);
    }

    public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        // The group argument is dropped; PUN tags the instantiation with that interest group,
        // while here every object is created locally whatever group is given.
        return InstantiateOwned(prefabName, position, rotation, data, localPlayer.ID);
    }

    public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
    {
        if (!isMasterClient)
        {
            Debug.LogError("Failed to InstantiateSceneObject prefab: " + prefabName + ". Client is not the MasterClient in this room.");
            return null;
        }
        return InstantiateOwned(prefabName, position, rotation, data, 0);
    }

    public static void Destroy(PhotonView targetView)
    {
        if (targetView == null)
        {
            Debug.LogError("Destroy(targetPhotonView) failed, because the PhotonView is null.");
            return;
        }
        if (!targetView.isMine && !isMasterClient)
        {
            Debug.LogError("Failed to 'network-remove' GameObject. Client is neither owner nor masterClient taking over for owner who left: " + targetView);
            return;
        }
        instantiated.Remove(targetView);
        UnityEngine.Object.Destroy(targetView.gameObject);
    }

    public static void DestroyPlayerObjects(PhotonPlayer targetPlayer)
    {
        if (targetPlayer == null)
        {
            Debug.LogError("DestroyPlayerObjects() failed, because the player is null.");
            return;
        }
        DestroyPlayerObjects(targetPlayer.ID);
    }

    public static void DestroyPlayerObjects(int targetPlayerId)
    {
        if (!isMasterClient && targetPlayerId != localPlayer.ID)
        {
            Debug.LogError("DestroyPlayerObjects() failed, because this client is not the MasterClient.");
            return;
        }
        foreach (var view in instantiated.ToArray())
            if (view == null) instantiated.Remove(view);
            else if (view.ownerId == targetPlayerId)
            {
                instantiated.Remove(view);
                UnityEngine.Object.Destroy(view.gameObject);
            }
    }

    /// <summary>Buffered RPCs are only kept for clients that join later; no other client joins this local room, so there is none to remove.</summary>
    public static void RemoveRPCs(PhotonPlayer targetPlayer)
    {
    }

    public static void RemoveRPCs(PhotonView targetPhotonView)
    {
    }

    /// <summary>Sends an event to the room; it comes back to this client's OnEventCall when the receivers include it (by default they are the others).</summary>
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        if (currentRoom == null)
        {
            Debug.LogWarning("RaiseEvent(" + eventCode + ") failed. Your event is not being sent! Check if your are in a Room.");
            return false;
        }
        ReceiverGroup receivers = options != null ? options.Receivers : ReceiverGroup.Others;
        if (receivers == ReceiverGroup.All || (receivers == ReceiverGroup.MasterClient && isMasterClient))
        {
            int sender = localPlayer.ID;
            // sendReliable is ignored, and nothing leaves this machine: the only receiver there
            // can be is this client, through OnEventCall on a later frame.
            Answer(() => { if (OnEventCall != null) OnEventCall(eventCode, eventContent, sender); });
        }
        // The room server answers a map's battle join order (111, the symbol "si") with the tries to join its battle room ("rid"; none while the player is alone).
        if (eventCode == 111 && eventContent is ExitGames.Client.Photon.Hashtable order && !order.ContainsKey("rid"))
            Answer(() => { if (OnEventCall != null) OnEventCall(111, new ExitGames.Client.Photon.Hashtable { { "rid", 0 } }, 0); });
        if (!offline) PhotonRoomServer.Raised(currentRoom, eventCode, eventContent);
        return true;
    }

    internal static PhotonPlayer FindPlayer(int actorId)
    {
        if (currentRoom == null || actorId == 0) return null;
        return currentRoom.players.Find(p => p.ID == actorId);
    }

    internal static int AllocateSceneViewID()
    {
        lastSceneViewId = lastSceneViewId % 999 + 1;
        return lastSceneViewId;
    }

    /// <summary>Queues a server answer; answers are handed out from the next frame on, in order, while the message queue runs. An answer of an earlier connection is dropped.</summary>
    internal static void Answer(Action answer)
    {
        answers.Enqueue(new KeyValuePair<int, Action>(session, answer));
        PostPump();
    }

    private static void PostPump()
    {
        if (pumpPosted) return;
        pumpPosted = true;
        PlayerLoop.Post(Pump);
    }

    private static void Pump()
    {
        pumpPosted = false;
        for (int n = answers.Count; n > 0 && queueRunning && answers.Count > 0; n--)
        {
            var answer = answers.Dequeue();
            if (answer.Key != session) continue;
            try { answer.Value(); }
            catch (Exception e) { Debug.LogException(e); }
        }
        if (answers.Count > 0 && queueRunning) PostPump();
    }

    private static bool CanJoin(string operation)
    {
        if (state == PeerState.ConnectedToMaster || state == PeerState.JoinedLobby) return true;
        Debug.LogError(operation + " failed. Client is not on Master Server or not yet ready to call operations. Current state: " + state);
        return false;
    }

    /// <summary>On the master server: joins the lobby when autoJoinLobby is set (its room list is empty), else reports OnConnectedToMaster.</summary>
    private static void ReachMaster()
    {
        if (!autoJoinLobby)
        {
            NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnConnectedToMaster);
            return;
        }
        Answer(() =>
        {
            state = PeerState.JoinedLobby;
            NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnJoinedLobby);
            NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnReceivedRoomListUpdate);
        });
    }

    private static bool EnterOfflineRoom(string roomName, RoomOptions options)
    {
        if (currentRoom != null)
        {
            Debug.LogError("JoinRoom failed. In offline mode you still have to leave a room to enter another: " + currentRoom.name);
            return false;
        }
        EnterRoom(new Room(roomName, options));
        return true;
    }

    /// <summary>The local player enters the new room alone, as actor 1 and master client; PUN then reports OnCreatedRoom and OnJoinedRoom.</summary>
    private static void EnterRoom(Room newRoom)
    {
        localPlayer.ID = 1;
        newRoom.masterClientId = 1;
        newRoom.players.Add(localPlayer);
        currentRoom = newRoom;
        state = PeerState.Joined;
        Answer(() =>
        {
            NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnCreatedRoom);
            NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnJoinedRoom);
        });
    }

    /// <summary>Leaves the room on this side; the objects it instantiated are destroyed when autoCleanUpPlayerObjects is set. True when it was in a room.</summary>
    private static bool LeaveRoomLocally()
    {
        if (currentRoom == null) return false;
        currentRoom = null;
        localPlayer.ID = -1;
        if (autoCleanUpPlayerObjects)
            foreach (var view in instantiated)
                if (view != null) UnityEngine.Object.Destroy(view.gameObject);
        instantiated.Clear();
        return true;
    }

    private static void SendDisconnected(bool leftRoom)
    {
        if (leftRoom) NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnLeftRoom);
        NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnDisconnectedFromPhoton);
    }

    private static GameObject InstantiateOwned(string prefabName, Vector3 position, Quaternion rotation, object[] data, int owner)
    {
        if (currentRoom == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Client should be in a room. Current connectionStateDetailed: " + state);
            return null;
        }
        GameObject prefab = LoadPrefab(prefabName);
        if (prefab == null)
        {
            Debug.LogError("Failed to Instantiate prefab: " + prefabName + ". Verify the Prefab is in a Resources folder (and not in a subfolder)");
            return null;
        }
        var go = (GameObject)UnityEngine.Object.Instantiate(prefab, position, rotation);
        PhotonView view = go.GetComponent<PhotonView>() ?? go.AddComponent<PhotonView>();
        view.ownerId = owner;
        // Scene objects (owner 0) draw IDs 1 to 999; player objects get owner times 1000 plus a
        // counter that wraps after 999, so actor 1's first view is 1001. Neither counter checks
        // for an ID that is still in use.
        view.viewID = owner == 0 ? AllocateSceneViewID() : owner * 1000 + (lastOwnViewId = lastOwnViewId % 999 + 1);
        view.instantiationData = data;
        instantiated.Add(view);
        go.SendMessage(PhotonNetworkingMessage.OnPhotonInstantiate.ToString(), new PhotonMessageInfo(localPlayer, Time.realtimeSinceStartup, view), SendMessageOptions.DontRequireReceiver);
        return go;
    }

    /// <summary>From PrefabCache, else Resources; a "category:name" id falls back to the name, as the game's own prefab loader does.</summary>
    private static GameObject LoadPrefab(string prefabName)
    {
        GameObject prefab;
        if (NetworkingPeer.PrefabCache.TryGetValue(prefabName, out prefab) && prefab != null) return prefab;
        prefab = Resources.Load(prefabName, typeof(GameObject)) as GameObject;
        int colon = prefabName.IndexOf(':');
        if (prefab == null && colon >= 0) prefab = Resources.Load(prefabName.Substring(colon + 1), typeof(GameObject)) as GameObject;
        if (prefab != null) NetworkingPeer.PrefabCache[prefabName] = prefab;
        return prefab;
    }

    private static void Reset()
    {
        offline = false;
        state = PeerState.PeerCreated;
        session++;
        currentRoom = null;
        localPlayer = new PhotonPlayer(true, -1, string.Empty);
        queueRunning = true;
        answers.Clear();
        instantiated.Clear();
        NetworkingPeer.PrefabCache.Clear();
        OnEventCall = null;
        AuthValues = null;
        pumpPosted = false;
        lastSceneViewId = 0;
        lastOwnViewId = 0;
    }
}

public class NetworkingPeer
{
    public static readonly Dictionary<string, GameObject> PrefabCache = new Dictionary<string, GameObject>();

    /// <summary>Sends a PUN callback by name to every live script: no argument, the one argument, or the arguments as one object[].</summary>
    public static void SendMonoMessage(PhotonNetworkingMessage methodString, params object[] parameters)
    {
        // Zero arguments give null, one is passed as it is, and two or more go as a single
        // object[]; callbacks with several parameters must therefore take one object[].
        object arg = parameters == null || parameters.Length == 0 ? null : parameters.Length == 1 ? parameters[0] : parameters;
        var sent = new HashSet<GameObject>();
        foreach (var script in UnityEngine.Object.FindObjectsOfType<MonoBehaviour>())
        {
            GameObject go = script.gameObject;
            if (go != null && sent.Add(go)) go.SendMessage(methodString.ToString(), arg, SendMessageOptions.DontRequireReceiver);
        }
    }
}
