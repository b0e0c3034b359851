// Stand-in for Photon PUN 1 (a game's servers, answered on this machine): its small value types and enums; only the members the project calls.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;

/// <summary>Marks a method that a PhotonView RPC may call.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PunRPC : Attribute
{
}

public enum PhotonTargets
{
    All,
    Others,
    MasterClient,
    AllBuffered,
    OthersBuffered,
    AllViaServer,
    AllBufferedViaServer
}

public enum ConnectionState
{
    Disconnected,
    Connecting,
    Connected,
    Disconnecting
}

/// <summary>The client's detailed state. PeerCreated is the idle state, before a connect and after a disconnect.</summary>
public enum PeerState
{
    PeerCreated,
    ConnectingToMasterserver,
    ConnectedToMaster,
    JoinedLobby,
    Joining,
    Joined,
    Leaving,
    Disconnecting
}

public enum DisconnectCause
{
    ExceptionOnConnect,
    TimeoutDisconnect,
    DisconnectByServer,
    InvalidAuthentication
}

public enum CustomAuthenticationType : byte
{
    Custom = 0,
    None = byte.MaxValue
}

/// <summary>The names of the callbacks that PUN sends to every script.</summary>
public enum PhotonNetworkingMessage
{
    OnConnectedToPhoton,
    OnConnectedToMaster,
    OnJoinedLobby,
    OnReceivedRoomListUpdate,
    OnCreatedRoom,
    OnJoinedRoom,
    OnLeftRoom,
    OnDisconnectedFromPhoton,
    OnPhotonRandomJoinFailed,
    OnPhotonJoinRoomFailed,
    OnPhotonCreateRoomFailed,
    OnPhotonCustomRoomPropertiesChanged,
    OnPhotonPlayerPropertiesChanged,
    OnPhotonInstantiate
}

/// <summary>Keys of the online-status table that the chat exchanges (the room key is the one the game reads).</summary>
public enum ParameterCode : byte
{
    roomname = 253
}

public class AuthenticationValues
{
    public CustomAuthenticationType AuthType = CustomAuthenticationType.None;
    public string UserId;
    private readonly Dictionary<string, string> authParameters = new Dictionary<string, string>();

    public void AddAuthParameter(string key, string value)
    {
        authParameters[key] = value;
    }
}

public class ServerSettings
{
    public enum HostingOption
    {
        NotSet,
        PhotonCloud,
        SelfHosted,
        OfflineMode
    }

    public HostingOption HostType = HostingOption.NotSet;
    public string ServerAddress = string.Empty;
    public int ServerPort = 5055;
}

public class RoomOptions
{
    public bool isVisible = true;
    public bool isOpen = true;
    public byte maxPlayers;
    public Hashtable customRoomProperties;
    public string[] customRoomPropertiesForLobby;
}

public class TypedLobby
{
    public static readonly TypedLobby Default = new TypedLobby();
}

public enum ReceiverGroup : byte
{
    Others = 0,
    All = 1,
    MasterClient = 2
}

public class RaiseEventOptions
{
    public ReceiverGroup Receivers = ReceiverGroup.Others;
}

public class FriendInfo
{
}

/// <summary>The stream of OnPhotonSerializeView: the owner writes values in order, a receiver reads them in the same order.</summary>
public class PhotonStream
{
    private readonly Queue<object> values = new Queue<object>();

    internal PhotonStream(bool write)
    {
        isWriting = write;
    }

    public bool isWriting { get; private set; }

    public void SendNext(object obj)
    {
        if (!isWriting)
        {
            UnityEngine.Debug.LogError("Error: you cannot write/send to a stream that is set to read.");
            return;
        }
        values.Enqueue(obj);
    }

    public object ReceiveNext()
    {
        if (isWriting)
        {
            UnityEngine.Debug.LogError("Error: you cannot read this stream that you are writing!");
            return null;
        }
        return values.Count > 0 ? values.Dequeue() : null;
    }
}

public class PhotonMessageInfo
{
    public readonly PhotonPlayer sender;
    public readonly double timestamp;
    public readonly PhotonView photonView;

    public PhotonMessageInfo(PhotonPlayer sender, double timestamp, PhotonView view)
    {
        this.sender = sender;
        this.timestamp = timestamp;
        photonView = view;
    }
}
