// Stand-in for Photon PUN 1 (a game's servers, answered on this machine): players and rooms with their custom properties; only the members the project calls.
using ExitGames.Client.Photon;

public class PhotonPlayer
{
    private readonly Hashtable custom = new Hashtable();

    internal PhotonPlayer(bool isLocal, int actorID, string name)
    {
        this.isLocal = isLocal;
        ID = actorID;
        this.name = name;
    }

    /// <summary>The actor number in the room (-1 while not in a room).</summary>
    public int ID { get; internal set; }
    public string name { get; set; }
    public readonly bool isLocal;

    public bool isMasterClient
    {
        get { return PhotonNetwork.room != null && PhotonNetwork.room.masterClientId == ID; }
    }

    public Hashtable customProperties
    {
        get { return custom; }
    }

    /// <summary>The custom properties plus the player name under key 255.</summary>
    public Hashtable allProperties
    {
        get
        {
            var all = new Hashtable();
            foreach (var pair in (System.Collections.Generic.Dictionary<object, object>)custom) all[pair.Key] = pair.Value;
            all[(byte)255] = name;
            return all;
        }
    }

    /// <summary>Merges the given properties (a null value removes the key); in a room the change is announced through OnPhotonPlayerPropertiesChanged.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null || !Room.Merge(custom, propertiesToSet, expectedValues)) return;
        if (PhotonNetwork.inRoom)
        {
            var changed = Room.Copy(propertiesToSet);
            PhotonNetwork.Answer(() => NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnPhotonPlayerPropertiesChanged, this, changed));
        }
    }

}

public class Room
{
    private readonly Hashtable custom = new Hashtable();

    internal Room(string roomName, RoomOptions options)
    {
        name = roomName;
        if (options == null) return;
        visible = options.isVisible;
        open = options.isOpen;
        maxPlayers = options.maxPlayers;
        if (options.customRoomProperties != null) Merge(custom, options.customRoomProperties, null);
    }

    public string name { get; internal set; }
    public bool visible { get; set; } = true;
    public bool open { get; set; } = true;
    public byte maxPlayers { get; set; }
    internal int masterClientId;
    internal readonly System.Collections.Generic.List<PhotonPlayer> players = new System.Collections.Generic.List<PhotonPlayer>();

    public int playerCount
    {
        get { return players.Count; }
    }

    public Hashtable customProperties
    {
        get { return custom; }
    }

    /// <summary>Merges the given properties (a null value removes the key) and announces them through OnPhotonCustomRoomPropertiesChanged.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet, Hashtable expectedValues = null, bool webForward = false)
    {
        if (propertiesToSet == null || !Merge(custom, propertiesToSet, expectedValues)) return;
        var changed = Copy(propertiesToSet);
        PhotonNetwork.Answer(() => NetworkingPeer.SendMonoMessage(PhotonNetworkingMessage.OnPhotonCustomRoomPropertiesChanged, changed));
    }

    internal static bool Merge(Hashtable target, Hashtable values, Hashtable expected)
    {
        if (expected != null)
            foreach (var pair in (System.Collections.Generic.Dictionary<object, object>)expected)
                if (!Equals(target[pair.Key], pair.Value)) return false;
        foreach (var pair in (System.Collections.Generic.Dictionary<object, object>)values)
        {
            if (pair.Value == null) target.Remove(pair.Key);
            else target[pair.Key] = pair.Value;
        }
        return true;
    }

    internal static Hashtable Copy(Hashtable values)
    {
        var copy = new Hashtable();
        foreach (var pair in (System.Collections.Generic.Dictionary<object, object>)values) copy[pair.Key] = pair.Value;
        return copy;
    }

}
