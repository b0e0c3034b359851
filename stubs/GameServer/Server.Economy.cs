// Stand-in for the game server: the present box, the gacha, panel missions and the event medal exchange. Each
// reply is computed from the request, the user record and the master rows of master.economy.sql: a present
// received lands in the user's data, a draw picks a group and then an equip of the gacha's logic by their rates
// with a random number, a panel is cleared by what the user record holds, an exchange spends the event's medals.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>Present box errors the client names (parts_body_present_box.SetErrorPresentAPI): an unknown kind
        /// of present, none of the ids in the box.</summary>
        public const int ErrorPresentUnknown = 4180201, ErrorPresentNone = 4180202;
        /// <summary>Gacha errors (ErrorType): the cost not held, the term's user_max reached.</summary>
        public const int ErrorGachaCost = 4150104, ErrorGachaUserMax = 4150105;
        /// <summary>A gacha term that is not held now (no such gacha and logic, or its term is over).</summary>
        public const int ErrorGachaTerm = 4150101;
        /// <summary>/panel/reward of a panel or set that is not cleared, or whose reward is boxed already.</summary>
        public const int ErrorPanelNotCleared = 4300101;
        /// <summary>/exchangershop/exchange: no such reward in the event, medals short, the exchange count used up.</summary>
        public const int ErrorExchangeNone = 4310101, ErrorExchangeMedal = 4310102, ErrorExchangeLimit = 4310103;
        /// <summary>/eventquest/active of an event not held now (the client's "no event" dialog).</summary>
        public const int ErrorEventNotHeld = 4190601;

        public partial class User
        {
            /// <summary>Presents received, newest last (/present/received).</summary>
            public List<Dictionary<string, object>> PresentsReceived = new List<Dictionary<string, object>>();
            /// <summary>Panel rewards boxed (panel ids and set ids).</summary>
            public List<int> PanelsBoxed = new List<int>(), PanelSetsBoxed = new List<int>();
            /// <summary>Medal exchanges made, over all events.</summary>
            public int Exchanges;
            /// <summary>The operators' presents (m_present_campaign) boxed for this user already.</summary>
            public List<int> CampaignsGiven = new List<int>();
        }

        partial void AddEconomyRoutes()
        {
            _routes["/present/index"] = (user, req) => { Campaigns(user); return new Dictionary<string, object> { ["t_user_present"] = user.Presents }; };
            _routes["/present/received"] = (user, req) => new Dictionary<string, object> { ["t_user_present_received"] = user.PresentsReceived };
            _routes["/present/receive"] = PresentReceive;
            _routes["/gacha/index"] = (user, req) => new Dictionary<string, object> { ["t_user"] = TUser(user), ["t_user_gacha"] = user.Table("t_user_gacha") };
            _routes["/gacha/lot"] = GachaLot;
            _routes["/panel/index"] = (user, req) => PanelReply(user, true);
            _routes["/panel/reward"] = PanelReward;
            _routes["/exchangershop/info"] = (user, req) => new Dictionary<string, object> { ["t_user_item"] = user.Table("t_user_item") };
            _routes["/exchangershop/exchange"] = Exchange;
            if (!_routes.ContainsKey("/eventquest/active")) _routes["/eventquest/active"] = EventActive;
        }

        static string NowText() => DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");

        static int Ints(JsonElement req, string name, List<int> into)
        {
            if (req.ValueKind == JsonValueKind.Object && req.TryGetProperty(name, out var list) && list.ValueKind == JsonValueKind.Array)
                foreach (var v in list.EnumerateArray()) into.Add(v.ValueKind == JsonValueKind.Number ? v.GetInt32() : int.TryParse(v.ToString(), out int n) ? n : 0);
            return into.Count;
        }

        /// <summary>The most of a commodity the user may hold (m_commodity_type.max_holds; none given, no cap).</summary>
        int MaxHolds(int commodityType)
        {
            var row = Master("SELECT max_holds FROM m_commodity_type WHERE id = $1", commodityType).FirstOrDefault();
            int max = row == null ? 0 : I(row, "max_holds");
            return max > 0 ? max : int.MaxValue;
        }

        static Dictionary<string, object> CountRow(User user, string table, string key, int id)
        {
            var rows = user.Table(table);
            var row = rows.FirstOrDefault(r => I(r, key) == id);
            if (row == null) rows.Add(row = new Dictionary<string, object> { ["user_id"] = user.Id, [key] = id, ["num"] = 0 });
            return row;
        }

        /// <summary>Gives the user a commodity (CommodityType numbering) unless it would pass what may be held; false
        /// when it was not given. An equip given is returned in <paramref name="equip"/>.</summary>
        bool Give(User user, int type, int id, int num, out Dictionary<string, object> equip)
        {
            equip = null;
            int max = MaxHolds(type);
            long had;
            switch (type)
            {
                case 1: had = user.Exp; break;
                case 2: had = user.Gold; break;
                case 3: had = user.Dia; break;
                case 5: had = user.Gachap; break;
                case 6: had = user.Eventp; break;
                case 11: case 21: had = I(CountRow(user, "t_user_item", "item_id", id), "num"); break;
                case 12: had = user.Table("t_user_material").Where(r => I(r, "material_id") == id).Sum(r => I(r, "num")); break;
                case 13: had = user.Table("t_user_skill").Where(r => I(r, "skill_id") == id).Sum(r => I(r, "num")); break;
                case 14: had = user.Table("t_user_equip").Count + num - 1; break;
                case 15: had = user.Table("t_user_title").Any(r => I(r, "title_id") == id) ? max : 0; break;
                case 16: had = I(CountRow(user, "t_user_gacha_ticket", "ticket_id", id), "num"); break;
                default: return false;
            }
            if (had + num > max) return false;
            switch (type)
            {
                case 1: user.Exp += num; break;
                case 2: user.Gold += num; break;
                case 3: user.Dia += num; break;
                case 5: user.Gachap += num; break;
                case 6: user.Eventp += num; break;
                case 11: case 21: var item = CountRow(user, "t_user_item", "item_id", id); item["num"] = I(item, "num") + num; break;
                case 12: AddMaterial(user, id, num); break;
                case 13: AddSkill(user, id, 1, num); break;
                case 14: for (int i = 0; i < num; i++) equip = AddEquip(user, id); break;
                case 15: user.Table("t_user_title").Add(new Dictionary<string, object> { ["user_id"] = user.Id, ["title_id"] = id, ["selected"] = 0 }); break;
                case 16: var ticket = CountRow(user, "t_user_gacha_ticket", "ticket_id", id); ticket["num"] = I(ticket, "num") + num; break;
            }
            return true;
        }

        /// <summary>A present put in the user's box.</summary>
        Dictionary<string, object> Box(User user, int type, int id, int num, string message)
        {
            var present = new Dictionary<string, object>
            {
                ["id"] = _nextPresentId++, ["user_id"] = user.Id, ["commodity_type"] = type, ["commodity_id"] = id, ["commodity_num"] = num, ["sender_id"] = 0,
                ["message_type"] = 0, ["message"] = message, ["non_delete"] = 0, ["receive_flag"] = 0, ["limited_at"] = DateTime.UtcNow.AddDays(90).ToString("yyyy-MM-dd HH:mm:ss"),
                ["param"] = "", ["battle_id"] = 0, ["reboxed"] = 0, ["updated_at"] = NowText(),
            };
            user.Presents.Add(present);
            return present;
        }

        Dictionary<string, object> Tables(User user, params string[] tables)
        {
            var result = new Dictionary<string, object> { ["t_user"] = TUser(user) };
            foreach (string table in tables) result[table] = table == "t_user_present" ? user.Presents : user.Table(table);
            return result;
        }

        // ---- present box ----

        /// <summary>Boxes once for the user each of the operators' presents held now (m_present_campaign, the server's
        /// own table).</summary>
        void Campaigns(User user)
        {
            foreach (var row in Master("SELECT * FROM m_present_campaign WHERE from_at <= $1 AND to_at > $1 ORDER BY id", NowText()))
                if (!user.CampaignsGiven.Contains(I(row, "id")))
                {
                    user.CampaignsGiven.Add(I(row, "id"));
                    Box(user, I(row, "commodity_type"), I(row, "commodity_id"), I(row, "commodity_num"), (string)row["message"]);
                }
        }

        /// <summary>Receives the listed presents that are in the box; one that would pass what may be held stays there.</summary>
        object PresentReceive(User user, JsonElement req)
        {
            var ids = new List<int>();
            Ints(req, "present_list", ids);
            var found = user.Presents.Where(p => ids.Contains(I(p, "id"))).ToList();
            if (found.Count == 0) return Fail(ErrorPresentNone, "no such present in the box");
            if (found.All(p => !new[] { 1, 2, 3, 5, 6, 11, 12, 13, 14, 15, 16, 21 }.Contains(I(p, "commodity_type"))))
                return Fail(ErrorPresentUnknown, "unknown present");
            foreach (var present in found)
            {
                if (!Give(user, I(present, "commodity_type"), I(present, "commodity_id"), I(present, "commodity_num"), out _)) continue;
                user.Presents.Remove(present);
                present["receive_flag"] = 1;
                present["updated_at"] = NowText();
                user.PresentsReceived.Add(present);
            }
            // The history keeps the last 100.
            if (user.PresentsReceived.Count > 100) user.PresentsReceived.RemoveRange(0, user.PresentsReceived.Count - 100);
            var result = Tables(user, "t_user_present", "t_user_item", "t_user_material", "t_user_skill", "t_user_equip", "t_user_equip_slot", "t_user_title", "t_user_gacha_ticket");
            result["t_user_present_received"] = user.PresentsReceived;
            result["achievement_result"] = new int[0];
            return result;
        }

        // ---- gacha ----

        /// <summary>A weighted pick by the rows' rate, with a random number.</summary>
        static Dictionary<string, object> Pick(List<Dictionary<string, object>> rows)
        {
            int total = rows.Sum(r => I(r, "rate"));
            if (total <= 0) return null;
            int roll = Random.Shared.Next(total);
            foreach (var row in rows)
            {
                roll -= I(row, "rate");
                if (roll < 0) return row;
            }
            return rows[rows.Count - 1];
        }

        /// <summary>
        /// Draws from a gacha term held now. A term of one draw is bought "times" times (up to 10); a term of several
        /// draws (consecutive) is bought once. The cost is the term's commodity_num a purchase in gacha points, event
        /// points or stones, or its ticket_num in tickets with by_ticket. Each draw picks a group of
        /// m_gacha_first_rand and then an equip of m_gacha_second_rand by their rates at the gacha's level; an equip
        /// past what may be held goes to the present box.
        /// </summary>
        object GachaLot(User user, JsonElement req)
        {
            int gachaId = Int(req, "gacha_id"), logicId = Int(req, "logic_id");
            int lots = Math.Clamp(Int(req, "times"), 1, 10);
            bool byTicket = Str(req, "by_ticket").Equals("true", StringComparison.OrdinalIgnoreCase);
            string now = NowText();
            var term = Master("SELECT t.* FROM m_gacha_term t JOIN m_gacha g ON g.id = t.gacha_id LEFT JOIN m_terms m ON m.id = g.term_id "
                + "WHERE t.gacha_id = $1 AND t.logic_id = $2 AND (g.term_id = 0 OR (m.from_at <= $3 AND m.to_at > $3))", gachaId, logicId, now).FirstOrDefault();
            if (term == null) return Fail(ErrorGachaTerm, "no such gacha held now");
            if (I(term, "consecutive") > 1) lots = 1;
            int draws = Math.Max(1, I(term, "consecutive")) * lots;

            var logic = user.Table("t_user_gacha_logic").FirstOrDefault(r => I(r, "logic_id") == logicId);
            if (I(term, "user_max") > 0 && (logic == null ? 0 : I(logic, "times")) + lots > I(term, "user_max"))
                return Fail(ErrorGachaUserMax, "the gacha's count is used up");

            int type = I(term, "commodity_type");
            if (byTicket && I(term, "ticket_id") != 0)
            {
                var ticket = CountRow(user, "t_user_gacha_ticket", "ticket_id", I(term, "ticket_id"));
                int cost = I(term, "ticket_num") * lots;
                if (I(ticket, "num") < cost) return Fail(ErrorGachaCost, "tickets short");
                ticket["num"] = I(ticket, "num") - cost;
            }
            else
            {
                int cost = I(term, "commodity_num") * lots;
                int held = type == 5 ? user.Gachap : type == 6 ? user.Eventp : type == 3 || type == 4 ? user.Dia
                    : type == 16 ? I(CountRow(user, "t_user_gacha_ticket", "ticket_id", I(term, "ticket_id")), "num") : 0;
                if (held < cost) return Fail(ErrorGachaCost, "cost short");
                if (type == 5) user.Gachap -= cost;
                else if (type == 6) user.Eventp -= cost;
                else if (type == 16) { var t = CountRow(user, "t_user_gacha_ticket", "ticket_id", I(term, "ticket_id")); t["num"] = held - cost; }
                else user.Dia -= cost;
            }

            var gacha = user.Table("t_user_gacha").FirstOrDefault(r => I(r, "gacha_id") == gachaId);
            if (gacha == null) user.Table("t_user_gacha").Add(gacha = new Dictionary<string, object> { ["user_id"] = user.Id, ["gacha_id"] = gachaId, ["times"] = 0 });
            var lvRow = Master("SELECT lv FROM m_gacha_lv WHERE gacha_id = $1 AND min_times <= $2 AND max_times >= $2", gachaId, I(gacha, "times")).FirstOrDefault();
            int lv = lvRow == null ? 1 : I(lvRow, "lv");

            var results = new List<Dictionary<string, object>>();
            var groups = Master("SELECT * FROM m_gacha_first_rand WHERE logic_id = $1 AND lv = $2", logicId, lv);
            for (int i = 0; i < draws; i++)
            {
                var group = Pick(groups);
                var drawn = group == null ? null : Pick(Master("SELECT * FROM m_gacha_second_rand WHERE logic_id = $1 AND lv = $2 AND group_id = $3", logicId, lv, I(group, "group_id")));
                if (drawn == null) continue;
                int equipId = I(drawn, "equip_id");
                bool boxed = !Give(user, 14, equipId, 1, out var equip);
                if (boxed) Box(user, 14, equipId, 1, "Gacha");
                results.Add(new Dictionary<string, object>
                {
                    ["type"] = 14, ["id"] = equipId, ["slot_list"] = "", ["num"] = 1, ["substitute_type"] = 0, ["substitute_id"] = 0, ["substitute_num"] = 0,
                    ["user_equip_id"] = equip == null ? 0L : equip["id"], ["present_box"] = boxed ? "true" : "false",
                });
            }
            gacha["times"] = I(gacha, "times") + draws;
            if (logic == null) user.Table("t_user_gacha_logic").Add(logic = new Dictionary<string, object> { ["user_id"] = user.Id, ["gacha_id"] = gachaId, ["logic_id"] = logicId, ["times"] = 0 });
            logic["times"] = I(logic, "times") + lots;

            object bonus = null;
            if (I(term, "bonus_commodity_type") != 0)
            {
                Box(user, I(term, "bonus_commodity_type"), I(term, "bonus_commodity_id"), I(term, "bonus_commodity_num") * lots, "Gacha bonus");
                bonus = new Dictionary<string, object> { ["bonus_commodity_type"] = I(term, "bonus_commodity_type"), ["bonus_commodity_id"] = I(term, "bonus_commodity_id"), ["bonus_commodity_num"] = I(term, "bonus_commodity_num") * lots };
            }
            var result = Tables(user, "t_user_gacha", "t_user_gacha_logic", "t_user_equip", "t_user_equip_slot", "t_user_present", "t_user_gacha_ticket");
            result["gacha_result"] = results;
            result["bonus"] = bonus;
            return result;
        }

        // ---- panel missions ----

        /// <summary>
        /// What a panel's clear condition counts in the user record (m_panel.clear_type): 1 the quest clear_sub_type
        /// cleared (1 or 0), 2 the gacha draws made, 3 the presents received, 4 the medal exchanges made.
        /// </summary>
        static int PanelProgress(User user, Dictionary<string, object> panel)
        {
            switch (I(panel, "clear_type"))
            {
                case 1: return user.Table("t_user_quest").Any(q => I(q, "quest_id") == I(panel, "clear_sub_type") && I(q, "clears") > 0) ? 1 : 0;
                case 2: return user.Table("t_user_gacha").Sum(g => I(g, "times"));
                case 3: return user.PresentsReceived.Count;
                case 4: return user.Exchanges;
            }
            return 0;
        }

        /// <summary>The panel sets held now with their nine panels, each cleared when its progress reaches clear_param;
        /// "reward" lists (on /panel/index) the cleared panels and completed sets whose reward is not yet boxed.</summary>
        Dictionary<string, object> PanelReply(User user, bool withReward)
        {
            string now = NowText();
            var panels = new List<Dictionary<string, object>>();
            var sets = new List<Dictionary<string, object>>();
            var newPanels = new List<Dictionary<string, object>>();
            var newSets = new List<int>();
            foreach (var set in Master("SELECT * FROM m_panel_set WHERE from_at <= $1 AND to_at > $1", now))
            {
                int setId = I(set, "id");
                bool complete = true;
                foreach (var panel in Master("SELECT * FROM m_panel WHERE panel_set_id = $1 ORDER BY position", setId))
                {
                    int progress = PanelProgress(user, panel);
                    bool cleared = progress >= I(panel, "clear_param");
                    bool boxed = user.PanelsBoxed.Contains(I(panel, "id"));
                    complete &= boxed;
                    if (cleared && !boxed) newPanels.Add(new Dictionary<string, object> { ["panel_set_id"] = setId, ["panel_id"] = I(panel, "id") });
                    panels.Add(new Dictionary<string, object>
                    {
                        ["user_id"] = user.Id, ["panel_set_id"] = setId, ["panel_id"] = I(panel, "id"), ["progress"] = Math.Min(progress, I(panel, "clear_param")),
                        ["cleared"] = cleared ? 1 : 0, ["reward_boxed"] = boxed ? 1 : 0,
                    });
                }
                bool setBoxed = user.PanelSetsBoxed.Contains(setId);
                // A set is completed once all its panels' rewards are boxed, and then its own reward is due.
                bool due = newPanels.Count(p => I(p, "panel_set_id") == setId) + panels.Count(p => I(p, "panel_set_id") == setId && I(p, "reward_boxed") == 1) == 9;
                if (due && !setBoxed) newSets.Add(setId);
                sets.Add(new Dictionary<string, object> { ["user_id"] = user.Id, ["panel_set_id"] = setId, ["completed"] = complete ? 1 : 0, ["reward_boxed"] = setBoxed ? 1 : 0 });
            }
            var result = new Dictionary<string, object>
            {
                ["t_user_panel"] = panels, ["t_user_panel_set"] = sets,
                ["reward"] = withReward ? new Dictionary<string, object> { ["set_ids"] = newSets, ["panel_ids"] = newPanels } : null,
                ["t_user_novel"] = user.Table("t_user_novel"),
            };
            return result;
        }

        /// <summary>Boxes the rewards (m_panel_reward rows of the panel's or set's reward_id) of cleared panels and of
        /// sets whose nine panels are all cleared; a panel or set not cleared, or boxed already, is refused.</summary>
        object PanelReward(User user, JsonElement req)
        {
            var setIds = new List<int>();
            var panelIds = new List<int>();
            Ints(req, "set_ids", setIds);
            Ints(req, "panel_ids", panelIds);
            var state = PanelReply(user, false);
            var userPanels = (List<Dictionary<string, object>>)state["t_user_panel"];
            foreach (int id in panelIds)
            {
                var p = userPanels.FirstOrDefault(r => I(r, "panel_id") == id);
                if (p == null || I(p, "cleared") == 0 || I(p, "reward_boxed") == 1) return Fail(ErrorPanelNotCleared, "panel " + id + " is not cleared");
            }
            foreach (int id in setIds)
            {
                var inSet = userPanels.Where(r => I(r, "panel_set_id") == id).ToList();
                if (inSet.Count == 0 || inSet.Any(r => I(r, "cleared") == 0) || user.PanelSetsBoxed.Contains(id)) return Fail(ErrorPanelNotCleared, "panel set " + id + " is not complete");
            }
            foreach (int id in panelIds)
            {
                var panel = Master("SELECT * FROM m_panel WHERE id = $1", id).First();
                foreach (var reward in Master("SELECT * FROM m_panel_reward WHERE id = $1 ORDER BY no", I(panel, "reward_id")))
                    Box(user, I(reward, "commodity_type"), I(reward, "commodity_id"), I(reward, "commodity_num"), "Panel mission reward");
                user.PanelsBoxed.Add(id);
            }
            foreach (int id in setIds)
            {
                var set = Master("SELECT * FROM m_panel_set WHERE id = $1", id).First();
                foreach (var reward in Master("SELECT * FROM m_panel_reward WHERE id = $1 ORDER BY no", I(set, "reward_id")))
                    Box(user, I(reward, "commodity_type"), I(reward, "commodity_id"), I(reward, "commodity_num"), "Panel mission complete reward");
                user.PanelSetsBoxed.Add(id);
            }
            var result = PanelReply(user, false);
            result.Remove("t_user_novel");
            result["t_user_present"] = user.Presents;
            return result;
        }

        // ---- events ----

        /// <summary>The event held now (m_event_info whose m_terms window is open, or with no term): the user's event
        /// stamina (a first row full, counted from now) and points, and the user's rank among the server's users by those
        /// points; refused when not held.</summary>
        object EventActive(User user, JsonElement req)
        {
            int eventId = Int(req, "event_id");
            var info = Master("SELECT e.* FROM m_event_info e LEFT JOIN m_terms t ON t.id = e.term_id WHERE e.id = $1 AND (e.term_id = 0 OR (t.from_at <= $2 AND t.close_at > $2))",
                eventId, NowText()).FirstOrDefault();
            if (info == null) return Fail(ErrorEventNotHeld, "no event held");
            Dictionary<string, object> Row(User u, string table, string key, int start)
            {
                var row = u.Table(table).FirstOrDefault(r => I(r, "event_id") == eventId);
                if (row == null) u.Table(table).Add(row = new Dictionary<string, object> { ["user_id"] = u.Id, ["event_id"] = eventId, [key] = start });
                return row;
            }
            var points = Row(user, "t_user_event_points", "points", 0);
            int mine = I(points, "points");
            int rank = 1 + _users.Values.Count(u => u != user && u.Tables.TryGetValue("t_user_event_points", out var rows) && rows.Any(r => I(r, "event_id") == eventId && I(r, "points") > mine));
            var result = Tables(user, "t_user_item");
            var stamina = Row(user, "t_user_event_stamina", "stamina", I(info, "max_stamina"));
            if (!stamina.ContainsKey("updated_at")) stamina["updated_at"] = NowText();
            result["t_user_event_stamia"] = stamina;
            result["t_user_event_points"] = points;
            result["ranking"] = new Dictionary<string, object> { ["rank"] = rank };
            return result;
        }

        // ---- event medal exchange ----

        /// <summary>Exchanges the event's medals (m_event_info.event_medal_id, an item) for a reward of
        /// m_event_exchange_info: its points spent, its m_event_rewards given, refused when medals are short or its
        /// exchange_limit (0 = none) is used up.</summary>
        object Exchange(User user, JsonElement req)
        {
            int eventId = Int(req, "event_id"), rewardId = Int(req, "reward_id");
            var info = Master("SELECT * FROM m_event_info WHERE id = $1", eventId).FirstOrDefault();
            var offer = Master("SELECT * FROM m_event_exchange_info WHERE event_id = $1 AND reward_id = $2", eventId, rewardId).FirstOrDefault();
            if (info == null || offer == null) return Fail(ErrorExchangeNone, "no such exchange");
            var done = user.Table("t_user_reward_exchanged").FirstOrDefault(r => I(r, "event_id") == eventId && I(r, "reward_id") == rewardId);
            if (I(offer, "exchange_limit") > 0 && done != null && I(done, "times") >= I(offer, "exchange_limit")) return Fail(ErrorExchangeLimit, "exchange count used up");
            var medals = CountRow(user, "t_user_item", "item_id", I(info, "event_medal_id"));
            if (I(medals, "num") < I(offer, "points")) return Fail(ErrorExchangeMedal, "medals short");
            medals["num"] = I(medals, "num") - I(offer, "points");
            foreach (var reward in Master("SELECT * FROM m_event_rewards WHERE id = $1 AND event_id = $2 ORDER BY no", rewardId, eventId))
                if (!Give(user, I(reward, "commodity_type"), I(reward, "commodity_id"), I(reward, "commodity_num"), out _))
                    Box(user, I(reward, "commodity_type"), I(reward, "commodity_id"), I(reward, "commodity_num"), "Medal exchange");
            if (done == null) user.Table("t_user_reward_exchanged").Add(done = new Dictionary<string, object> { ["user_id"] = user.Id, ["event_id"] = eventId, ["reward_id"] = rewardId, ["times"] = 0 });
            done["times"] = I(done, "times") + 1;
            user.Exchanges++;
            return Tables(user, "t_user_item", "t_user_equip", "t_user_equip_slot", "t_user_reward_exchanged");
        }
    }
}
