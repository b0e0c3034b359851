// Stand-in for the game server: battles. /battle/start and /battle/entry give the battle of the tapped map symbol from
// the master rows of master.quest.sql; /battle/end pays what the battle gives and counts the symbol beaten.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    public partial class Server
    {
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
            return Battle(user);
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
                    ["stage_id"] = I(stage, "pattern") * 100 + I(stage, "no"), ["stage_no"] = I(stage, "no"), ["waves"] = waves, ["drop_list"] = new object[0],
                    ["background"] = stage["background"], ["bgm"] = stage["bgm"], ["alt_drop_box_info_id"] = 0,
                });
            }
            return new Dictionary<string, object>
            {
                ["t_user_quest_battle_history_id"] = user.BattleHistoryId, ["symbol_id"] = user.BattleSymbol, ["battle_id"] = I(battle, "id"),
                ["time_limit"] = I(battle, "time_limit"), ["battle_start_at"] = user.BattleStartAt, ["stage_list"] = stages, ["active"] = Active(user), ["replaced_flag"] = false,
            };
        }

        /// <summary>/battle/end: a clear (status 1) gives the battle's exp and gold and the coins picked up, counts the symbol
        /// beaten on its map, and clears the quest once its clear map is cleared.</summary>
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
            }
            user.BattleHistoryId = 0;
            return new Dictionary<string, object>
            {
                ["t_user"] = TUser(user), ["t_user_status"] = TUserStatus(user), ["active"] = Active(user), ["achievement_result"] = new int[0], ["symbol_interval_over_ride"] = NoIntervalOverride(),
                ["t_user_quest_battle_member"] = user.Table("t_user_quest_battle_member"),
                // No re-draw of the drops: the user holds no ticket that would give one.
                ["relot"] = new Dictionary<string, object> { ["relot_exec_flag"] = false, ["relot_changed_flag"] = false, ["changed_drop_list"] = new object[0] },
            };
        }
    }
}
