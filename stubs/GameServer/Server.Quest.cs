// Stand-in for the game server: quests, maps and battles. Each reply is computed from the request, the user's
// quest in progress and the master rows of master.quest.sql (quests, map order, symbols, battles, rewards).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>A request that does not fit the quest in progress (no such quest, map or battle).</summary>
        public const int ErrorQuestFailed = 4190200;
        /// <summary>/quest/start of a quest whose open condition (the previous quest cleared) is not met.</summary>
        public const int ErrorQuestLocked = 4190202;
        /// <summary>/eventquest/start of a quest costing more stamina than the user has; /eventquest/recover without what it spends.</summary>
        public const int ErrorNoStamina = 4190901, ErrorRecoverFailed = 4190900;
        /// <summary>/arenaquest/start without the arena tickets the quest takes ("item not held").</summary>
        public const int ErrorNoTicket = 4190204;
        /// <summary>What a stamina recovery spends: core stones (use_item 0) or one decontaminant (use_item 1).</summary>
        public const int RecoverDia = 5, RecoverItemId = 700016;

        public partial class User
        {
            /// <summary>The quest in progress (QuestArea 0: none); its maps visited and the symbols beaten there ("map:symbol" → clears).</summary>
            public int QuestArea, QuestId, QuestMap, QuestStartAt, QuestContinues;
            public bool QuestCleared;
            public List<int> QuestMaps = new List<int>();
            public Dictionary<string, int> SymbolClears = new Dictionary<string, int>();
            /// <summary>The battle in progress (t_user_quest_battle_history_id 0: none).</summary>
            public int BattleHistoryId, BattleSymbol, BattleMap, BattleStartAt, NextHistoryId = 1;
        }

        partial void AddQuestRoutes()
        {
            // The bundles of m_asset_bundle in master.quest.sql (the map backgrounds, the symbols and enemies).
            foreach (string bundle in new[] { "prefab_bg_forest", "prefab_enemy_jellyfish", "prefab_enemy_jellyking" })
                if (!Bundles.Contains(bundle)) Bundles.Add(bundle);
            _routes["/quest/info"] = (user, req) => QuestInfo(user, Int(req, "type"), Int(req, "event_id"));
            _routes["/quest/active"] = (user, req) => new Dictionary<string, object> { ["active"] = Active(user), ["t_user_equip_record"] = EquipRecord(user), ["symbol_interval_over_ride"] = NoIntervalOverride() };
            _routes["/quest/start"] = QuestStart;
            _routes["/eventquest/start"] = EventQuestStart;
            _routes["/eventquest/recover"] = EventQuestRecover;
            // An event quest ends as a quest does, the reply with the user's points of the event.
            _routes["/eventquest/end"] = (user, req) =>
            {
                var area = Master("SELECT * FROM m_quest_area WHERE id = $1 AND type = 4", Int(req, "area_id")).FirstOrDefault();
                if (area == null) return Fail(ErrorQuestFailed, "no such event quest");
                object ended = QuestEnd(user, req);
                if (ended is Dictionary<string, object> reply)
                    reply["t_user_event_points"] = user.Table("t_user_event_points").FirstOrDefault(r => I(r, "event_id") == I(area, "type_param"))
                        ?? new Dictionary<string, object> { ["user_id"] = user.Id, ["event_id"] = I(area, "type_param"), ["points"] = 0 };
                return ended;
            };
            _routes["/map/start"] = MapStart;
            _routes["/quest/retire"] = (user, req) =>
            {
                user.QuestArea = user.QuestId = user.QuestMap = user.BattleHistoryId = 0;
                return new Dictionary<string, object> { ["t_user_quest"] = user.Table("t_user_quest"), ["popup"] = 0 };
            };
            _routes["/quest/end"] = QuestEnd;
            _routes["/arenaquest/start"] = ArenaQuestStart;
            _routes["/arenaquest/end"] = (user, req) =>
            {
                object ended = QuestEnd(user, req);
                if (ended is Dictionary<string, object> reply) reply["t_user_item"] = user.Table("t_user_item");
                return ended;
            };
        }

        // ---- master rows ----

        /// <summary>The rows a query of the master database gives (values as long, double or string), its values as parameters.</summary>
        List<Dictionary<string, object>> Master(string sql, params object[] args)
        {
            var rows = new List<Dictionary<string, object>>();
            using var db = Open(Path.Combine(_dataDir, "master.sqlite3"));
            using var cmd = db.CreateCommand();
            cmd.CommandText = sql;
            for (int i = 0; i < args.Length; i++) cmd.Parameters.AddWithValue("$" + (i + 1), args[i]);
            using var reader = cmd.ExecuteReader();
            while (reader.Read())
            {
                var row = new Dictionary<string, object>();
                for (int i = 0; i < reader.FieldCount; i++) row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                rows.Add(row);
            }
            return rows;
        }

        Dictionary<string, object> MQuest(int area, int quest) => Master("SELECT * FROM m_quest WHERE area_id = $1 AND quest_id = $2", area, quest).FirstOrDefault();

        static Dictionary<string, object> QuestRow(User user, int area, int quest) =>
            user.Table("t_user_quest").FirstOrDefault(r => I(r, "area_id") == area && I(r, "quest_id") == quest);

        /// <summary>A quest is open when it has no previous quest or the user has cleared that one.</summary>
        static bool IsOpen(User user, Dictionary<string, object> quest)
        {
            if (I(quest, "prev_quest_id") == 0) return true;
            var prev = QuestRow(user, I(quest, "prev_area_id"), I(quest, "prev_quest_id"));
            return prev != null && I(prev, "clears") >= 1;
        }

        static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        // ---- quest select ----

        /// <summary>The areas of a quest type with the quests the user has opened there (ApiQuestInfo's area_list); type 0
        /// (ApiQuestAllOpened, the town's counters) gives every type's list that has an open quest, as an array.</summary>
        object QuestInfo(User user, int type, int eventId = 0)
        {
            if (type == 0)
                return new Dictionary<string, object>
                {
                    ["area_list"] = Master("SELECT DISTINCT type FROM m_quest_area ORDER BY type").Select(t => AreaList(user, I(t, "type"))).Where(l => l != null).ToList(),
                    ["info"] = new object[0],
                };
            var list = AreaList(user, type, eventId);
            if (list == null) return Fail(ErrorQuestFailed, "no quest open");
            return new Dictionary<string, object> { ["area_list"] = list, ["info"] = new object[0] };
        }

        /// <summary>One quest type's areas with their open quests (null when none is open); an event's (event_id) only its own
        /// (type_param the event).</summary>
        Dictionary<string, object> AreaList(User user, int type, int eventId = 0)
        {
            var areas = new List<object>();
            bool hardOpen = false;
            foreach (var area in Master("SELECT * FROM m_quest_area WHERE type = $1 ORDER BY priority, id", type))
            {
                if (eventId != 0 && I(area, "type_param") != eventId) continue;
                int areaId = I(area, "id");
                var open = Master("SELECT * FROM m_quest WHERE area_id = $1 ORDER BY priority, quest_id", areaId).Where(q => IsOpen(user, q)).ToList();
                if (open.Count == 0) continue;
                if (I(area, "type_param") == 1) hardOpen = true;
                areas.Add(new Dictionary<string, object>
                {
                    ["area_id"] = areaId,
                    ["pointup"] = new object[0],
                    ["area"] = open.Select((q, i) => new Dictionary<string, object>
                    {
                        ["type"] = type, ["area_id"] = areaId, ["next"] = i + 1 < open.Count ? I(open[i + 1], "quest_id") : 0,
                        ["data"] = new Dictionary<string, object> { ["area_id"] = areaId, ["quest_id"] = I(q, "quest_id"), ["type_param"] = I(q, "type_param") },
                    }).ToList(),
                });
            }
            return areas.Count == 0 ? null : new Dictionary<string, object> { ["areas"] = areas, ["area_type"] = type, ["area_type_param"] = hardOpen ? 1 : 0 };
        }

        object QuestStart(User user, JsonElement req)
        {
            int areaId = Int(req, "area_id"), questId = Int(req, "quest_id");
            var quest = MQuest(areaId, questId);
            if (quest == null) return Fail(ErrorQuestFailed, "no such quest");
            if (!IsOpen(user, quest)) return Fail(ErrorQuestLocked, "quest not open");
            var row = QuestRow(user, areaId, questId);
            if (row == null)
            {
                row = new Dictionary<string, object> { ["user_id"] = user.Id, ["area_id"] = areaId, ["quest_id"] = questId, ["plays"] = 0, ["clears"] = 0, ["continues"] = 0, ["max_hits"] = 0, ["max_damaged"] = 0 };
                user.Table("t_user_quest").Add(row);
            }
            row["plays"] = I(row, "plays") + 1;
            row["started_at"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
            user.QuestArea = areaId;
            user.QuestId = questId;
            user.QuestMap = 0;
            user.QuestStartAt = (int)Now();
            user.QuestCleared = false;
            user.QuestContinues = 0;
            user.QuestMaps.Clear();
            user.SymbolClears.Clear();
            user.BattleHistoryId = 0;
            return new Dictionary<string, object> { ["t_user_quest"] = user.Table("t_user_quest"), ["t_user_equip_record"] = EquipRecord(user), ["t_user_item"] = user.Table("t_user_item") };
        }

        /// <summary>The user's stamina row of an event (full at first), with what has come back since it was last spent: a point
        /// every stamina_recover_rate seconds up to max_stamina (as parts_stamina_info counts it).</summary>
        static Dictionary<string, object> Stamina(User user, int eventId, Dictionary<string, object> info)
        {
            var row = user.Table("t_user_event_stamina").FirstOrDefault(r => I(r, "event_id") == eventId);
            if (row == null) user.Table("t_user_event_stamina").Add(row = new Dictionary<string, object> { ["user_id"] = user.Id, ["event_id"] = eventId, ["stamina"] = I(info, "max_stamina") });
            var now = DateTime.Parse(NowText());
            if (I(info, "stamina_recover_rate") > 0 && I(row, "stamina") < I(info, "max_stamina") && row.TryGetValue("updated_at", out object at) && DateTime.TryParse(at?.ToString(), out DateTime updated))
                row["stamina"] = Math.Min(I(info, "max_stamina"), I(row, "stamina") + (int)(now - updated).TotalSeconds / I(info, "stamina_recover_rate"));
            row["updated_at"] = NowText();
            return row;
        }

        /// <summary>/eventquest/start: a quest of an event area (its type_param the event) spends its stamina, or is refused
        /// when the user's event stamina is short; then it starts as /quest/start does.</summary>
        object EventQuestStart(User user, JsonElement req)
        {
            int areaId = Int(req, "area_id"), questId = Int(req, "quest_id");
            var quest = MQuest(areaId, questId);
            var area = Master("SELECT * FROM m_quest_area WHERE id = $1 AND type = 4", areaId).FirstOrDefault();
            var info = area == null ? null : Master("SELECT * FROM m_event_info WHERE id = $1", I(area, "type_param")).FirstOrDefault();
            if (quest == null || info == null) return Fail(ErrorQuestFailed, "no such event quest");
            var stamina = Stamina(user, I(info, "id"), info);
            if (I(info, "stamina_flag") == 1 && I(stamina, "stamina") < I(quest, "stamina")) return Fail(ErrorNoStamina, "stamina short");
            var started = QuestStart(user, req);
            if (started is ErrorReply) return started;
            if (I(info, "stamina_flag") == 1) stamina["stamina"] = I(stamina, "stamina") - I(quest, "stamina");
            return new Dictionary<string, object> { ["t_user_event_stamina"] = stamina, ["t_user_equip_record"] = EquipRecord(user) };
        }

        /// <summary>/eventquest/recover: the event's stamina back to full for 5 core stones (use_item 0) or one decontaminant
        /// (use_item 1); refused when the user lacks them.</summary>
        object EventQuestRecover(User user, JsonElement req)
        {
            int eventId = Int(req, "event_id");
            var info = Master("SELECT * FROM m_event_info WHERE id = $1 AND stamina_flag = 1", eventId).FirstOrDefault();
            if (info == null) return Fail(ErrorRecoverFailed, "no stamina in this event");
            if (Int(req, "use_item") == 0)
            {
                if (user.Dia < RecoverDia) return Fail(ErrorRecoverFailed, "core stones short");
                user.Dia -= RecoverDia;
            }
            else
            {
                var item = user.Table("t_user_item").FirstOrDefault(r => I(r, "item_id") == RecoverItemId);
                if (item == null || I(item, "num") < 1) return Fail(ErrorRecoverFailed, "no decontaminant");
                item["num"] = I(item, "num") - 1;
            }
            var stamina = Stamina(user, eventId, info);
            stamina["stamina"] = I(info, "max_stamina");
            var points = user.Table("t_user_event_points").FirstOrDefault(r => I(r, "event_id") == eventId)
                ?? new Dictionary<string, object> { ["user_id"] = user.Id, ["event_id"] = eventId, ["points"] = 0 };
            return new Dictionary<string, object> { ["t_user"] = TUser(user), ["t_user_item"] = user.Table("t_user_item"), ["t_user_event_stamia"] = stamina, ["t_user_event_points"] = points };
        }

        /// <summary>/arenaquest/start: a quest of an arena area takes its carry_item_num tickets (item carry_item_id), refused when the
        /// user holds fewer; then it starts as /quest/start does.</summary>
        object ArenaQuestStart(User user, JsonElement req)
        {
            var quest = MQuest(Int(req, "area_id"), Int(req, "quest_id"));
            if (quest == null || I(quest, "type") != 6) return Fail(ErrorQuestFailed, "no such arena quest");
            var tickets = user.Table("t_user_item").FirstOrDefault(r => I(r, "item_id") == I(quest, "carry_item_id"));
            if (I(quest, "carry_item_num") > 0 && (tickets == null || I(tickets, "num") < I(quest, "carry_item_num"))) return Fail(ErrorNoTicket, "arena tickets short");
            var started = QuestStart(user, req);
            if (started is ErrorReply) return started;
            if (tickets != null) tickets["num"] = I(tickets, "num") - I(quest, "carry_item_num");
            return started;
        }

        // ---- maps ----

        /// <summary>Whether the symbols a map's clear rows name have been beaten as often as they ask.</summary>
        bool MapCleared(User user, int pattern, int mapId)
        {
            var rows = Master("SELECT * FROM m_quest_map_battle_clear WHERE pattern = $1 AND map_id = $2", pattern, mapId);
            return rows.All(r => user.SymbolClears.TryGetValue(mapId + ":" + I(r, "symbol_id"), out int n) && n >= I(r, "clears"));
        }

        /// <summary>A map can be entered from the quest's start (map_id 0), again, or from a cleared map the order leads on from.</summary>
        object MapStart(User user, JsonElement req)
        {
            int mapId = Int(req, "map_id");
            if (user.QuestArea == 0) return Fail(ErrorQuestFailed, "no quest in progress");
            var quest = MQuest(user.QuestArea, user.QuestId);
            int pattern = I(quest, "map_order_pattern");
            bool reachable = mapId == user.QuestMap || Master("SELECT * FROM m_quest_map_order WHERE pattern = $1 AND dest_map_id = $2", pattern, mapId)
                .Any(o => I(o, "map_id") == 0 ? user.QuestMap == 0 : I(o, "map_id") == user.QuestMap && MapCleared(user, pattern, user.QuestMap));
            if (!reachable) return Fail(ErrorQuestFailed, "map " + mapId + " not reachable");
            user.QuestMap = mapId;
            if (!user.QuestMaps.Contains(mapId)) user.QuestMaps.Add(mapId);
            return new Dictionary<string, object> { ["active"] = Active(user), ["symbol_interval_over_ride"] = NoIntervalOverride() };
        }

        /// <summary>The user's equip record: a row for each equip id the user has held, added when a reply first finds it held.</summary>
        List<Dictionary<string, object>> EquipRecord(User user)
        {
            var record = user.Table("t_user_equip_record");
            foreach (var equip in user.Table("t_user_equip"))
                if (!record.Any(r => I(r, "equip_id") == I(equip, "equip_id")))
                    record.Add(new Dictionary<string, object> { ["user_id"] = user.Id, ["equip_type"] = I(equip, "equip_type"), ["equip_id"] = I(equip, "equip_id"), ["addition"] = 1, ["evolved"] = 0 });
            return record;
        }

        /// <summary>No override of the symbols' repop interval (m_quest_map_symbol's symbol_interval holds).</summary>
        static Dictionary<string, object> NoIntervalOverride() => new Dictionary<string, object> { ["interval"] = 0, ["to_at"] = "" };

        /// <summary>The quest in progress as QuestActive (end_flag when there is none).</summary>
        object Active(User user)
        {
            if (user.QuestArea == 0) return new Dictionary<string, object> { ["end_flag"] = true, ["map_history_list"] = new object[0] };
            var quest = MQuest(user.QuestArea, user.QuestId);
            var area = Master("SELECT * FROM m_quest_area WHERE id = $1", user.QuestArea).FirstOrDefault();
            int pattern = I(quest, "map_order_pattern");
            return new Dictionary<string, object>
            {
                ["area_id"] = user.QuestArea, ["area_type"] = area != null ? I(area, "type") : 0, ["area_type_param"] = area != null ? I(area, "type_param") : 0,
                ["quest_id"] = user.QuestId, ["clear_map_id"] = I(quest, "clear_map_id"), ["time_limit"] = I(quest, "time_limit"), ["item_id"] = 0,
                ["continues"] = user.QuestContinues, ["map_id"] = user.QuestMap, ["start_at"] = user.QuestStartAt, ["end_flag"] = false,
                ["quest_clear"] = user.QuestCleared, ["life"] = 0, ["event_id"] = area != null && I(area, "type") == 4 ? I(area, "type_param") : 0,
                ["map_history_list"] = user.QuestMaps.Select(m => new Dictionary<string, object>
                {
                    ["map_id"] = m, ["cleared"] = MapCleared(user, pattern, m),
                    ["symbols"] = user.SymbolClears.Where(p => p.Key.StartsWith(m + ":")).Select(p => new Dictionary<string, object>
                    {
                        ["symbol_id"] = int.Parse(p.Key.Substring(p.Key.IndexOf(':') + 1)), ["clears"] = p.Value, ["clear_flag"] = p.Value > 0, ["battle_history_list"] = new object[0],
                    }).ToList(),
                }).ToList(),
            };
        }

        /// <summary>/quest/end: a cleared quest counts a clear and gives its m_quest_reward rows (first_flag rows on the first clear only):
        /// exp, gold, items, materials… as a present would give them.</summary>
        object QuestEnd(User user, JsonElement req)
        {
            int areaId = Int(req, "area_id"), questId = Int(req, "quest_id");
            if (user.QuestArea != areaId || user.QuestId != questId || !user.QuestCleared) return Fail(ErrorQuestFailed, "quest not cleared");
            var row = QuestRow(user, areaId, questId);
            bool first = I(row, "clears") == 0;
            row["clears"] = I(row, "clears") + 1;
            foreach (var reward in Master("SELECT * FROM m_quest_reward WHERE quest_id = $1 ORDER BY no", questId))
            {
                if (I(reward, "first_flag") == 1 && !first) continue;
                // What would pass the most that may be held goes to the present box.
                if (!Give(user, I(reward, "commodity_type"), I(reward, "commodity_id"), I(reward, "commodity_num"), out var equip))
                    Box(user, I(reward, "commodity_type"), I(reward, "commodity_id"), I(reward, "commodity_num"), "Quest reward");
                // An equip's param is the exp it comes with (FirstClearEffect).
                else if (equip != null && I(reward, "param") > 0) equip["exp"] = I(reward, "param");
            }
            user.QuestArea = user.QuestId = user.QuestMap = 0;
            var result = Tables(user, "t_user_quest", "t_user_equip", "t_user_equip_slot", "t_user_material", "t_user_item", "t_user_skill", "t_user_present");
            // The equips first held in this run (its drops, the rewards) come as new rows of the record (FirstClearEffect's mark).
            result["t_user_equip_record"] = EquipRecord(user);
            result["t_user_status"] = TUserStatus(user);
            result["achievement_result"] = new int[0];
            result["popup"] = 0;
            return result;
        }
    }
}
