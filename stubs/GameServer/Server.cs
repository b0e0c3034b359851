// Stand-in for the game server: a plain HTTP server on the loopback address that answers the paths of the
// boot, the title, the town and the first tutorial steps from small user records kept in memory per device
// uuid, signs each reply as the client checks it, and serves the encrypted master database and the
// asset-bundle lists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;

namespace GameServer
{
    public partial class Server
    {
        /// <summary>The lowest app version the server accepts ("M.m.p_code"); equal to the client's build.</summary>
        public const string AndroidVersion = "1.8.1_103";
        public const string IosVersion = "1.8.1";
        /// <summary>Any path the server does not know gets this error_code.</summary>
        public const int ErrorUnknownPath = 9000404;
        /// <summary>/tutorial/start on a character that is already made (the client reads "status").</summary>
        public const int ErrorTutorialDone = 1040102;

        /// <summary>Tutorial status of a new user: 0 = character making, 999 = tutorial done.</summary>
        public int NewUserTutorial = 0;

        public string BaseUrl { get; private set; }
        public int MasterVersion { get; private set; }
        /// <summary>The key of the served master database (PRAGMA key), sent to each client encrypted.</summary>
        public string DbKey { get; private set; }

        readonly string _dataDir;
        HttpListener _listener;
        byte[] _db;
        List<Dictionary<string, object>> _loginBonus = new List<Dictionary<string, object>>();
        Dictionary<string, object> _levelOneParams = new Dictionary<string, object>();
        /// <summary>The users' level cap: the last level of m_user_lv.</summary>
        static int MaxLv = 1;
        readonly Dictionary<string, User> _users = new Dictionary<string, User>();
        int _nextUserId = 100001;
        int _nextPresentId = 1;

        /// <summary>A user record, kept in users.json in the server's data folder. Each area (Server.&lt;Area&gt;.cs)
        /// adds its own fields; the t_user_* tables are rows by table name.</summary>
        public partial class User
        {
            public int Id;
            public string Token;
            public string Uuid;
            public string Name = "";
            public int Gender, Hair, Face, Voice, Tutorial, Skip, LoginTimes;
            public int Exp, Gold, Dia, Gachap, Eventp, Smiths, SmithLv = 1;
            public string Comment = "";
            public DateTime LastLogin;
            public List<Dictionary<string, object>> Presents = new List<Dictionary<string, object>>();
            public Dictionary<string, List<Dictionary<string, object>>> Tables = new Dictionary<string, List<Dictionary<string, object>>>();
            public int NextRowId = 1;

            /// <summary>The rows of a t_user_* table (created empty).</summary>
            public List<Dictionary<string, object>> Table(string name)
            {
                if (!Tables.TryGetValue(name, out var rows)) Tables[name] = rows = new List<Dictionary<string, object>>();
                return rows;
            }
        }

        /// <summary>The web pages the client's web view opens (GET), by path or by a path prefix ending in '/'; each returns the page's HTML.</summary>
        readonly Dictionary<string, Func<string, string>> _pages = new Dictionary<string, Func<string, string>>();

        string Page(string path)
        {
            if (_pages.TryGetValue(path, out var page)) return page(path);
            foreach (var prefix in _pages.Keys)
                if (prefix.EndsWith("/") && path.StartsWith(prefix, StringComparison.Ordinal)) return _pages[prefix](path);
            return null;
        }

        /// <summary>What a route answers: the result object of the reply, or an error made with Error().</summary>
        public delegate object Route(User user, JsonElement req);
        readonly Dictionary<string, Route> _routes = new Dictionary<string, Route>();

        public Server(string dataDir)
        {
            _dataDir = dataDir;
            AddTitleRoutes();
            AddTutorialRoutes();
            AddTownRoutes();
            AddQuestRoutes();
            AddBattleRoutes();
            AddEquipmentRoutes();
            AddEconomyRoutes();
            AddSocialRoutes();
            AddDebugRoutes();
        }

        // Each area's routes (Server.<Area>.cs).
        partial void AddTitleRoutes();
        partial void AddTutorialRoutes();
        partial void AddTownRoutes();
        partial void AddQuestRoutes();
        partial void AddBattleRoutes();
        partial void AddEquipmentRoutes();
        partial void AddEconomyRoutes();
        partial void AddSocialRoutes();
        partial void AddDebugRoutes();
        /// <summary>Called once the master database is built, so areas can read their master rows.</summary>
        partial void LoadMaster(SqliteConnection db);

        public void Start()
        {
            BuildDatabase();
            for (int i = 0; _listener == null; i++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                string url = "http://" + IPAddress.Loopback + ":" + port;
                var listener = new HttpListener();
                listener.Prefixes.Add(url + "/");
                try
                {
                    listener.Start();
                    _listener = listener;
                    BaseUrl = url;
                }
                catch (HttpListenerException) when (i < 10)
                {
                    listener.Close();
                }
            }
            Task.Run(Loop);
        }

        public void Stop()
        {
            if (_listener == null) return;
            _listener.Stop();
            _listener.Close();
            _listener = null;
        }

        /// <summary>The user id the payment service's X-UID gives a device uuid (the client learns its id through
        /// Payment.queryXuid); unset, users are numbered in order.</summary>
        public Func<string, int> UserIdOf;

        /// <summary>The user id of a device uuid (a new uuid gets a new user).</summary>
        public int UserId(string uuid)
        {
            lock (_users) return GetUser(uuid).Id;
        }

        User GetUser(string uuid)
        {
            if (!_users.TryGetValue(uuid, out var user))
            {
                // A request that names no user (the web view's GET /check) is answered for a new user that is not kept.
                if (uuid.Length == 0) return new User { Token = "", Tutorial = NewUserTutorial, Uuid = uuid };
                user = new User { Id = UserIdOf != null ? UserIdOf(uuid) : _nextUserId++, Token = Convert.ToHexString(RandomNumberGenerator.GetBytes(16)), Tutorial = NewUserTutorial, Uuid = uuid };
                _users[uuid] = user;
            }
            return user;
        }

        // ---- master database ----

        void BuildDatabase()
        {
            SQLitePCL.Batteries_V2.Init();
            Directory.CreateDirectory(_dataDir);
            string path = Path.Combine(_dataDir, "master.sqlite3");
            var sql = new StringBuilder();
            foreach (string name in typeof(Server).Assembly.GetManifestResourceNames().Where(n => n.StartsWith("master")).OrderBy(n => n == "master.sql" ? "" : n, StringComparer.Ordinal))
                using (var reader = new StreamReader(typeof(Server).Assembly.GetManifestResourceStream(name)))
                    sql.Append(reader.ReadToEnd()).Append('\n');
            // This server's own changes to the master rows (its operators' schedule), kept in its data folder.
            string local = Path.Combine(_dataDir, "master.local.sql");
            if (File.Exists(local)) sql.Append(File.ReadAllText(local)).Append('\n');
            // The key names the rows, so the starts sharing this folder build the database once for the same rows (master.key
            // holds the key it was built with) and keep each other's file.
            using var shared = LockFolder();
            DbKey = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(sql.ToString())), 0, 16);
            string keyPath = Path.Combine(_dataDir, "master.key");
            bool built = File.Exists(path) && File.Exists(keyPath) && File.ReadAllText(keyPath) == DbKey;
            if (!built && File.Exists(path)) File.Delete(path);
            using (var db = Open(path))
            {
                if (!built) Execute(db, sql.ToString());
                using var cmd = db.CreateCommand();
                cmd.CommandText = "SELECT id FROM m_version";
                MasterVersion = Convert.ToInt32(cmd.ExecuteScalar());
                cmd.CommandText = "SELECT MAX(lv) FROM m_user_lv";
                MaxLv = Convert.ToInt32(cmd.ExecuteScalar());
                cmd.CommandText = "SELECT * FROM m_user_lv_params WHERE lv = 1";
                using (var lv = cmd.ExecuteReader())
                    while (lv.Read())
                        for (int i = 0; i < lv.FieldCount; i++) _levelOneParams[lv.GetName(i)] = lv.GetInt32(i);
                cmd.CommandText = "SELECT no, commodity_type, commodity_id, commodity_num, message FROM m_login_bonus ORDER BY no";
                using (var rows = cmd.ExecuteReader())
                    while (rows.Read())
                        _loginBonus.Add(new Dictionary<string, object> { ["commodity_type"] = rows.GetInt32(1), ["commodity_id"] = rows.GetInt32(2), ["commodity_num"] = rows.GetInt32(3), ["message"] = rows.GetString(4) });
                LoadMaster(db);
            }
            if (!built) File.WriteAllText(keyPath, DbKey);
            LoadUsers();
            _db = File.ReadAllBytes(path);
        }

        /// <summary>The server folder's lock (server.lock, held open alone), taken while a start builds the master database or
        /// reads and writes users.json: the starts whose data folders share one server folder take turns.</summary>
        FileStream LockFolder()
        {
            while (true)
            {
                try { return new FileStream(Path.Combine(_dataDir, "server.lock"), FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None); }
                catch (IOException) { System.Threading.Thread.Sleep(10); }
            }
        }

        /// <summary>The folder's lock with the user records read again from users.json, as the other starts sharing the
        /// folder left them; held until the records changed are written back.</summary>
        FileStream ShareUsers()
        {
            var shared = LockFolder();
            lock (_users) LoadUsers();
            return shared;
        }

        SqliteConnection Open(string path)
        {
            var db = new SqliteConnection("Data Source=" + path + ";Pooling=False");
            db.Open();
            Execute(db, "PRAGMA key='" + DbKey + "'");
            return db;
        }

        static void Execute(SqliteConnection db, string sql)
        {
            using var cmd = db.CreateCommand();
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
        }

        // ---- HTTP ----

        async Task Loop()
        {
            var listener = _listener;
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Run(() => Handle(ctx));
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            var res = ctx.Response;
            // Each reply closes its connection: HttpListener drops a kept-alive connection after 15 s idle, and a client
            // that sends on it just then gets a reset ("An error occurred while sending the request").
            res.KeepAlive = false;
            try
            {
                string path = ctx.Request.Url.AbsolutePath;
                string uuid = ctx.Request.Headers["X-OBDEREL-UUID"] ?? string.Empty;
                string body;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                    body = reader.ReadToEnd();

                if (path.StartsWith("/BundlePackage/"))
                {
                    string text = BundleFile(path.Substring(path.LastIndexOf('/') + 1));
                    if (text == null) { res.StatusCode = 404; res.Close(); return; }
                    Write(res, "text/plain", Encoding.UTF8.GetBytes(text));
                    return;
                }
                if (ctx.Request.HttpMethod == "GET" && Page(path) is string html)
                {
                    Write(res, "text/html; charset=utf-8", Encoding.UTF8.GetBytes(html));
                    return;
                }
                if (path == "/master/download")
                {
                    // The header carries the database key encrypted with the device key: ?<iv>$<key>.
                    byte[] iv = RandomNumberGenerator.GetBytes(16);
                    using var aes = Aes.Create();
                    aes.Key = DeviceKey(uuid);
                    string key = Convert.ToBase64String(aes.EncryptCbc(Encoding.UTF8.GetBytes(DbKey), iv));
                    res.Headers["X-API-SIGNATURE"] = "?" + Convert.ToBase64String(iv) + "$" + key;
                    Write(res, "application/x-sqlite3", _db);
                    return;
                }

                string json;
                using var shared = ShareUsers();
                lock (_users)
                {
                    User user = GetUser(uuid);
                    res.Headers["X-API-TOKEN"] = user.Token;
                    json = Reply(path, user, Parse(body), ctx.Request.RemoteEndPoint.Address.ToString());
                    SaveUsers();
                }
                res.Headers["X-API-SIGNATURE"] = "?" + Convert.ToBase64String(RandomNumberGenerator.GetBytes(16)) + "$" + Sign(uuid, json);
                Write(res, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(json));
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("GameServer: " + e);
                try { res.StatusCode = 500; res.Close(); } catch (Exception) { }
            }
        }

        static void Write(HttpListenerResponse res, string contentType, byte[] data)
        {
            res.StatusCode = 200;
            res.ContentType = contentType;
            res.ContentLength64 = data.Length;
            res.OutputStream.Write(data, 0, data.Length);
            res.Close();
        }

        /// <summary>The asset bundles served (version 1): the battle's skill effects and the music that DownloadManager.RegisterBundleDLForBattle
        /// and RegisterBundleDLForTown mark. Their assets are the placeholders the start registers (the AssetBundle stand-in hands them out).</summary>
        public static readonly List<string> Bundles = new List<string> { "prefab_skill", "bgm_pack" };

        /// <summary>DownloadManager's lists: distribution version 1, the bundles (name, crc, version, size), a 1 GiB cache limit,
        /// each bundle's resource paths (none renamed); a listed bundle's file is its name.</summary>
        static string BundleFile(string name)
        {
            switch (name)
            {
                case "version.txt": return "1";
                case "asset_bundle_hash_list.txt": return string.Join("\n", Bundles.Select(b => b + ".unity3d,0," + 1 + "," + (b.Length + 8)));
                case "limitation.txt": return "1073741824";
                case "resource_path_list.txt": return "{" + string.Join(",", Bundles.Select(b => "\"" + b + "\":{}")) + "}";
            }
            return Bundles.Any(b => name == b + ".unity3d") ? name : null;
        }

        /// <summary>The device key of CryptUtil: MD5(uuid) followed by MD5 of that hash (32 bytes).</summary>
        public static byte[] DeviceKey(string uuid)
        {
            byte[] first = MD5.HashData(Encoding.UTF8.GetBytes(uuid));
            return first.Concat(MD5.HashData(first)).ToArray();
        }

        /// <summary>HMAC-SHA256 of the body with the device key, Base64, as CryptUtil.validateSignatures checks it.</summary>
        public static string Sign(string uuid, string body)
        {
            return Convert.ToBase64String(HMACSHA256.HashData(DeviceKey(uuid), Encoding.UTF8.GetBytes(body)));
        }

        // ---- API ----

        string Reply(string path, User user, JsonElement req, string remoteIp)
        {
            object result;
            switch (path)
            {
                default:
                    if (!_routes.TryGetValue(path, out Route route)) return Error(ErrorUnknownPath, "unknown path " + path, 0);
                    result = route(user, req);
                    if (result is ErrorReply error) return error.Json;
                    break;
            }
            var reply = Envelope();
            reply["user_id"] = user.Id;
            reply["photon"] = new Dictionary<string, object> { ["global_ip"] = remoteIp, ["ChatAppID"] = "" };
            reply["result"] = result;
            if (result is TopLevel top) foreach (var field in top) reply[field.Key] = field.Value;
            return JsonSerializer.Serialize(reply);
        }

        Dictionary<string, object> Envelope()
        {
            return new Dictionary<string, object>
            {
                ["timestamp"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                ["master_version"] = MasterVersion,
                ["invite_version"] = 1,
                ["android"] = AndroidVersion,
                ["ios"] = IosVersion,
            };
        }

        /// <summary>The error reply: status 200, signed, with error_code (and status) as ApiBase.GetErrorCode/GetStatus parse them.</summary>
        string Error(int code, string message, int status)
        {
            var reply = Envelope();
            reply["error_code"] = code;
            reply["error_message"] = message;
            reply["status"] = status;
            return JsonSerializer.Serialize(reply);
        }

        /// <summary>An error that a route answers.</summary>
        public class ErrorReply { public string Json; }
        public ErrorReply Fail(int code, string message, int status = 0) => new ErrorReply { Json = Error(code, message, status) };

        // ---- user records ----

        static readonly JsonSerializerOptions UserJson = new JsonSerializerOptions { IncludeFields = true };
        string UsersPath => Path.Combine(_dataDir, "users.json");

        void LoadUsers()
        {
            if (!File.Exists(UsersPath)) return;
            var users = JsonSerializer.Deserialize<Dictionary<string, User>>(File.ReadAllText(UsersPath), UserJson);
            foreach (var pair in users)
            {
                User user = pair.Value;
                Plain(user.Presents);
                foreach (var rows in user.Tables.Values) Plain(rows);
                _users[pair.Key] = user;
                _nextUserId = Math.Max(_nextUserId, user.Id + 1);
            }
            foreach (var present in _users.Values.SelectMany(u => u.Presents)) _nextPresentId = Math.Max(_nextPresentId, I(present, "id") + 1);
        }

        /// <summary>Written whole, then moved over users.json: a start that exits while a reply is saved (Stop does not wait for
        /// one) leaves the records as they were, not a cut file.</summary>
        void SaveUsers()
        {
            File.WriteAllText(UsersPath + ".new", JsonSerializer.Serialize(_users, UserJson));
            File.Move(UsersPath + ".new", UsersPath, true);
        }

        /// <summary>Rows read back from users.json hold JsonElements: made plain ints, doubles, strings and bools again.</summary>
        static void Plain(List<Dictionary<string, object>> rows)
        {
            foreach (var row in rows)
                foreach (string key in row.Keys.ToList())
                    if (row[key] is JsonElement e)
                        row[key] = e.ValueKind switch
                        {
                            JsonValueKind.Number => e.TryGetInt32(out int i) ? i : e.TryGetInt64(out long l) ? l : e.GetDouble(),
                            JsonValueKind.String => e.GetString(),
                            JsonValueKind.True => true,
                            JsonValueKind.False => false,
                            JsonValueKind.Null => null,
                            _ => e.ToString(),
                        };
        }

        /// <summary>A row's value as an int (0 when missing).</summary>
        public static int I(Dictionary<string, object> row, string key) => row.TryGetValue(key, out var v) && v != null ? Convert.ToInt32(v) : 0;

        Dictionary<string, object> UserData(User user)
        {
            var result = new Dictionary<string, object>
            {
                ["t_user"] = TUser(user),
                ["t_user_character"] = TUserCharacter(user),
                ["t_user_login"] = TUserLogin(user),
                ["t_user_status"] = TUserStatus(user),
                ["t_user_present"] = user.Presents,
            };
            foreach (string table in new[] { "t_user_skill", "t_user_equip", "t_user_equip_slot", "t_user_friend", "t_user_gacha", "t_user_gacha_logic", "t_user_gacha_ticket", "t_user_item", "t_user_material", "t_user_quest", "t_user_quest_battle_member", "t_user_title", "t_user_town_scenario", "t_user_weapon_skill", "t_user_multi_battle_points", "t_user_reward_exchanged" })
                result[table] = user.Table(table);
            return result;
        }

        /// <summary>Once per server day: one more login, and that day's m_login_bonus row as a present.</summary>
        Dictionary<string, object> LoginBonus(User user)
        {
            DateTime today = DateTime.UtcNow.Date;
            if (user.LastLogin != today && _loginBonus.Count > 0)
            {
                user.LastLogin = today;
                user.LoginTimes++;
                var bonus = _loginBonus[(user.LoginTimes - 1) % _loginBonus.Count];
                user.Presents.Add(new Dictionary<string, object>
                {
                    ["id"] = _nextPresentId++, ["user_id"] = user.Id, ["commodity_type"] = bonus["commodity_type"], ["commodity_id"] = bonus["commodity_id"],
                    ["commodity_num"] = bonus["commodity_num"], ["sender_id"] = 0, ["message_type"] = 0, ["message"] = bonus["message"], ["non_delete"] = 0,
                    ["receive_flag"] = 0, ["limited_at"] = "2099-12-31 23:59:59", ["param"] = "", ["battle_id"] = 0, ["reboxed"] = 0,
                });
            }
            return new Dictionary<string, object> { ["t_user"] = TUser(user), ["t_user_login"] = TUserLogin(user), ["t_user_present"] = user.Presents };
        }

        public static Dictionary<string, object> TUser(User u)
        {
            return new Dictionary<string, object>
            {
                ["id"] = u.Id, ["name"] = u.Name, ["birthday"] = "", ["invite_code"] = u.Id.ToString(), ["comment"] = u.Comment, ["exp"] = u.Exp, ["gold"] = u.Gold,
                ["dia"] = u.Dia, ["dia_charge"] = 0, ["gachap"] = u.Gachap, ["eventp"] = u.Eventp, ["friends_charge"] = 0, ["smiths"] = u.Smiths, ["smith_lv"] = u.SmithLv, ["store_lv"] = 1,
                ["max_lv"] = MaxLv, ["speed"] = 0, ["world_id"] = 1, ["tutorial"] = u.Tutorial, ["skip"] = u.Skip, ["town_join_at"] = "",
                ["logged_at"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss"), ["mod_delete_flag"] = 0,
            };
        }

        static Dictionary<string, object> TUserCharacter(User u)
        {
            return new Dictionary<string, object> { ["id"] = u.Id, ["gender"] = u.Gender, ["hair"] = u.Hair, ["face"] = u.Face, ["voice"] = u.Voice };
        }

        static Dictionary<string, object> TUserLogin(User u)
        {
            return new Dictionary<string, object> { ["user_id"] = u.Id, ["times"] = u.LoginTimes };
        }

        /// <summary>The level-1 values of m_user_lv_params (no equipment adds to them) and zero counters.</summary>
        Dictionary<string, object> TUserStatus(User u)
        {
            var status = new Dictionary<string, object>(_levelOneParams);
            status.Remove("lv");
            status["user_id"] = u.Id;
            foreach (string counter in new[] { "overall", "quests_clear", "battle_combos", "weapon_skills", "lucks", "golds", "friends", "equip_evolves" })
                status[counter] = 0;
            return status;
        }

        static JsonElement Parse(string body)
        {
            try { return JsonDocument.Parse(string.IsNullOrWhiteSpace(body) ? "{}" : body).RootElement; }
            catch (JsonException) { return JsonDocument.Parse("{}").RootElement; }
        }

        public static string Str(JsonElement req, string name)
        {
            if (req.ValueKind != JsonValueKind.Object || !req.TryGetProperty(name, out var v)) return "";
            return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ToString();
        }

        public static int Int(JsonElement req, string name)
        {
            int.TryParse(Str(req, name), out int value);
            return value;
        }
    }
}
