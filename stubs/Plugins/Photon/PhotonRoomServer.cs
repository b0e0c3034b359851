// Stand-in for the Photon room server's own logic (the game's plug-in on its Photon servers): a map room's "mapinfo" command
// (event 102) answered with the symbols' battle rooms on that map (event 101), from the battle rooms made while on it, who is in
// them, their clear (battle status 2, event 110), the repop time the entering player put in his properties and the "rare" and
// "help" commands sent in them; only what the project's map and battle scenes send and read.
using System;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using UnityEngine;

internal static class PhotonRoomServer
{
    private class BattleRoom
    {
        public Room Room;
        public string Map, Symbol;
        public long Created, Cleared;
        public int Repop, Rare, Help;
    }

    /// <summary>Map room name → its map code (the "map" property).</summary>
    private static readonly Dictionary<string, string> mapCodes = new Dictionary<string, string>();
    private static readonly List<BattleRoom> battles = new List<BattleRoom>();

    static PhotonRoomServer()
    {
        PlayerLoop.OnReset += () => { mapCodes.Clear(); battles.Clear(); };
    }

    private static long Now
    {
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    /// <summary>A room made online: a map room is known by its code; a battle room ("battle" = "symbol_maproom") joins its map.</summary>
    internal static void Created(Room room, PhotonPlayer creator)
    {
        if (room.customProperties["map"] is string map) mapCodes[room.name] = map;
        if (!(room.customProperties["battle"] is string battle) || battle.IndexOf('_') < 0) return;
        string mapRoom = battle.Substring(battle.IndexOf('_') + 1);
        string code;
        battles.Add(new BattleRoom
        {
            Room = room,
            Symbol = battle.Substring(0, battle.IndexOf('_')),
            Map = mapCodes.TryGetValue(mapRoom, out code) ? code : mapRoom,
            Created = Now,
            Repop = creator.customProperties["repop_time"] is int repop ? repop : 0,
        });
    }

    /// <summary>An event raised in a room that the room server itself reads.</summary>
    internal static void Raised(Room room, byte eventCode, object content)
    {
        BattleRoom battle = battles.Find(b => b.Room == room);
        if (eventCode == 110 && battle != null && battle.Cleared == 0 && content is Hashtable status && status["status"] is byte s && s == 2)
            battle.Cleared = Now;
        object command;
        if (eventCode != 102 || !(content is Dictionary<byte, object> ev) || !ev.TryGetValue(1, out command)) return;
        if (battle != null && "#cmd:rare".Equals(command)) battle.Rare = 1;
        if (battle != null && "#cmd:help".Equals(command)) battle.Help = 1;
        if (!"#cmd:mapinfo".Equals(command) || !(room.customProperties["map"] is string map)) return;
        // The battle rooms of this map someone is in, and the cleared ones until their symbol repops.
        var info = new Dictionary<int, object>();
        foreach (BattleRoom b in battles)
        {
            int players = b.Room == PhotonNetwork.room ? b.Room.playerCount : 0;
            if (b.Map != map || (players == 0 && (b.Cleared == 0 || b.Cleared + b.Repop <= Now))) continue;
            info[info.Count] = new Dictionary<string, object>
            {
                { "rct", b.Created }, { "brn", b.Room.name }, { "pc", players }, { "re", b.Rare }, { "hr", b.Help },
                { "bet", b.Cleared }, { "rt", b.Repop }, { "si", b.Symbol },
            };
        }
        PhotonNetwork.Answer(() => { if (PhotonNetwork.OnEventCall != null && PhotonNetwork.room == room) PhotonNetwork.OnEventCall(101, info, 0); });
    }
}
