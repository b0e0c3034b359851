/*
 * Exercises ChatLogger against a fresh SQLite file per test: messages are added with Addlog and
 * read back through counts, paged reads, unread counts and the list of private-talk partners. Each
 * test writes its own messages first and then checks what the queries return, so no test relies on
 * another's data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The chat log (ChatLogger): messages kept by type in SQLite, read back in order, read flags, private talks.</summary>
public class ChatLogTests : Host
{
	// ChatLogger keeps one logger per file name for the whole process, with the path of the data
	// folder it first saw; each test takes a file of its own so it starts empty in its own folder.
	readonly ChatLogger log = ChatLogger.GetInstance("chat-" + Guid.NewGuid().ToString("N") + ".sqlite3");

	static readonly string All = ChatController.CHAT_ALL;
	static readonly string Area = ChatController.CHAT_AREA;
	static readonly string Private = ChatController.CHAT_PRIVATE;

	/// <summary>
	/// Closes this test's logger before the base class's own disposal runs.
	/// </summary>
	public override void Dispose()
	{
		log.Close();
		base.Dispose();
	}

	/// <summary>
	/// Returns the texts of up to 100 messages of one type, from offset 0; the tests pass 0 as
	/// userId to mean every user of the type.
	/// </summary>
	static List<string> Messages(ChatLogger log, string type, int userId)
	{
		var buffer = new List<ChatLogData>();
		log.GetLimitLog(buffer, type, userId, 100, 0);
		return buffer.Select(m => m.message).ToList();
	}

	[Fact]
	public void MessagesAreKeptByTypeReadBackOldestFirstAndMarkedRead()
	{
		log.Addlog(All, "hello", 5, "Ann", "ico", 0, null);
		log.Addlog(Area, "here", 6, "Bob", "ico", 0, null);
		log.Addlog(All, "again", 6, "Bob", "ico", 0, null);

		Assert.Equal(2, log.GetLogCount(All, 0));
		Assert.Equal(new[] { "hello", "again" }, Messages(log, All, 0));
		var page = new List<ChatLogData>();
		// A page of one message at offset 1 skips "hello" and yields "again".
		log.GetLimitLog(page, All, 0, 1, 1);
		Assert.Equal("again", Assert.Single(page).message);
		Assert.Equal("Bob", page[0].from_user_name);
		Assert.Equal("again", log.GetLog(1, All, 0).Value.message);
		// Only indexes 0 and 1 exist among the two world messages, so index 2 gives null.
		Assert.Null(log.GetLog(2, All, 0));

		Assert.Equal(2, log.GetNonReadCount(All));
		log.SetAllReaded(All);
		Assert.Equal(0, log.GetNonReadCount(All));
		Assert.Equal(1, log.GetNonReadCount(Area));
	}

	[Fact]
	public void APrivateTalkHoldsOnlyTheMessagesToAndFromThatUser()
	{
		const int self = 1;
		log.Addlog(Private, "hi 7", self, "Me", "", 7, "Seven");
		log.Addlog(Private, "hi 8", self, "Me", "", 8, "Eight");
		log.Addlog(Private, "from 7", 7, "Seven", "", self, "Me");
		log.Addlog(Private, "from 8", 8, "Eight", "", self, "Me");
		log.Addlog(All, "world", 7, "Seven", "", 0, null);

		Assert.Equal(new[] { "hi 7", "from 7" }, Messages(log, Private, 7));
		Assert.Equal(2, log.GetLogCount(Private, 7));
		Assert.Equal(4, log.GetLogCount(Private, 0));

		// Only the latest `limit` messages of the talk are counted.
		Assert.Equal(2, log.GetNoneReadPrivateCount(7, 10));
		// With a limit of 1, only "from 7", the latest message of the talk with user 7, is
		// counted.
		Assert.Equal(1, log.GetNoneReadPrivateCount(7, 1));
		log.SetAllReadedPlayer(7);
		Assert.Equal(0, log.GetNoneReadPrivateCount(7, 10));
		Assert.Equal(2, log.GetNoneReadPrivateCount(8, 10));
		Assert.Equal(1, log.GetNonReadCount(All));
	}

	[Fact]
	public void UniqueUsersListEachPartnerOnceWithTheLatestTalkFirst()
	{
		const int self = 1;
		log.Addlog(Private, "a", self, "Me", "", 7, "Seven");
		log.Addlog(Private, "b", 8, "Eight", "", self, "Me");
		log.Addlog(Private, "c", 7, "Seven", "", self, "Me");
		log.Addlog(Private, "d", self, "Me", "", 9, "Nine");
		log.Addlog(All, "world", 5, "Five", "", 0, null);

		// Messages of one second share a time; the order of the talks must still hold.
		List<UniqueUser> users = log.GetUniqUser(self);
		// "d" to 9 is the newest, then "c" from 7 (so 7's older "a" adds no entry), then "b" from
		// 8.
		Assert.Equal(new[] { 9, 7, 8 }, users.Select(u => u.userid));
		Assert.Equal(new[] { "Nine", "Seven", "Eight" }, users.Select(u => u.name));
	}

	[Fact]
	public void TodaysWorldChatCountHoldsOnlyThePlayersOwnWorldMessages()
	{
		// GetTodayAllChatCount takes the player's id from this manager's t_user, here 42.
		var users = new GameObject("UserDataManager").AddComponent<UserDataManagerBase>();
		users._UserDataCur.t_user = new TUser { id = 42 };

		log.Addlog(All, "mine 1", 42, "Me", "", 0, null);
		log.Addlog(All, "other", 43, "You", "", 0, null);
		log.Addlog(Area, "mine in area", 42, "Me", "", 0, null);
		log.Addlog(Private, "mine in private", 42, "Me", "", 43, "You");
		log.Addlog(All, "mine 2", 42, "Me", "", 0, null);

		// Of the five messages, only "mine 1" and "mine 2" are both world messages and from 42.
		Assert.Equal(2, log.GetTodayAllChatCount());
	}

	[Fact]
	public void QuotesAndSqlInATextAreStoredVerbatim()
	{
		const string text = "it's \"fine\"'); DELETE FROM chatlog; --";
		const string name = "O'Brien; DROP TABLE chatlog";
		log.Addlog(Private, text, 3, name, "i'co", 1, "Me");
		log.Addlog(Private, "second", 3, name, "", 1, "Me");

		// Index 0 is the oldest message of the talk with user 3, so the quoted and SQL-like text
		// must come back unchanged.
		ChatLogData first = log.GetLog(0, Private, 3).Value;
		Assert.Equal(text, first.message);
		Assert.Equal(name, first.from_user_name);
		Assert.Equal("i'co", first.from_user_ico);
		Assert.Equal(2, log.GetLogCount(Private, 3));
		Assert.Equal(name, Assert.Single(log.GetUniqUser(1)).name);
	}
}
