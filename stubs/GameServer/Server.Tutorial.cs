// Stand-in for the game server: the tutorial's routes.
using System;
using System.Collections.Generic;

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
            TutorialVariant("/tutorial/epilogue", "/gacha/lot", (15, 16));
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
