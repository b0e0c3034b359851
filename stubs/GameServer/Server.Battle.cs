// Stand-in for the game server: battles. /battle/start and /battle/entry give the battle of the tapped map symbol from
// the master rows of master.quest.sql, each stage's item box drawn from m_quest_map_battle_drop_box_rand (master.drops.sql);
// /battle/end pays what the battle gives, the boxes the client reports taken, and counts the symbol beaten.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>An item box of the battle in progress: the stage and the kill (counted from 1) it drops at, the key the
        /// client reports it by, and what it holds.</summary>
        public class BattleDrop { public int StageNo, ReportKey, DropCnt, Type, Id, Num, Param; }

        public partial class User
        {
            public List<BattleDrop> BattleDrops = new List<BattleDrop>();
        }

        partial void AddBattleRoutes()
        {
            _routes["/battle/start"] = BattleStart;
            _routes["/battle/entry"] = (user, req) => user.BattleHistoryId == 0 || Int(req, "user_quest_battle_history_id") != user.BattleHistoryId
                ? Fail(ErrorQuestFailed, "no such battle") : Battle(user);
            _routes["/battle/end"] = BattleEnd;
        }

        /// <summary>/battle/start: the battle of the tapped symbol of the map the user is on.</summary>
        object BattleStart(User user, JsonElement req)
        {
            int mapId = Int(req, "map_id"), symbolNo = Int(req, "symbol_no");
            if (user.QuestArea == 0 || mapId != user.QuestMap) return Fail(ErrorQuestFailed, "not on map " + mapId);
            var map = Master("SELECT * FROM m_quest_map WHERE id = $1", mapId).FirstOrDefault();
            var symbol = Master("SELECT * FROM m_quest_map_symbol WHERE symbol_no = $1", symbolNo).FirstOrDefault();
            if (map == null || symbol == null || I(symbol, "pattern") != I(map, "symbol_pattern")) return Fail(ErrorQuestFailed, "no symbol " + symbolNo + " on map " + mapId);
            user.BattleHistoryId = user.NextHistoryId++;
            user.BattleSymbol = symbolNo;
            user.BattleMap = mapId;
            user.BattleStartAt = (int)Now();
            user.BattleDrops = DrawDrops(user);
            return Battle(user);
        }

        /// <summary>A stage with a drop-box pattern drops one box at one of its kills; what it holds is drawn from the pattern's
        /// rows by their rates.</summary>
        List<BattleDrop> DrawDrops(User user)
        {
            var drops = new List<BattleDrop>();
            var symbol = Master("SELECT * FROM m_quest_map_symbol WHERE symbol_no = $1", user.BattleSymbol).First();
            var battle = Master("SELECT * FROM m_quest_map_battle WHERE id = $1", I(symbol, "battle_pattern")).First();
            foreach (var stage in Master("SELECT * FROM m_quest_map_battle_stage WHERE pattern = $1 ORDER BY no", I(battle, "stage_pattern")))
            {
                var rows = Master("SELECT * FROM m_quest_map_battle_drop_box_rand WHERE pattern = $1 ORDER BY no", I(stage, "drop_box_pattern"));
                int enemies = Master("SELECT p.* FROM m_quest_map_battle_wave_sequence s JOIN m_quest_map_battle_wave w ON w.pattern = s.wave_pattern " +
                    "JOIN m_quest_map_battle_wave_enemy_pack p ON p.pattern = w.pack_pattern WHERE s.pattern = $1", I(stage, "wave_sequence_pattern_1")).Count;
                int total = rows.Sum(r => I(r, "rate"));
                if (total <= 0 || enemies == 0) continue;
                int roll = Random.Shared.Next(total);
                var row = rows.First(r => (roll -= I(r, "rate")) < 0);
                drops.Add(new BattleDrop
                {
                    StageNo = I(stage, "no"), ReportKey = user.BattleHistoryId * 100 + drops.Count + 1, DropCnt = 1 + Random.Shared.Next(enemies),
                    Type = I(row, "commodity_type"), Id = I(row, "commodity_id"), Num = I(row, "commodity_num"), Param = I(row, "param"),
                });
            }
            return drops;
        }

        /// <summary>The battle in progress as ApiBattleStartResult: its stages, each stage's waves and their enemies.</summary>
        object Battle(User user)
        {
            var symbol = Master("SELECT * FROM m_quest_map_symbol WHERE symbol_no = $1", user.BattleSymbol).First();
            var battle = Master("SELECT * FROM m_quest_map_battle WHERE id = $1", I(symbol, "battle_pattern")).First();
            var stages = new List<object>();
            foreach (var stage in Master("SELECT * FROM m_quest_map_battle_stage WHERE pattern = $1 ORDER BY no", I(battle, "stage_pattern")))
            {
                var waves = new List<object>();
                foreach (var seq in Master("SELECT * FROM m_quest_map_battle_wave_sequence WHERE pattern = $1 ORDER BY no", I(stage, "wave_sequence_pattern_1")))
                {
                    var enemies = new List<object>();
                    foreach (var wave in Master("SELECT * FROM m_quest_map_battle_wave WHERE pattern = $1", I(seq, "wave_pattern")))
                        foreach (var pack in Master("SELECT * FROM m_quest_map_battle_wave_enemy_pack WHERE pattern = $1", I(wave, "pack_pattern")))
                            enemies.Add(new Dictionary<string, object>
                            {
                                ["position"] = (4 + 2 * enemies.Count) + ",0", ["enemy_id"] = I(pack, "enemy_group_id"),
                                ["enemy_params_pattern"] = I(pack, "enemy_params_pattern"), ["is_deed"] = false, ["enemy_no"] = 0, ["is_poped"] = false,
                            });
                    waves.Add(new Dictionary<string, object> { ["sequence_no"] = I(seq, "no"), ["next_pops"] = I(seq, "next_pops"), ["enemies"] = enemies });
                }
                stages.Add(new Dictionary<string, object>
                {
                    ["stage_id"] = I(stage, "pattern") * 100 + I(stage, "no"), ["stage_no"] = I(stage, "no"), ["waves"] = waves,
                    ["drop_list"] = user.BattleDrops.Where(d => d.StageNo == I(stage, "no")).Select(d => new Dictionary<string, object>
                    {
                        ["report_key"] = d.ReportKey, ["drop_cnt"] = d.DropCnt, ["commodity_type"] = d.Type, ["commodity_id"] = d.Id, ["commodity_num"] = d.Num, ["commodity_param"] = d.Param,
                    }).ToList(),
                    ["background"] = stage["background"], ["bgm"] = stage["bgm"], ["alt_drop_box_info_id"] = 0,
                });
            }
            return new Dictionary<string, object>
            {
                ["t_user_quest_battle_history_id"] = user.BattleHistoryId, ["symbol_id"] = user.BattleSymbol, ["battle_id"] = I(battle, "id"),
                ["time_limit"] = I(battle, "time_limit"), ["battle_start_at"] = user.BattleStartAt, ["stage_list"] = stages, ["active"] = Active(user), ["replaced_flag"] = false,
            };
        }

        /// <summary>/battle/end: a clear (status 1) gives the battle's exp and gold, the coins dropped and the item boxes dropped
        /// (stage_drop_list: their report keys by stage), counts the symbol beaten on its map, and clears the quest once its clear
        /// map is cleared.</summary>
        object BattleEnd(User user, JsonElement req)
        {
            if (user.BattleHistoryId == 0 || Int(req, "user_quest_battle_history_id") != user.BattleHistoryId) return Fail(ErrorQuestFailed, "no such battle");
            var symbol = Master("SELECT * FROM m_quest_map_symbol WHERE symbol_no = $1", user.BattleSymbol).First();
            var battle = Master("SELECT * FROM m_quest_map_battle WHERE id = $1", I(symbol, "battle_pattern")).First();
            if (Int(req, "status") == 1)
            {
                user.Exp += I(battle, "exp");
                user.Gold += I(battle, "gold") + Math.Max(0, Int(req, "gold"));
                string key = user.BattleMap + ":" + user.BattleSymbol;
                user.SymbolClears[key] = (user.SymbolClears.TryGetValue(key, out int n) ? n : 0) + 1;
                var quest = MQuest(user.QuestArea, user.QuestId);
                if (user.BattleMap == I(quest, "clear_map_id") && MapCleared(user, I(quest, "map_order_pattern"), user.BattleMap)) user.QuestCleared = true;
                if (req.TryGetProperty("stage_drop_list", out var reported) && reported.ValueKind == JsonValueKind.Object)
                    foreach (var stage in reported.EnumerateObject())
                        foreach (var taken in stage.Value.EnumerateArray())
                        {
                            var drop = user.BattleDrops.FirstOrDefault(d => d.StageNo.ToString() == stage.Name && d.ReportKey == taken.GetInt32());
                            if (drop == null) continue;
                            user.BattleDrops.Remove(drop);
                            // What would pass the most that may be held goes to the present box.
                            if (!Give(user, drop.Type, drop.Id, drop.Num, out _)) Box(user, drop.Type, drop.Id, drop.Num, "Battle drop");
                        }
            }
            user.BattleHistoryId = 0;
            user.BattleDrops.Clear();
            return new Dictionary<string, object>
            {
                ["t_user_material"] = user.Table("t_user_material"), ["t_user_item"] = user.Table("t_user_item"), ["t_user_equip"] = user.Table("t_user_equip"),
                ["t_user_equip_slot"] = user.Table("t_user_equip_slot"), ["t_user_gacha_ticket"] = user.Table("t_user_gacha_ticket"),
                ["t_user"] = TUser(user), ["t_user_status"] = TUserStatus(user), ["active"] = Active(user), ["achievement_result"] = new int[0], ["symbol_interval_over_ride"] = NoIntervalOverride(),
                ["t_user_quest_battle_member"] = user.Table("t_user_quest_battle_member"),
                // No re-draw of the drops: the user holds no ticket that would give one.
                ["relot"] = new Dictionary<string, object> { ["relot_exec_flag"] = false, ["relot_changed_flag"] = false, ["changed_drop_list"] = new object[0] },
            };
        }
    }
}
