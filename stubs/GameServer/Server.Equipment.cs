// Stand-in for the game server: equipment, skills, materials and the blacksmith. Each reply is computed from the
// request, the user's t_user_equip / t_user_equip_slot / t_user_skill / t_user_material rows and the master rows of
// master.equipment.sql, as the client's screens compute their previews (the exp and gold of a power-up, the gold a
// sale brings, the equip an evolution makes, the materials a resolution gives).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>A request naming an equip, skill, slot or material the user does not have, or nothing at all.</summary>
        public const int ErrorEquipInvalid = 4120100;
        /// <summary>/equip/change over the level's cost (the client's cost-over dialog).</summary>
        public const int ErrorEquipCostOver = 4120107;
        /// <summary>A power-up the user's gold does not cover (the client's gold-shortage dialog).</summary>
        public const int ErrorPowerUpGold = 4120304;
        /// <summary>A jewel power-up past the equip's powerup_count (the client's jewel-limit dialog).</summary>
        public const int ErrorJewelLimit = 4120307;
        /// <summary>Evolution of an equip below its max level, or without its gold and materials.</summary>
        public const int ErrorEvolution = 4120401;
        /// <summary>Resolution of an equip that is worn.</summary>
        public const int ErrorResolutionEquipped = 4120501;
        /// <summary>/equip/slot of a slot number the equip does not have.</summary>
        public const int ErrorNoSuchSlot = 4120601;
        /// <summary>Skill composition short of gold; of a skill at its max level (the client's max-level dialog).</summary>
        public const int ErrorSkillGold = 4210203, ErrorSkillMaxLv = 4210204;
        /// <summary>Gold short for an investment or a product, or the smith at its top level.</summary>
        public const int ErrorSmithGold = 4220401;
        /// <summary>Core stones short (the client's smith dialog).</summary>
        public const int ErrorSmithDia = 4220402;
        /// <summary>A smith product above the user's smith level (the client's dialog).</summary>
        public const int ErrorSmithLv = 4220501;
        /// <summary>A repair that is not due: nothing to repair, already repairing, or not yet done.</summary>
        public const int ErrorSmithRepair = 4220601;

        partial void AddEquipmentRoutes()
        {
            _routes["/equip/index"] = EquipIndex;
            _routes["/equip/change"] = EquipChange;
            _routes["/equip/remove"] = EquipRemove;
            _routes["/equip/powerup"] = EquipPowerUp;
            _routes["/equip/evolution"] = EquipEvolution;
            _routes["/equip/resolution"] = EquipResolution;
            _routes["/equip/slot"] = EquipSlot;
            _routes["/character/index"] = (user, req) => new Dictionary<string, object> { ["t_user_character"] = TUserCharacter(user) };
            _routes["/skill/index"] = (user, req) => new Dictionary<string, object> { ["t_user_skill"] = user.Table("t_user_skill") };
            _routes["/skill/composite"] = SkillComposite;
            _routes["/skill/sell"] = SkillSell;
            _routes["/material/index"] = (user, req) => new Dictionary<string, object> { ["t_user_material"] = user.Table("t_user_material") };
            _routes["/material/sell"] = MaterialSell;
            _routes["/material/composite"] = MaterialComposite;
            _routes["/smith/index"] = (user, req) => { RepairsDone(user); return new Dictionary<string, object> { ["t_user"] = TUser(user), ["t_user_equip"] = user.Table("t_user_equip") }; };
            _routes["/smith/invest"] = SmithInvest;
            _routes["/smith/repair"] = SmithRepair;
            _routes["/smith/receive"] = SmithReceive;
            _routes["/smith/quick"] = SmithQuick;
            _routes["/smith/employ"] = SmithEmploy;
            _routes["/smith/buy"] = SmithBuy;
        }

        // ---- rows ----

        Dictionary<string, object> MEquip(int equipId) => Master("SELECT * FROM m_equip WHERE id = $1", equipId).FirstOrDefault();

        static Dictionary<string, object> UserEquip(User user, long id) => id <= 0 ? null : user.Table("t_user_equip").FirstOrDefault(r => Convert.ToInt64(r["id"]) == id);

        static List<Dictionary<string, object>> Slots(User user, long equipId) =>
            user.Table("t_user_equip_slot").Where(s => Convert.ToInt64(s["user_equip_id"]) == equipId).OrderBy(s => I(s, "no")).ToList();

        /// <summary>The equip's level from its exp (m_equip_lv of its lv_pattern).</summary>
        int EquipLv(Dictionary<string, object> mEquip, int exp)
        {
            var lv = Master("SELECT lv FROM m_equip_lv WHERE pattern = $1 AND min_exp <= $2 AND max_exp >= $2", I(mEquip, "lv_pattern"), exp).FirstOrDefault()
                ?? Master("SELECT lv FROM m_equip_lv WHERE pattern = $1 ORDER BY lv DESC LIMIT 1", I(mEquip, "lv_pattern")).First();
            return I(lv, "lv");
        }

        /// <summary>The exp at which the equip reaches its max level: a power-up adds no exp beyond it.</summary>
        int MaxExp(Dictionary<string, object> mEquip)
        {
            var row = Master("SELECT min_exp FROM m_equip_lv WHERE pattern = $1 AND lv <= $2 ORDER BY lv DESC LIMIT 1", I(mEquip, "lv_pattern"), I(mEquip, "max_lv")).FirstOrDefault();
            return row != null ? I(row, "min_exp") : 0;
        }

        /// <summary>A new equip of the user: full durability and the master's default slots (numbers below 5).</summary>
        public Dictionary<string, object> AddEquip(User user, int equipId, int positionId = 0)
        {
            var m = MEquip(equipId);
            var row = new Dictionary<string, object>
            {
                ["id"] = (long)user.NextRowId++, ["user_id"] = user.Id, ["position_id"] = positionId, ["equip_type"] = I(m, "type"), ["equip_id"] = equipId,
                ["exp"] = 0, ["durability"] = I(m, "durability"), ["powerup_count"] = 0, ["powerup_hp"] = 0, ["powerup_atk"] = 0, ["powerup_def"] = 0,
                ["powerup_spell_atk"] = 0, ["powerup_spell_def"] = 0, ["powerup_avoid"] = 0, ["powerup_critical"] = 0, ["powerup_durability"] = 0, ["repaired_at"] = "",
            };
            user.Table("t_user_equip").Add(row);
            AddDefaultSlots(user, (long)row["id"], equipId);
            return row;
        }

        void AddDefaultSlots(User user, long userEquipId, int equipId)
        {
            var have = Slots(user, userEquipId).Select(s => I(s, "no")).ToHashSet();
            foreach (var slot in Master("SELECT * FROM m_equip_slot_default WHERE equip_id = $1 AND no < 5 ORDER BY no", equipId))
                if (!have.Contains(I(slot, "no")))
                    user.Table("t_user_equip_slot").Add(new Dictionary<string, object>
                    {
                        ["user_equip_id"] = userEquipId, ["no"] = I(slot, "no"), ["active_flag"] = I(slot, "active_flag"), ["skill_id"] = I(slot, "skill_id"), ["lv"] = I(slot, "lv"),
                    });
        }

        /// <summary>Adds (or with a negative num takes) materials; a row at 0 is dropped.</summary>
        public static void AddMaterial(User user, int materialId, int num)
        {
            var rows = user.Table("t_user_material");
            var row = rows.FirstOrDefault(r => I(r, "material_id") == materialId);
            string now = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss");
            if (row == null)
            {
                if (num <= 0) return;
                rows.Add(row = new Dictionary<string, object> { ["id"] = (long)user.NextRowId++, ["user_id"] = user.Id, ["material_id"] = materialId, ["num"] = 0, ["created_at"] = now });
            }
            row["num"] = I(row, "num") + num;
            row["updated_at"] = now;
            if (I(row, "num") <= 0) rows.Remove(row);
        }

        static int Held(User user, int materialId) => user.Table("t_user_material").Where(r => I(r, "material_id") == materialId).Sum(r => I(r, "num"));

        /// <summary>Adds (or takes) crystals of a skill at a level; a row at 0 is dropped.</summary>
        public static void AddSkill(User user, int skillId, int lv, int num)
        {
            var rows = user.Table("t_user_skill");
            var row = rows.FirstOrDefault(r => I(r, "skill_id") == skillId && I(r, "lv") == lv);
            if (row == null)
            {
                if (num <= 0) return;
                rows.Add(row = new Dictionary<string, object> { ["user_id"] = user.Id, ["skill_id"] = skillId, ["lv"] = lv, ["num"] = 0 });
            }
            row["num"] = I(row, "num") + num;
            if (I(row, "num") <= 0) rows.Remove(row);
        }

        static int SkillHeld(User user, int skillId, int lv) => user.Table("t_user_skill").Where(r => I(r, "skill_id") == skillId && I(r, "lv") == lv).Sum(r => I(r, "num"));

        /// <summary>The pairs of a JSON object ("id": num), or none when it is missing or not an object.</summary>
        static List<(int key, JsonElement value)> Pairs(JsonElement req, string name)
        {
            var pairs = new List<(int, JsonElement)>();
            if (req.ValueKind == JsonValueKind.Object && req.TryGetProperty(name, out var obj) && obj.ValueKind == JsonValueKind.Object)
                foreach (var p in obj.EnumerateObject())
                    if (int.TryParse(p.Name, out int key)) pairs.Add((key, p.Value));
            return pairs;
        }

        static int Num(JsonElement v) => v.ValueKind == JsonValueKind.Number ? v.GetInt32() : int.TryParse(v.ToString(), out int n) ? n : 0;

        Dictionary<string, object> EquipReply(User user) => new Dictionary<string, object>
        {
            ["t_user"] = TUser(user), ["t_user_equip"] = user.Table("t_user_equip"), ["t_user_equip_slot"] = user.Table("t_user_equip_slot"),
            ["t_user_skill"] = user.Table("t_user_skill"), ["t_user_material"] = user.Table("t_user_material"), ["t_user_status"] = TUserStatus(user),
        };

        // ---- equipment change ----

        object EquipIndex(User user, JsonElement req)
        {
            int equipped = Int(req, "equipped"), category = Int(req, "category");
            var equips = user.Table("t_user_equip").Where(e => (equipped == 0 || I(e, "position_id") > 0)
                && (category == 0 || I(e, "equip_id").ToString()[0] - '0' == category)).ToList();
            var ids = equips.Select(e => Convert.ToInt64(e["id"])).ToHashSet();
            return new Dictionary<string, object> { ["t_user_equip"] = equips, ["t_user_equip_slot"] = user.Table("t_user_equip_slot").Where(s => ids.Contains(Convert.ToInt64(s["user_equip_id"]))).ToList() };
        }

        /// <summary>The kind of equip a position takes: 1 and 2 weapons, 3 and 13 heads, 4 and 14 bodies (the id's first digit).</summary>
        static int PositionKind(int position) => position <= 2 ? 1 : position == 3 || position == 13 ? 2 : 3;

        /// <summary>/equip/change: each position's user equip (0 leaves 2, 3, 4, 13, 14 empty; the main weapon is
        /// always worn), the kinds fitting, no equip twice, the worn cost within the level's m_user_lv_params.cost. A dress
        /// (13, 14: the look worn over the head and body) equal to the worn piece is no dress, as the outfit screen's release sends it.</summary>
        object EquipChange(User user, JsonElement req)
        {
            var wanted = new Dictionary<int, long>();
            foreach (var (position, value) in Pairs(req, "equip_list"))
                if (new[] { 1, 2, 3, 4, 13, 14 }.Contains(position)) wanted[position] = value.ValueKind == JsonValueKind.Number ? value.GetInt64() : 0;
            foreach (int dress in new[] { 13, 14 })
                if (wanted.TryGetValue(dress, out long d) && wanted.TryGetValue(dress - 10, out long worn) && d == worn) wanted[dress] = 0;
            if (!wanted.TryGetValue(1, out long main) || UserEquip(user, main) == null) return Fail(ErrorEquipInvalid, "no main weapon");
            int cost = 0;
            foreach (var pair in wanted.Where(p => p.Value != 0))
            {
                var e = UserEquip(user, pair.Value);
                if (e == null || I(e, "equip_id").ToString()[0] - '0' != PositionKind(pair.Key)) return Fail(ErrorEquipInvalid, "equip " + pair.Value + " does not fit position " + pair.Key);
                if (pair.Key <= 4) cost += I(MEquip(I(e, "equip_id")), "cost");
            }
            if (wanted.Values.Where(v => v != 0).GroupBy(v => v).Any(g => g.Count() > 1)) return Fail(ErrorEquipInvalid, "an equip in two positions");
            if (cost > UserCost(user)) return Fail(ErrorEquipCostOver, "cost " + cost + " over " + UserCost(user));
            foreach (var e in user.Table("t_user_equip")) e["position_id"] = 0;
            foreach (var pair in wanted.Where(p => p.Value != 0)) UserEquip(user, pair.Value)["position_id"] = pair.Key;
            return EquipReply(user);
        }

        /// <summary>The cost the user's level may wear (m_user_lv by exp, then m_user_lv_params).</summary>
        int UserCost(User user)
        {
            var lv = Master("SELECT lv FROM m_user_lv WHERE min_exp <= $1 AND max_exp >= $1", user.Exp).FirstOrDefault();
            var p = Master("SELECT cost FROM m_user_lv_params WHERE lv = $1", lv != null ? I(lv, "lv") : 1).FirstOrDefault();
            return p != null ? I(p, "cost") : 0;
        }

        /// <summary>/equip/remove: takes a worn equip off (the main weapon stays).</summary>
        object EquipRemove(User user, JsonElement req)
        {
            var e = UserEquip(user, Int(req, "user_equip_id"));
            if (e == null || I(e, "position_id") == 0 || I(e, "position_id") == 1) return Fail(ErrorEquipInvalid, "not a worn equip that can come off");
            e["position_id"] = 0;
            return EquipReply(user);
        }

        // ---- power-up ----

        static readonly string[] JewelParams = { "", "hp", "atk", "def", "spell_atk", "spell_def", "avoid", "critical" };

        /// <summary>/equip/powerup: one material at a time, as the screen sends it. A stone adds exp (num × exp, × the
        /// term's stone_coefficient % where its param_1 is the equip's type) up to the max level and costs equip cost ×
        /// gold_powerup × num; a jewel adds param_2 to the param param_1 names per jewel (up to m_equip_powerup_max), one
        /// powerup_count each, for the m_equip_powerup_jewel_cost gold of each count reached. type: the param raised (0 exp).</summary>
        object EquipPowerUp(User user, JsonElement req)
        {
            var e = UserEquip(user, Int(req, "user_equip_id"));
            var list = Pairs(req, "material_list").Select(p => (id: p.key, num: Num(p.value))).Where(p => p.num > 0).ToList();
            if (e == null || list.Count == 0) return Fail(ErrorEquipInvalid, "no equip or no material chosen");
            var m = MEquip(I(e, "equip_id"));
            int gold = 0, exp = 0, jewels = 0, type = 0;
            var term = Master("SELECT * FROM m_equip_powerup_term WHERE id = 1").FirstOrDefault();
            foreach (var (id, num) in list)
            {
                var mat = Master("SELECT * FROM m_material WHERE id = $1", id).FirstOrDefault();
                if (mat == null || Held(user, id) < num) return Fail(ErrorEquipInvalid, "material " + id + " not held");
                if (I(mat, "type") == 3)
                {
                    for (int count = I(e, "powerup_count") + jewels + 1; count <= I(e, "powerup_count") + jewels + num; count++)
                        gold += I(Master("SELECT gold FROM m_equip_powerup_jewel_cost WHERE count = $1", count).FirstOrDefault() ?? new Dictionary<string, object>(), "gold");
                    jewels += num;
                    type = I(mat, "param_1");
                }
                else
                {
                    int add = I(mat, "exp") * num;
                    if (I(mat, "param_1") == I(e, "equip_id") / 1000000 && term != null) add = (int)(add * (I(term, "stone_coefficient") / 100f));
                    exp += add;
                    gold += I(m, "cost") * I(mat, "gold_powerup") * num;
                }
            }
            if (I(e, "powerup_count") + jewels > I(m, "powerup_count")) return Fail(ErrorJewelLimit, "no jewel uses left");
            if (gold > user.Gold) return Fail(ErrorPowerUpGold, "gold " + gold + " over " + user.Gold);
            user.Gold -= gold;
            foreach (var (id, num) in list)
            {
                AddMaterial(user, id, -num);
                var mat = Master("SELECT * FROM m_material WHERE id = $1", id).First();
                if (I(mat, "type") != 3) continue;
                int param = I(mat, "param_1");
                if (param <= 0 || param >= JewelParams.Length) continue;
                string key = "powerup_" + JewelParams[param];
                var max = Master("SELECT * FROM m_equip_powerup_max WHERE id = 1").FirstOrDefault();
                int cap = max != null ? I(max, JewelParams[param]) : int.MaxValue;
                e[key] = Math.Min(cap, I(e, key) + I(mat, "param_2") * num);
            }
            e["powerup_count"] = I(e, "powerup_count") + jewels;
            e["exp"] = Math.Min(MaxExp(m), I(e, "exp") + exp);
            var reply = EquipReply(user);
            reply["type"] = type;
            return reply;
        }

        // ---- evolution ----

        /// <summary>/equip/evolution: an equip at its max level with its m_equip_evolution materials and max_lv × 100
        /// gold becomes the evolution's equip at level 1, at full durability, keeping its slots and gaining the new
        /// equip's further default slots.</summary>
        object EquipEvolution(User user, JsonElement req)
        {
            var e = UserEquip(user, Int(req, "user_equip_id"));
            if (e == null) return Fail(ErrorEquipInvalid, "no such equip");
            var m = MEquip(I(e, "equip_id"));
            var evolution = Master("SELECT * FROM m_equip_evolution WHERE id = $1", I(m, "evolution_id")).FirstOrDefault();
            if (I(m, "evolution_id") == 0 || evolution == null) return Fail(ErrorEvolution, "the equip does not evolve");
            if (EquipLv(m, I(e, "exp")) < I(m, "max_lv")) return Fail(ErrorEvolution, "below the max level");
            int gold = I(m, "max_lv") * 100;
            var materials = Master("SELECT * FROM m_equip_evolution_material WHERE pattern = $1", I(evolution, "material_pattern"));
            if (gold > user.Gold || materials.Any(r => Held(user, I(r, "material_id")) < I(r, "num"))) return Fail(ErrorEvolution, "gold or materials short");
            user.Gold -= gold;
            foreach (var r in materials) AddMaterial(user, I(r, "material_id"), -I(r, "num"));
            int next = I(evolution, "equip_id");
            var nm = MEquip(next);
            e["equip_id"] = next;
            e["equip_type"] = I(nm, "type");
            e["exp"] = 0;
            e["durability"] = I(nm, "durability");
            e["repaired_at"] = "";
            AddDefaultSlots(user, Convert.ToInt64(e["id"]), next);
            var reply = EquipReply(user);
            reply["achievement_result"] = new int[0];
            return reply;
        }

        // ---- resolution ----

        /// <summary>/equip/resolution: equips not worn break into their m_equip_resolution materials (type 1 rows at the
        /// max level, type 0 below); the crystals in their passive slots go back to the user.</summary>
        object EquipResolution(User user, JsonElement req)
        {
            var ids = new List<long>();
            if (req.ValueKind == JsonValueKind.Object && req.TryGetProperty("equip_list", out var list) && list.ValueKind == JsonValueKind.Array)
                ids.AddRange(list.EnumerateArray().Select(v => v.ValueKind == JsonValueKind.Number ? v.GetInt64() : 0));
            if (ids.Count == 0) return Fail(ErrorEquipInvalid, "nothing chosen");
            var equips = ids.Distinct().Select(id => UserEquip(user, id)).ToList();
            if (equips.Any(x => x == null)) return Fail(ErrorEquipInvalid, "no such equip");
            if (equips.Any(x => I(x, "position_id") > 0)) return Fail(ErrorResolutionEquipped, "a worn equip cannot be resolved");
            foreach (var e in equips)
            {
                var m = MEquip(I(e, "equip_id"));
                int type = EquipLv(m, I(e, "exp")) >= I(m, "max_lv") ? 1 : 0;
                foreach (var r in Master("SELECT * FROM m_equip_resolution WHERE equip_id = $1 AND type = $2", I(e, "equip_id"), type))
                    AddMaterial(user, I(r, "material_id"), I(r, "num"));
                long id = Convert.ToInt64(e["id"]);
                foreach (var slot in Slots(user, id))
                {
                    if (I(slot, "active_flag") != 1 && I(slot, "skill_id") > 0) AddSkill(user, I(slot, "skill_id"), I(slot, "lv"), 1);
                    user.Table("t_user_equip_slot").Remove(slot);
                }
                user.Table("t_user_equip").Remove(e);
            }
            return EquipReply(user);
        }

        // ---- skills ----

        /// <summary>/equip/slot: sets a held crystal into a slot of the equip (skill 0: empties it). The crystal that was
        /// there is lost, or comes back to the user for one core stone when swap is "true". An active slot takes active
        /// skills only, a passive slot passive ones.</summary>
        object EquipSlot(User user, JsonElement req)
        {
            long equipId = Int(req, "user_equip_id");
            var e = UserEquip(user, equipId);
            var pair = Pairs(req, "slot_list").FirstOrDefault();
            if (e == null || pair.value.ValueKind != JsonValueKind.Object) return Fail(ErrorEquipInvalid, "no equip or no slot chosen");
            var slot = Slots(user, equipId).FirstOrDefault(s => I(s, "no") == pair.key);
            if (slot == null) return Fail(ErrorNoSuchSlot, "the equip has no slot " + pair.key);
            var set = pair.value.EnumerateObject().FirstOrDefault();
            int skillId = int.TryParse(set.Name, out int parsedId) ? parsedId : 0, lv = Num(set.Value);
            bool swap = Str(req, "swap") == "true";
            if (skillId != 0)
            {
                var skill = Master("SELECT * FROM m_skill WHERE id = $1", skillId).FirstOrDefault();
                if (skill == null || SkillHeld(user, skillId, lv) < 1) return Fail(ErrorEquipInvalid, "skill not held");
                if ((I(slot, "active_flag") == 1) != (I(skill, "active_flag") == 1)) return Fail(ErrorEquipInvalid, "the skill does not fit the slot");
            }
            if (swap && I(slot, "skill_id") > 0)
            {
                if (user.Dia < 1) return Fail(ErrorSmithDia, "no core stone");
                user.Dia -= 1;
                AddSkill(user, I(slot, "skill_id"), I(slot, "lv"), 1);
            }
            if (skillId != 0) AddSkill(user, skillId, lv, -1);
            slot["skill_id"] = skillId;
            slot["lv"] = skillId != 0 ? lv : 0;
            return EquipReply(user);
        }

        /// <summary>/skill/composite: the target (a slot's skill, or a held crystal) takes the material crystals; each
        /// m_material_composite_skill row met raises it one level (to its max_lv). Gold: material lv × the term's gold × num.</summary>
        object SkillComposite(User user, JsonElement req)
        {
            int targetId = Int(req, "target_skill_id"), targetLv = Int(req, "target_skill_lv");
            long slotEquip = 0;
            int slotNo = 0;
            if (req.TryGetProperty("slot", out var slotReq) && slotReq.ValueKind == JsonValueKind.Object) { slotEquip = Int(slotReq, "user_equip_id"); slotNo = Int(slotReq, "no"); }
            var materials = new List<(int id, int lv, int num)>();
            if (req.TryGetProperty("skills", out var skills) && skills.ValueKind == JsonValueKind.Array)
                materials.AddRange(skills.EnumerateArray().Select(s => (Int(s, "id"), Int(s, "lv"), Int(s, "num"))).Where(s => s.Item3 > 0));
            var target = Master("SELECT * FROM m_skill WHERE id = $1", targetId).FirstOrDefault();
            Dictionary<string, object> slot = null;
            if (slotEquip != 0)
            {
                slot = Slots(user, slotEquip).FirstOrDefault(s => I(s, "no") == slotNo && I(s, "skill_id") == targetId && I(s, "lv") == targetLv);
                if (slot == null) return Fail(ErrorEquipInvalid, "no such slot skill");
            }
            else if (SkillHeld(user, targetId, targetLv) < 1) return Fail(ErrorEquipInvalid, "target skill not held");
            if (target == null || materials.Count == 0) return Fail(ErrorEquipInvalid, "nothing chosen");
            if (targetLv >= I(target, "max_lv")) return Fail(ErrorSkillMaxLv, "the skill is at its max level");
            foreach (var group in materials.GroupBy(x => (x.id, x.lv)))
                if (SkillHeld(user, group.Key.id, group.Key.lv) - (slot == null && group.Key.id == targetId && group.Key.lv == targetLv ? 1 : 0) < group.Sum(x => x.num))
                    return Fail(ErrorEquipInvalid, "material skill not held");
            var term = Master("SELECT * FROM m_material_composite_term WHERE from_at <= $1 AND to_at > $1", DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss")).FirstOrDefault()
                ?? Master("SELECT * FROM m_material_composite_term WHERE id = 1").FirstOrDefault();
            int gold = materials.Sum(x => x.lv * I(term, "gold") * x.num);
            if (gold > user.Gold) return Fail(ErrorSkillGold, "gold " + gold + " over " + user.Gold);
            int lv = targetLv;
            foreach (var (id, mlv, num) in materials)
                for (int left = num; lv < I(target, "max_lv");)
                {
                    var row = Master("SELECT * FROM m_material_composite_skill WHERE base_skill_id = $1 AND base_skill_lv = $2 AND skill_id = $3 AND lv = $4", targetId, lv, id, mlv).FirstOrDefault();
                    if (row == null || left < I(row, "num")) break;
                    left -= I(row, "num");
                    lv++;
                }
            user.Gold -= gold;
            foreach (var (id, mlv, num) in materials) AddSkill(user, id, mlv, -num);
            if (slot != null) slot["lv"] = lv;
            else { AddSkill(user, targetId, targetLv, -1); AddSkill(user, targetId, lv, 1); }
            return EquipReply(user);
        }

        /// <summary>/skill/sell: {"skill_id":{"lv":num}}: each crystal sells for its m_skill.gold.</summary>
        object SkillSell(User user, JsonElement req)
        {
            var sales = new List<(int id, int lv, int num)>();
            foreach (var (id, lvs) in Pairs(req, "skill_list"))
                if (lvs.ValueKind == JsonValueKind.Object)
                    foreach (var p in lvs.EnumerateObject()) sales.Add((id, int.TryParse(p.Name, out int lv) ? lv : 0, Num(p.Value)));
            sales.RemoveAll(s => s.num <= 0);
            if (sales.Count == 0) return Fail(ErrorEquipInvalid, "nothing chosen");
            if (sales.Any(s => SkillHeld(user, s.id, s.lv) < s.num)) return Fail(ErrorEquipInvalid, "skill not held");
            foreach (var (id, lv, num) in sales)
            {
                user.Gold += I(Master("SELECT gold FROM m_skill WHERE id = $1", id).First(), "gold") * num;
                AddSkill(user, id, lv, -num);
            }
            return new Dictionary<string, object> { ["t_user"] = TUser(user), ["t_user_skill"] = user.Table("t_user_skill") };
        }

        // ---- materials ----

        /// <summary>/material/sell: each material sells for its m_material.gold (as the confirm dialog shows); non_delete ones not.</summary>
        object MaterialSell(User user, JsonElement req)
        {
            var list = Pairs(req, "material_list").Select(p => (id: p.key, num: Num(p.value))).Where(p => p.num > 0).ToList();
            if (list.Count == 0) return Fail(ErrorEquipInvalid, "nothing chosen");
            var rows = list.Select(p => Master("SELECT * FROM m_material WHERE id = $1", p.id).FirstOrDefault()).ToList();
            if (rows.Any(r => r == null || I(r, "non_delete") == 1) || list.Any(p => Held(user, p.id) < p.num)) return Fail(ErrorEquipInvalid, "material not held or not for sale");
            for (int i = 0; i < list.Count; i++)
            {
                user.Gold += I(rows[i], "gold") * list[i].num;
                AddMaterial(user, list[i].id, -list[i].num);
            }
            return new Dictionary<string, object> { ["t_user"] = TUser(user), ["t_user_material"] = user.Table("t_user_material"), ["achievement_result"] = new int[0] };
        }

        /// <summary>/material/composite: one material_id made from its m_material_composite_jewel ingredients and gold.</summary>
        object MaterialComposite(User user, JsonElement req)
        {
            var recipe = Master("SELECT * FROM m_material_composite_jewel WHERE base_materila_id = $1", Int(req, "material_id"));
            if (recipe.Count == 0) return Fail(ErrorEquipInvalid, "nothing chosen or no recipe");
            int gold = recipe.Sum(r => I(r, "gold"));
            if (recipe.Any(r => Held(user, I(r, "material_id")) < I(r, "num")) || gold > user.Gold) return Fail(ErrorEquipInvalid, "materials or gold short");
            user.Gold -= gold;
            foreach (var r in recipe) AddMaterial(user, I(r, "material_id"), -I(r, "num"));
            AddMaterial(user, Int(req, "material_id"), 1);
            return new Dictionary<string, object> { ["t_user"] = TUser(user), ["t_user_material"] = user.Table("t_user_material") };
        }

        // ---- blacksmith ----

        /// <summary>/smith/invest: the m_smith_invest gold of the smith's level raises it by one (gold 0: the top level).</summary>
        object SmithInvest(User user, JsonElement req)
        {
            var row = Master("SELECT * FROM m_smith_invest WHERE lv = $1", user.SmithLv).FirstOrDefault();
            if (row == null || I(row, "gold") == 0) return Fail(ErrorSmithGold, "the smith is at its top level");
            if (user.Gold < I(row, "gold")) return Fail(ErrorSmithGold, "gold short");
            user.Gold -= I(row, "gold");
            user.SmithLv++;
            return new Dictionary<string, object> { ["t_user"] = TUser(user) };
        }

        const string RepairTimeFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>Repairs give one durability a minute since repaired_at (local time, as the client reads it).</summary>
        int RepairMinutes(Dictionary<string, object> e) =>
            e.TryGetValue("repaired_at", out var at) && at is string s && s.Length > 0 ? (int)(DateTime.Now - DateTime.ParseExact(s, RepairTimeFormat, null)).TotalMinutes : -1;

        bool Repairing(Dictionary<string, object> e) => RepairMinutes(e) >= 0;

        /// <summary>Whether the equip's repair has run its time (durability + minutes reaching the master's durability).</summary>
        bool RepairDue(Dictionary<string, object> e) => Repairing(e) && I(e, "durability") + RepairMinutes(e) >= I(MEquip(I(e, "equip_id")), "durability");

        void Repaired(Dictionary<string, object> e)
        {
            e["durability"] = I(MEquip(I(e, "equip_id")), "durability");
            e["repaired_at"] = "";
        }

        /// <summary>The repairs that have run their time are taken in.</summary>
        void RepairsDone(User user)
        {
            foreach (var e in user.Table("t_user_equip").Where(RepairDue).ToList()) Repaired(e);
        }

        /// <summary>/smith/repair: an equip below its durability, not repairing, starts a repair.</summary>
        object SmithRepair(User user, JsonElement req)
        {
            var e = UserEquip(user, Int(req, "user_equip_id"));
            if (e == null) return Fail(ErrorEquipInvalid, "no such equip");
            if (I(e, "durability") >= I(MEquip(I(e, "equip_id")), "durability") || Repairing(e)) return Fail(ErrorSmithRepair, "nothing to repair");
            e["repaired_at"] = DateTime.Now.ToString(RepairTimeFormat);
            return new Dictionary<string, object> { ["t_user_equip"] = user.Table("t_user_equip") };
        }

        /// <summary>/smith/receive: a repair whose time has run gives the equip back at full durability.</summary>
        object SmithReceive(User user, JsonElement req)
        {
            var e = UserEquip(user, Int(req, "user_equip_id"));
            if (e == null || !RepairDue(e)) return Fail(ErrorSmithRepair, "no repair done");
            Repaired(e);
            return new Dictionary<string, object> { ["t_user_equip"] = user.Table("t_user_equip") };
        }

        /// <summary>/smith/quick: a repairing equip finished at once for one quick-repair item (the m_smith_product_term
        /// row paid in core stones names it).</summary>
        object SmithQuick(User user, JsonElement req)
        {
            var e = UserEquip(user, Int(req, "user_equip_id"));
            if (e == null || !Repairing(e)) return Fail(ErrorSmithRepair, "not repairing");
            var product = Master("SELECT * FROM m_smith_product_term WHERE pay_commodity_type = 3 ORDER BY id LIMIT 1").FirstOrDefault();
            var item = product == null ? null : user.Table("t_user_item").FirstOrDefault(r => I(r, "item_id") == I(product, "commodity_id") && I(r, "num") > 0);
            if (item == null) return Fail(ErrorSmithRepair, "no quick-repair item");
            item["num"] = I(item, "num") - 1;
            Repaired(e);
            return new Dictionary<string, object> { ["t_user_equip"] = user.Table("t_user_equip"), ["t_user_item"] = user.Table("t_user_item") };
        }

        /// <summary>/smith/employ: one more smith for the m_smith_employ core stones of that head count.</summary>
        object SmithEmploy(User user, JsonElement req)
        {
            var row = Master("SELECT * FROM m_smith_employ WHERE persons = $1", user.Smiths + 1).FirstOrDefault();
            if (row == null) return Fail(ErrorSmithLv, "no more smiths");
            if (user.Dia < I(row, "commodity_num")) return Fail(ErrorSmithDia, "core stones short");
            user.Dia -= I(row, "commodity_num");
            user.Smiths++;
            return new Dictionary<string, object> { ["t_user"] = TUser(user) };
        }

        /// <summary>/smith/buy: num of a product the smith's level offers, paid in gold (2) or core stones (3).</summary>
        object SmithBuy(User user, JsonElement req)
        {
            var row = Master("SELECT * FROM m_smith_product_term WHERE id = $1", Int(req, "smith_product_term_id")).FirstOrDefault();
            int num = Int(req, "num");
            if (row == null || num <= 0) return Fail(ErrorEquipInvalid, "no such product");
            if (I(row, "lv") > user.SmithLv) return Fail(ErrorSmithLv, "above the smith's level");
            int price = I(row, "pay_commodity_num") * num;
            if (I(row, "pay_commodity_type") == 3) { if (user.Dia < price) return Fail(ErrorSmithDia, "core stones short"); user.Dia -= price; }
            else { if (user.Gold < price) return Fail(ErrorSmithGold, "gold short"); user.Gold -= price; }
            var items = user.Table("t_user_item");
            var item = items.FirstOrDefault(r => I(r, "item_id") == I(row, "commodity_id"));
            if (item == null) items.Add(item = new Dictionary<string, object> { ["user_id"] = user.Id, ["item_id"] = I(row, "commodity_id"), ["num"] = 0 });
            item["num"] = I(item, "num") + I(row, "commodity_num") * num;
            return new Dictionary<string, object> { ["t_user"] = TUser(user), ["t_user_item"] = items };
        }
    }
}
