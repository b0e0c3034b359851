using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The chat log kept in its own SQLite file in persistentDataPath: every message sent or received,
/// by chat type (ChatController.CHAT_ALL / CHAT_AREA / CHAT_PRIVATE), with a read flag.
/// A user id of 0 means every message of the type; otherwise the private talk with that user.
/// </summary>
public class ChatLogger
{
	public const string CHAT_DB_NAME = "chatlog.sqlite3";
	private const string TABLE_NAME = "chatlog";
	private const string COLUMNS = "id, message, to_user_id, to_user_name, from_user_id, from_user_name, from_user_ico, is_read, create_unix_time";

	private static readonly Dictionary<string, ChatLogger> _instances = new Dictionary<string, ChatLogger>();

	private readonly string _filepath;
	private SQLiteDB _sqlite;

	private ChatLogger(string dbName)
	{
		_filepath = Path.Combine(Application.persistentDataPath, dbName);
		Open();
		Exec("CREATE TABLE IF NOT EXISTS " + TABLE_NAME + " ("
			+ "id INTEGER PRIMARY KEY AUTOINCREMENT, type TEXT, message TEXT, "
			+ "to_user_id INTEGER, to_user_name TEXT, from_user_id INTEGER, from_user_name TEXT, "
			+ "from_user_ico TEXT, is_read INTEGER, create_unix_time INTEGER);");
	}

	public static ChatLogger GetInstance(string dbName)
	{
		ChatLogger logger;
		if (!_instances.TryGetValue(dbName, out logger))
		{
			logger = new ChatLogger(dbName);
			_instances[dbName] = logger;
		}
		return logger;
	}

	private void Open()
	{
		if (_sqlite == null)
		{
			_sqlite = new SQLiteDB();
			_sqlite.Open(_filepath);
		}
	}

	/// <summary>Closes the file; the next call opens it again.</summary>
	public void Close()
	{
		if (_sqlite != null)
		{
			_sqlite.Close();
			_sqlite = null;
		}
	}

	private SQLiteQuery Query(string sql, params object[] values)
	{
		Open();
		SQLiteQuery q = new SQLiteQuery(_sqlite, sql);
		foreach (object value in values)
		{
			q.Bind(value);
		}
		return q;
	}

	private void Exec(string sql, params object[] values)
	{
		SQLiteQuery q = Query(sql, values);
		q.Step();
		q.Release();
	}

	private int Count(string sql, params object[] values)
	{
		SQLiteQuery q = Query(sql, values);
		int count = q.Step() ? q.GetInteger("n") : 0;
		q.Release();
		return count;
	}

	/// <summary>The condition that picks the messages of a type, or of the private talk with a user.</summary>
	private static string Where(string type, int userId, out object[] values)
	{
		if (userId == 0)
		{
			values = new object[] { type };
			return " WHERE type = ?";
		}
		values = new object[] { type, userId, userId };
		return " WHERE type = ? AND (from_user_id = ? OR to_user_id = ?)";
	}

	public void Addlog(string type, string message, int fromUserId, string fromUserName, string fromUserIco, int toUserId, string toUserName)
	{
		Exec("INSERT INTO " + TABLE_NAME + " (type, message, to_user_id, to_user_name, from_user_id, from_user_name, from_user_ico, is_read, create_unix_time)"
			+ " VALUES (?, ?, ?, ?, ?, ?, ?, 0, ?);",
			type, message, toUserId, toUserName ?? string.Empty, fromUserId, fromUserName ?? string.Empty, fromUserIco ?? string.Empty, UnixTime.Now());
	}

	public void DeleteLog()
	{
		Exec("DELETE FROM " + TABLE_NAME + ";");
	}

	public void SetAllReaded(string type)
	{
		Exec("UPDATE " + TABLE_NAME + " SET is_read = 1 WHERE type = ?;", type);
	}

	/// <summary>Marks the private talk with the user read.</summary>
	public void SetAllReadedPlayer(int userId)
	{
		object[] values;
		Exec("UPDATE " + TABLE_NAME + " SET is_read = 1" + Where(ChatController.CHAT_PRIVATE, userId, out values) + ";", values);
	}

	public int GetNonReadCount(string type)
	{
		return Count("SELECT COUNT(*) AS n FROM " + TABLE_NAME + " WHERE type = ? AND is_read = 0;", type);
	}

	/// <summary>Unread messages among the latest limit messages of the private talk with the user.</summary>
	public int GetNoneReadPrivateCount(int userId, int limit)
	{
		object[] values;
		string where = Where(ChatController.CHAT_PRIVATE, userId, out values);
		object[] all = new object[values.Length + 1];
		values.CopyTo(all, 0);
		all[values.Length] = limit;
		return Count("SELECT COUNT(*) AS n FROM (SELECT is_read FROM " + TABLE_NAME + where + " ORDER BY id DESC LIMIT ?) WHERE is_read = 0;", all);
	}

	/// <summary>World-chat messages the player has sent since midnight (the daily cap counts them).</summary>
	public int GetTodayAllChatCount()
	{
		long midnight = UnixTime.FromDateTime(DateTime.Today);
		return Count("SELECT COUNT(*) AS n FROM " + TABLE_NAME + " WHERE type = ? AND from_user_id = ? AND create_unix_time >= ?;",
			ChatController.CHAT_ALL, UserDataManagerBase.t_user.id, midnight);
	}

	/// <summary>The users the player has talked with in private, latest talk first.</summary>
	public List<UniqueUser> GetUniqUser(int selfUserId)
	{
		List<UniqueUser> users = new List<UniqueUser>();
		SQLiteQuery q = Query("SELECT CASE WHEN from_user_id = ? THEN to_user_id ELSE from_user_id END AS userid,"
			+ " CASE WHEN from_user_id = ? THEN to_user_name ELSE from_user_name END AS name, MAX(create_unix_time) AS t"
			+ " FROM " + TABLE_NAME + " WHERE type = ? GROUP BY userid ORDER BY t DESC, MAX(id) DESC;",
			selfUserId, selfUserId, ChatController.CHAT_PRIVATE);
		while (q.Step())
		{
			users.Add(new UniqueUser { userid = q.GetInteger("userid"), name = q.GetString("name"), create_unix_time = q.GetInteger("t") });
		}
		q.Release();
		return users;
	}

	public int GetLogCount(string type, int userId)
	{
		object[] values;
		return Count("SELECT COUNT(*) AS n FROM " + TABLE_NAME + Where(type, userId, out values) + ";", values);
	}

	/// <summary>Fills buffer with up to limit messages from offset, counted from the oldest.</summary>
	public void GetLimitLog(List<ChatLogData> buffer, string type, int userId, int limit, int offset)
	{
		buffer.Clear();
		object[] values;
		string where = Where(type, userId, out values);
		List<object> all = new List<object>(values) { limit, offset };
		SQLiteQuery q = Query("SELECT " + COLUMNS + " FROM " + TABLE_NAME + where + " ORDER BY id LIMIT ? OFFSET ?;", all.ToArray());
		while (q.Step())
		{
			buffer.Add(Read(q));
		}
		q.Release();
	}

	/// <summary>The message at offset, counted from the oldest; null when there is none.</summary>
	public ChatLogData? GetLog(int offset, string type, int userId)
	{
		List<ChatLogData> one = new List<ChatLogData>(1);
		GetLimitLog(one, type, userId, 1, offset);
		if (one.Count == 0) return null;
		return one[0];
	}

	private static ChatLogData Read(SQLiteQuery q)
	{
		return new ChatLogData
		{
			id = q.GetInteger("id"),
			message = q.GetString("message"),
			to_user_id = q.GetInteger("to_user_id"),
			to_user_name = q.GetString("to_user_name"),
			from_user_id = q.GetInteger("from_user_id"),
			from_user_name = q.GetString("from_user_name"),
			from_user_ico = q.GetString("from_user_ico"),
			is_read = q.GetInteger("is_read"),
			create_unix_time = q.GetInteger("create_unix_time"),
		};
	}
}
