// Stand-in for the game server: the tutorial's routes.
using System;
using System.Collections.Generic;
using System.Linq;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>A tutorial path answering as the plain route (looked up when called); a success moves the status on
        /// where it stands at one of the given steps, and the reply's user row shows the new status.</summary>
        void TutorialVariant(string path, string plain, params (int from, int to)[] moves)
        {
            _routes[path] = (user, req) =>
            {
                if (!_routes.TryGetValue(plain, out Route route)) return Fail(ErrorUnknownPath, "unknown path " + path);
                object result = route(user, req);
                if (result is ErrorReply) return result;
                foreach (var (from, to) in moves)
                    if (user.Tutorial == from) { user.Tutorial = to; break; }
                if (result is Dictionary<string, object> reply && reply.ContainsKey("t_user")) reply["t_user"] = TUser(user);
                return result;
            };
        }

        /// <summary>What a new character starts with (m_user_init row id): its weapons and armour worn (main 1, sub 2,
        /// head 3, body 4), its exp, gold and stones, and a weapon-skill row for each weapon type with no points yet, in the
        /// order the exercise hall reads them (11 sword, 12 spear, 13 knuckle, 14 hammer, 15 staff). A character that already
        /// holds equipment (one remade) keeps it.</summary>
        public void GiveUserInit(User user, int id)
        {
            if (user.Table("t_user_equip").Count > 0) return;
            for (int type = 11; type <= 15; type++)
                user.Table("t_user_weapon_skill").Add(new Dictionary<string, object> { ["user_id"] = user.Id, ["type"] = type, ["point"] = 0, ["max_lv"] = 1, ["received_lv"] = 0 });
            var init = Master("SELECT * FROM m_user_init WHERE id = $1", id).FirstOrDefault();
            if (init == null) return;
            foreach (var (column, position) in new[] { ("main_equip", 1), ("sub_equip", 2), ("head_equip", 3), ("body_equip", 4) })
                if (I(init, column) != 0) AddEquip(user, I(init, column), position);
            user.Exp += I(init, "exp");
            user.Gold += I(init, "gold");
            user.Dia += I(init, "dia");
        }

        partial void AddTutorialRoutes()
        {
            _routes["/tutorial/prologue"] = (user, req) => new Dictionary<string, object> { ["t_user"] = TUser(user) };
            _routes["/tutorial/resume"] = (user, req) =>
            {
                user.Tutorial = Math.Max(user.Tutorial, Int(req, "point"));
                return new Dictionary<string, object> { ["t_user"] = TUser(user) };
            };
            // The three-years story has been seen: the town part of the tutorial begins (TutorialStep.afterThreeYears).
            _routes["/tutorial/threeyears"] = (user, req) =>
            {
                if (user.Tutorial < 4) return Fail(ErrorTutorialDone, "not at the three-years story", user.Tutorial);
                if (user.Tutorial != 999) user.Tutorial = Math.Max(user.Tutorial, 5);
                return new Dictionary<string, object> { ["t_user"] = TUser(user), ["t_user_equip"] = user.Table("t_user_equip"), ["t_user_equip_slot"] = user.Table("t_user_equip_slot"), ["t_user_skill"] = user.Table("t_user_skill") };
            };
            // The town part's requests: a tutorial user's quest, map, battle, equipment, soul and gacha requests go to the
            // tutorial paths; each answers as its plain route and moves the status on from the step it belongs to (TutorialStep).
            TutorialVariant("/tutorial/quest/start", "/quest/start");
            TutorialVariant("/tutorial/map/start", "/map/start");
            TutorialVariant("/tutorial/battle/start", "/battle/start");
            TutorialVariant("/tutorial/battle/end", "/battle/end");
            TutorialVariant("/tutorial/quest/end", "/quest/end", (5, 6), (8, 9), (10, 11), (12, 13));
            TutorialVariant("/tutorial/equip/resolution", "/equip/resolution", (6, 7));
            TutorialVariant("/tutorial/equip/powerup", "/equip/powerup", (7, 8));
            TutorialVariant("/tutorial/equip/change", "/equip/change", (9, 10));
            TutorialVariant("/tutorial/equip/evolution", "/equip/evolution", (11, 12));
            TutorialVariant("/tutorial/equip/slot", "/equip/slot", (13, 14));
            TutorialVariant("/tutorial/skill/composite", "/skill/composite", (14, 15));
            // The tutorial's draw (Panel_Gacha's tab 0 at TutorialStep.skillCompose, paid by the stones the town's guide gives for
            // it): one equip of m_admin_tutorial_gacha_rand by rate, given as a gacha gives it; the tutorial is then over.
            _routes["/tutorial/epilogue"] = (user, req) =>
            {
                if (user.Tutorial != 15) return Fail(ErrorTutorialDone, "not at the tutorial's draw", user.Tutorial);
                var drawn = Pick(Master("SELECT * FROM m_admin_tutorial_gacha_rand"));
                if (drawn == null) return Fail(ErrorGachaTerm, "no tutorial draw");
                int equipId = I(drawn, "equip_id");
                bool boxed = !Give(user, 14, equipId, 1, out var equip);
                if (boxed) Box(user, 14, equipId, 1, "Gacha");
                user.Tutorial = 16;
                var result = Tables(user, "t_user_equip", "t_user_equip_slot", "t_user_present", "t_user_gacha_ticket");
                // The reply's user row shows the tutorial's last step (TutorialStep.done), on which the town closes it (the entrance
                // dialog, the whole menu, the town's room); the user is past the tutorial from here on: a later start goes to the town.
                user.Tutorial = 999;
                result["gacha_result"] = new[] { new Dictionary<string, object> { ["type"] = 14, ["id"] = equipId, ["num"] = 1, ["user_equip_id"] = equip == null ? 0L : equip["id"], ["present_box"] = boxed ? "true" : "false" } };
                return result;
            };
            _routes["/tutorial/index/2"] = (user, req) =>
            {
                user.Tutorial = Math.Max(user.Tutorial, 4);
                return new Dictionary<string, object> { ["t_user"] = TUser(user), ["t_user_equip"] = user.Table("t_user_equip"), ["t_user_equip_slot"] = user.Table("t_user_equip_slot") };
            };
            _routes["/tutorial/skip"] = (user, req) =>
            {
                user.Tutorial = 999;
                user.Skip = 1;
                var result = new Dictionary<string, object> { ["t_user"] = TUser(user) };
                foreach (string table in new[] { "t_user_equip", "t_user_equip_slot", "t_user_skill", "t_user_weapon_skill", "t_user_material", "t_user_item", "t_user_multibattle_points", "t_user_quest" })
                    result[table] = user.Table(table);
                return result;
            };
        }
    }
}
