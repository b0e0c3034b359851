// Stand-in for the game server: the town, its rooms, novels, news and migration.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text.Json;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>/room/join: no locked town has this password (the client clears its lock).</summary>
        public const int ErrorRoomNotFound = 4600201;
        /// <summary>/room/join: the locked town is full (m_photon.lockcity_join_limit).</summary>
        public const int ErrorRoomFull = 4600202;
        /// <summary>/room/join: the user is already in that locked town (the client goes in all the same).</summary>
        public const int ErrorRoomJoined = 4600203;
        /// <summary>/room/leave: the user is not in that locked town (the client clears its lock all the same).</summary>
        public const int ErrorRoomNotJoined = 4600303;
        /// <summary>/novel/regist, /scenario/regist: no such novel trigger or scenario in the master.</summary>
        public const int ErrorNoSuchNovel = 4300101;
        /// <summary>/user/migration: no such user.</summary>
        public const int ErrorNoSuchUser = 4010101;

        public partial class User
        {
            /// <summary>The locked town (its password) the user is in; a locked town is the users holding its password.</summary>
            public string RoomPass = "";
            /// <summary>Town scenarios read (t_user_town_scenario); the novels read are the rows of t_user_novel.</summary>
            public List<int> Scenarios = new List<int>();
        }

        /// <summary>A reply whose fields the client reads beside "result", at the top of the body.</summary>
        public class TopLevel : Dictionary<string, object> { }

        partial void AddTownRoutes()
        {
            _routes["/information/town"] = (user, req) => new Dictionary<string, object>
            {
                ["m_announce"] = Master("SELECT id, priority, body, duration, from_at, to_at FROM m_announce WHERE delete_flag = 0 ORDER BY priority DESC"),
                // The banners of a locked town leave out those that only the open town shows.
                ["m_banner"] = Master("SELECT id, banner_image, priority, inverval, transition, detail, exclusive_town_flag, from_at, to_at FROM m_banner"
                    + (user.RoomPass != "" ? " WHERE exclusive_town_flag = 0" : "")),
            };
            _routes["/room/generate"] = (user, req) =>
            {
                LeaveRoom(user);
                int length = Math.Max(1, Convert.ToInt32(Master("SELECT lockcity_pass_len FROM m_photon").First()["lockcity_pass_len"]));
                string pass;
                do pass = string.Concat(Enumerable.Range(0, length).Select(_ => (char)('0' + RandomNumberGenerator.GetInt32(10))));
                while (pass == "5090" || RoomMembers(pass).Any());
                user.RoomPass = pass;
                return new TopLevel { ["room_pass"] = pass };
            };
            _routes["/room/join"] = (user, req) =>
            {
                string pass = Str(req, "room_pass");
                var members = RoomMembers(pass).ToList();
                if (members.Count == 0) return Fail(ErrorRoomNotFound, "no locked town " + pass);
                if (members.Contains(user)) return Fail(ErrorRoomJoined, "already in locked town " + pass);
                int limit = Convert.ToInt32(Master("SELECT lockcity_join_limit FROM m_photon").First()["lockcity_join_limit"]);
                if (members.Count >= limit) return Fail(ErrorRoomFull, "locked town " + pass + " is full");
                LeaveRoom(user);
                user.RoomPass = pass;
                return new TopLevel { ["room_pass"] = pass };
            };
            _routes["/room/leave"] = (user, req) =>
            {
                string pass = Str(req, "room_pass");
                if (pass == "" || user.RoomPass != pass) return Fail(ErrorRoomNotJoined, "not in locked town " + pass);
                LeaveRoom(user);
                return new TopLevel { ["room_pass"] = pass };
            };

            _routes["/novel/index"] = (user, req) => new Dictionary<string, object> { ["t_user_novel"] = user.Table("t_user_novel") };
            // The client sends the id of the trigger that played the novel (TownNovelManager.EndNovel) and tells a novel
            // seen by it.
            _routes["/novel/regist"] = (user, req) =>
            {
                int id = Int(req, "novel_id");
                if (!Master("SELECT trigger_id FROM m_novel_trigger WHERE trigger_id = $1", id).Any()) return Fail(ErrorNoSuchNovel, "no novel trigger " + id);
                if (!user.Table("t_user_novel").Any(n => I(n, "novel_id") == id))
                    user.Table("t_user_novel").Add(new Dictionary<string, object> { ["user_id"] = user.Id, ["novel_id"] = id });
                return new Dictionary<string, object> { ["t_user_novel"] = user.Table("t_user_novel") };
            };
            _routes["/scenario/regist"] = (user, req) =>
            {
                int id = Int(req, "scenario_id");
                if (!Master("SELECT id FROM m_town_scenario WHERE id = $1", id).Any()) return Fail(ErrorNoSuchNovel, "no scenario " + id);
                if (!user.Scenarios.Contains(id)) user.Scenarios.Add(id);
                user.Table("t_user_town_scenario").Clear();
                user.Table("t_user_town_scenario").AddRange(Read(user, user.Scenarios, "scenario_id"));
                return new Dictionary<string, object> { ["t_user_town_scenario"] = user.Table("t_user_town_scenario") };
            };

            // The user a migration code leads to, as the new device shows it before taking it over.
            _routes["/user/migration"] = (user, req) =>
            {
                int id = Int(req, "user_id");
                User origin = _users.Values.FirstOrDefault(u => u.Id == id);
                if (origin == null) return Fail(ErrorNoSuchUser, "no user " + id);
                var t = TUser(origin);
                return new Dictionary<string, object>
                {
                    ["origin_user"] = new Dictionary<string, object> { ["user_id"] = origin.Id, ["name"] = origin.Name, ["lv"] = Level(origin.Exp), ["dia"] = origin.Dia, ["dia_charge"] = t["dia_charge"] },
                };
            };

            // The pages the web view opens (the menu's news, help, serial, invitation, FAQ links; the support dialog's guides).
            foreach (var (path, title, body) in new[]
            {
                ("/information", "News", "The latest news of the town."),
                ("/support/help", "Help", "How to play: walk with the pad or by touch, talk to the townsfolk, take quests at the counter."),
                ("/serial", "Serial code", "Enter a serial code to receive its items."),
                ("/invitation", "Invitation", "Invite a friend with your invite code."),
                ("/guide/help", "Guide", "The game's guide."),
                ("/guide/terms", "Terms of use", "The terms of use."),
                ("/guide/privacy", "Privacy policy", "The privacy policy."),
                ("/guide/contact", "Contact", "Contact the support."),
                ("/news/", "News", "A news article."),
            })
                _pages[path] = p => "<html><head><title>" + title + "</title></head><body><h1>" + title + "</h1><p>" + WebUtility.HtmlEncode(body) + "</p>"
                    + (path == "/information" ? string.Concat(Master("SELECT body FROM m_announce WHERE delete_flag = 0 ORDER BY priority DESC").Select(a => "<p>" + WebUtility.HtmlEncode((string)a["body"]) + "</p>")) : "")
                    + "</body></html>";
        }

        IEnumerable<User> RoomMembers(string pass) => pass == "" ? Enumerable.Empty<User>() : _users.Values.Where(u => u.RoomPass == pass);

        static void LeaveRoom(User user) => user.RoomPass = "";

        static List<Dictionary<string, object>> Read(User user, List<int> ids, string key) =>
            ids.Select(id => new Dictionary<string, object> { ["user_id"] = user.Id, [key] = id }).ToList();

        /// <summary>The user level of an experience total (m_user_lv).</summary>
        int Level(int exp)
        {
            var row = Master("SELECT lv FROM m_user_lv WHERE min_exp <= $1 ORDER BY lv DESC LIMIT 1", exp).FirstOrDefault();
            return row != null ? Convert.ToInt32(row["lv"]) : 1;
        }
    }
}
