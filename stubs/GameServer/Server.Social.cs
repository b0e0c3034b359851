// Stand-in for the game server: friends and profiles, the exercise hall and the rankings. Other users are the
// server's own user records: those of other devices, and on a fresh server two plain seeded records ("seed:1", a
// player the user has cleared a battle with and so a friend, and "seed:2", a stranger found only by id), each with
// a new character's equipment worn, some weapon points and co-op contribution so that the rankings hold others.
// Rankings are computed from every record the server holds.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>/exercise/reward before the town's exercise-hall quest is cleared (parts_exercise_hall_top's dialog).</summary>
        public const int ErrorExerciseLocked = 4130001;
        /// <summary>A friend request or status change that names no such user, the user, or someone who is not a friend.</summary>
        public const int ErrorFriendInvalid = 4140001;
        /// <summary>A title the user does not hold.</summary>
        public const int ErrorTitleInvalid = 4130002;
        /// <summary>A ranking kind the client does not have.</summary>
        public const int ErrorRankingInvalid = 4150001;
        /// <summary>The seeded users are SeedUserId + 1 and + 2 (below the ids devices are given).</summary>
        public const int SeedUserId = 1000;
        /// <summary>Rows a ranking page holds.</summary>
        public const int RankingPageSize = 20;

        public partial class User
        {
            /// <summary>The seeded friend has been given to this user (once).</summary>
            public bool SeedFriendGiven;
        }

        partial void AddSocialRoutes()
        {
            _routes["/friend/index"] = (user, req) =>
            {
                var statuses = IntList(req, "status_list");
                return new Dictionary<string, object> { ["friend_list"] = Friends(user).Where(f => statuses.Contains(I(f, "status"))).Select(f => PublicUser(user, UserById(I(f, "friend_id")))).ToList() };
            };
            _routes["/friend/data"] = (user, req) => new Dictionary<string, object>
            {
                ["freind_list_list"] = IntList(req, "friend_id_list").Select(UserById).Where(u => u != null).Select(u => PublicUser(user, u)).ToList(),
            };
            // No such user: an empty record with id 0, which parts_serch takes for "no such user".
            _routes["/friend/identify"] = (user, req) =>
            {
                Friends(user);
                User other = UserById(Int(req, "friend_id"));
                return new Dictionary<string, object> { ["friend"] = other != null ? PublicUser(user, other) : new Dictionary<string, object> { ["id"] = 0, ["name"] = "", ["comment"] = "" } };
            };
            _routes["/friend/regist"] = (user, req) =>
            {
                User other = UserById(Int(req, "friend_id"));
                if (other == null || other == user) return Fail(ErrorFriendInvalid, "no such user");
                if (FriendRow(user, other.Id) == null) AddFriend(user, other);
                return new Dictionary<string, object> { ["t_user_friend"] = Friends(user) };
            };
            // status 0 (friend) or 1 (favourite) of someone who is already a friend.
            _routes["/friend/status"] = (user, req) =>
            {
                var row = FriendRow(user, Int(req, "friend_id"));
                int status = Int(req, "status");
                if (row == null || (status != 0 && status != 1)) return Fail(ErrorFriendInvalid, "not a friend");
                row["status"] = status;
                row["unix_timestamp"] = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
                return new Dictionary<string, object> { ["t_user_friend"] = Friends(user) };
            };
            _routes["/friend/comment"] = (user, req) =>
            {
                user.Comment = Str(req, "comment");
                return new Dictionary<string, object> { ["t_user"] = TUser(user) };
            };

            _routes["/exercise/index"] = (user, req) => new Dictionary<string, object> { ["t_user_weapon_skill"] = user.Table("t_user_weapon_skill") };
            _routes["/exercise/reward"] = ExerciseReward;
            _routes["/exercise/title"] = (user, req) =>
            {
                int titleId = Int(req, "title_id");
                var titles = user.Table("t_user_title");
                if (titleId != 0 && !titles.Any(t => I(t, "title_id") == titleId)) return Fail(ErrorTitleInvalid, "title not held");
                foreach (var t in titles) t["selected"] = I(t, "title_id") == titleId ? 1 : 0;
                return new Dictionary<string, object> { ["t_user_title"] = titles };
            };

            _routes["/ranking/ranking"] = Ranking;
        }

        /// <summary>Changes a device's user record as other jobs would (battles fought, quests cleared), under the server's lock.</summary>
        public void ChangeUser(string uuid, Action<User> change)
        {
            using (ShareUsers()) lock (_users) { change(GetUser(uuid)); SaveUsers(); }
        }

        // ---- other users ----

        User UserById(int id) => id == 0 ? null : Others().FirstOrDefault(u => u.Id == id);

        /// <summary>Every user record, the two seeded ones made on a fresh server.</summary>
        IEnumerable<User> Others()
        {
            for (int n = 1; n <= 2; n++)
            {
                string uuid = "seed:" + n;
                if (_users.ContainsKey(uuid)) continue;
                var seed = new User { Id = SeedUserId + n, Uuid = uuid, Token = "", Name = "Player" + n, Gender = n % 2, Hair = n, Face = n, Tutorial = 999, Exp = 0 };
                // A new character's equipment, worn.
                GiveUserInit(seed, 1);
                // What they have played: some points with a sword (11) or a hammer (14), and co-op contribution.
                seed.Table("t_user_weapon_skill").First(s => I(s, "type") == (n == 1 ? 11 : 14))["point"] = 150 * n;
                seed.Table("t_user_multi_battle_points").Add(new Dictionary<string, object> { ["user_id"] = seed.Id, ["monday_of_week"] = 0, ["week"] = 0, ["points"] = 100 * n });
                _users[uuid] = seed;
            }
            return _users.Values;
        }

        List<Dictionary<string, object>> Friends(User user)
        {
            if (!user.SeedFriendGiven && !user.Uuid.StartsWith("seed:"))
            {
                user.SeedFriendGiven = true;
                User seed = Others().First(u => u.Uuid == "seed:1");
                if (FriendRow(user, seed.Id) == null) AddFriend(user, seed);
            }
            return user.Table("t_user_friend");
        }

        static Dictionary<string, object> FriendRow(User user, int friendId) => user.Table("t_user_friend").FirstOrDefault(r => I(r, "friend_id") == friendId);

        /// <summary>Friends both ways, as players who cleared a battle together.</summary>
        static void AddFriend(User a, User b)
        {
            int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            a.Table("t_user_friend").Add(new Dictionary<string, object> { ["user_id"] = a.Id, ["friend_id"] = b.Id, ["status"] = 0, ["unix_timestamp"] = now, ["name"] = b.Name });
            if (FriendRow(b, a.Id) == null)
                b.Table("t_user_friend").Add(new Dictionary<string, object> { ["user_id"] = b.Id, ["friend_id"] = a.Id, ["status"] = 0, ["unix_timestamp"] = now, ["name"] = a.Name });
        }

        int UserLv(User u) => Master("SELECT lv FROM m_user_lv WHERE min_exp <= $1 AND max_exp >= $1", u.Exp).Select(r => I(r, "lv")).FirstOrDefault(1);

        static Dictionary<string, object> Worn(User u, int position) => u.Table("t_user_equip").FirstOrDefault(e => I(e, "position_id") == position);

        /// <summary>A user as another sees them (PublicUserData): status is the viewer's friend status of them, -1 when none.</summary>
        Dictionary<string, object> PublicUser(User viewer, User u)
        {
            int lv = UserLv(u);
            var param = Master("SELECT * FROM m_user_lv_params WHERE lv = $1", lv).FirstOrDefault() ?? new Dictionary<string, object>();
            param["lv"] = lv;
            param["active_flag"] = 1;
            param["passive_flag"] = 1;
            param["overall"] = I(param, "hp") + I(param, "atk") + I(param, "def") + I(param, "spell_atk") + I(param, "spell_def");
            var row = FriendRow(viewer, u.Id);
            var data = new Dictionary<string, object>
            {
                ["id"] = u.Id, ["name"] = u.Name, ["comment"] = u.Comment, ["town_join_at"] = "", ["lv"] = lv, ["gender"] = u.Gender, ["hair"] = u.Hair,
                ["face"] = u.Face, ["voice"] = u.Voice, ["parameter"] = param, ["icon"] = "", ["quest_id"] = 0, ["room_name"] = "",
                ["status"] = row != null ? I(row, "status") : -1,
            };
            string[] names = { "main", "sub", "head", "body" };
            for (int p = 1; p <= 4; p++)
            {
                var e = Worn(u, p);
                data[names[p - 1] + "_equip_id"] = e != null ? I(e, "equip_id") : 0;
                if (e == null) continue;
                data[names[p - 1] + "_equip_id_param"] = e;
                data[names[p - 1] + "_equip_slot"] = u.Table("t_user_equip_slot").Where(s => Convert.ToInt64(s["user_equip_id"]) == Convert.ToInt64(e["id"])).ToList();
            }
            return data;
        }

        static List<int> IntList(JsonElement req, string name)
        {
            var list = new List<int>();
            if (req.ValueKind == JsonValueKind.Object && req.TryGetProperty(name, out var v) && v.ValueKind == JsonValueKind.Array)
                foreach (var e in v.EnumerateArray()) if (e.TryGetInt32(out int i)) list.Add(i);
            return list;
        }

        // ---- the exercise hall ----

        /// <summary>Each weapon's rewards for the levels its points have reached since the last time (received_lv); titles go to
        /// t_user_title, gold to the user, the rest to the present box. Locked until the town's exercise-hall quest is cleared.</summary>
        object ExerciseReward(User user, JsonElement req)
        {
            if (!user.Table("t_user_quest").Any(q => I(q, "area_id") == 10 && I(q, "quest_id") == 10005 && I(q, "clears") >= 1))
                return Fail(ErrorExerciseLocked, "the exercise hall opens after the first area");
            var titles = user.Table("t_user_title");
            foreach (var skill in user.Table("t_user_weapon_skill"))
            {
                int lv = Master("SELECT lv FROM m_weapon_skill_lv WHERE min_point <= $1 AND max_point >= $1", I(skill, "point")).Select(r => I(r, "lv")).FirstOrDefault();
                foreach (var reward in Master("SELECT * FROM m_weapon_skill_reward WHERE type = $1 AND lv > $2 AND lv <= $3 ORDER BY lv, no", I(skill, "type"), I(skill, "received_lv"), lv))
                {
                    int type = I(reward, "commodity_type"), id = I(reward, "commodity_id"), num = I(reward, "commodity_num");
                    if (type == 15)
                    {
                        if (!titles.Any(t => I(t, "title_id") == id)) titles.Add(new Dictionary<string, object> { ["user_id"] = user.Id, ["title_id"] = id, ["selected"] = 0 });
                    }
                    else if (type == 2) user.Gold += num;
                    else
                        user.Presents.Add(new Dictionary<string, object>
                        {
                            ["id"] = _nextPresentId++, ["user_id"] = user.Id, ["commodity_type"] = type, ["commodity_id"] = id, ["commodity_num"] = num, ["sender_id"] = 0,
                            ["message_type"] = 0, ["message"] = Convert.ToString(reward["message"]), ["non_delete"] = 0, ["receive_flag"] = 0,
                            ["limited_at"] = "2099-12-31 23:59:59", ["param"] = "", ["battle_id"] = 0, ["reboxed"] = 0,
                        });
                }
                skill["max_lv"] = Math.Max(I(skill, "max_lv"), lv);
                skill["received_lv"] = Math.Max(I(skill, "received_lv"), lv);
            }
            return new Dictionary<string, object>
            {
                ["t_user_weapon_skill"] = user.Table("t_user_weapon_skill"), ["t_user"] = TUser(user), ["t_user_skill"] = user.Table("t_user_skill"),
                ["t_user_equip"] = user.Table("t_user_equip"), ["t_user_material"] = user.Table("t_user_material"), ["t_user_title"] = titles,
                ["t_user_present"] = user.Presents,
            };
        }

        // ---- rankings ----

        /// <summary>ranking 1: the points of a weapon type (equip_type), 2: the week's co-op contribution (t_user_multi_battle_points),
        /// 3: an event's points (event_id). Users with points, highest first (ties by id); a page of RankingPageSize rows, or with
        /// personal the page holding the user's own row.</summary>
        object Ranking(User user, JsonElement req)
        {
            int kind = Int(req, "ranking"), equipType = Int(req, "equip_type"), eventId = Int(req, "event_id");
            Func<User, int> score = kind switch
            {
                1 => u => u.Table("t_user_weapon_skill").Where(s => I(s, "type") == equipType).Sum(s => I(s, "point")),
                2 => u => u.Table("t_user_multi_battle_points").OrderByDescending(r => I(r, "monday_of_week")).Select(r => I(r, "points")).FirstOrDefault(),
                3 => u => u.Table("t_user_event_points").Where(r => I(r, "event_id") == eventId).Sum(r => I(r, "points")),
                _ => null,
            };
            if (score == null) return Fail(ErrorRankingInvalid, "no such ranking");
            var ranked = Others().Select(u => (u, s: score(u))).Where(x => x.s > 0).OrderByDescending(x => x.s).ThenBy(x => x.u.Id).ToList();
            var rows = new List<Dictionary<string, object>>();
            Dictionary<string, object> personal = null;
            for (int i = 0; i < ranked.Count; i++)
            {
                // Equal scores share a rank.
                int rank = i > 0 && ranked[i].s == ranked[i - 1].s ? I(rows[i - 1], "rank") : i + 1;
                // The weapon ranked: the worn weapon of the ranking's kind (main or sub), else the main one.
                var main = kind == 1 ? new[] { Worn(ranked[i].u, 1), Worn(ranked[i].u, 2) }.FirstOrDefault(e => e != null && Master("SELECT type FROM m_equip WHERE id = $1", I(e, "equip_id")).Select(r => I(r, "type")).FirstOrDefault() == equipType) ?? Worn(ranked[i].u, 1) : Worn(ranked[i].u, 1);
                var row = new Dictionary<string, object> { ["rank"] = rank, ["user_id"] = ranked[i].u.Id, ["user_data"] = PublicUser(user, ranked[i].u), ["score"] = ranked[i].s };
                if (main != null)
                {
                    row["ranked_equip"] = main;
                    row["ranked_equip_slot"] = ranked[i].u.Table("t_user_equip_slot").Where(s => Convert.ToInt64(s["user_equip_id"]) == Convert.ToInt64(main["id"])).ToList();
                }
                rows.Add(row);
                if (ranked[i].u == user) personal = row;
            }
            int page = Math.Max(1, Int(req, "page"));
            if (Str(req, "personal") == "true" && personal != null) page = rows.IndexOf(personal) / RankingPageSize + 1;
            return new Dictionary<string, object>
            {
                ["updated_at"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"),
                ["personal"] = personal,
                ["ranking"] = rows.Skip((page - 1) * RankingPageSize).Take(RankingPageSize).ToList(),
            };
        }
    }
}
