// Stand-in for the game server: the tutorial's routes.
using System;
using System.Collections.Generic;

namespace GameServer
{
    public partial class Server
    {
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
                if (user.Tutorial < 4 || user.Tutorial == 999) return Fail(ErrorTutorialDone, "not at the three-years story", user.Tutorial);
                user.Tutorial = Math.Max(user.Tutorial, 5);
                return new Dictionary<string, object> { ["t_user"] = TUser(user), ["t_user_equip"] = user.Table("t_user_equip"), ["t_user_equip_slot"] = user.Table("t_user_equip_slot"), ["t_user_skill"] = user.Table("t_user_skill") };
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
