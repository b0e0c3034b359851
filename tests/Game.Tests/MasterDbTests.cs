using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The master database job: MasterDB downloads /master/download, the key comes encrypted for the device, DatabaseHelper reads it.</summary>
public class MasterDbTests : ServerHost
{
	readonly MasterDB _master;

	public MasterDbTests()
	{
		DatabaseManager.CloseDb();
		DatabaseManager.ClearCacheData();
		var root = GameObject.Find("GameCoreRoot").transform;

		// DialogManager holds the input blocker MasterDB raises during the download (and its network indicator).
		var dialogs = new GameObject("DialogManager");
		dialogs.transform.SetParent(root, false);
		var blocker = new GameObject("Blocker");
		blocker.transform.SetParent(dialogs.transform, false);
		var indicator = new GameObject("parts_network_access");
		indicator.SetActive(false);
		indicator.transform.SetParent(blocker.transform, false);
		indicator.AddComponent<parts_network_access>();
		var manager = dialogs.AddComponent<DialogManager>();
		typeof(DialogManager).GetField("_blockerObj", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(manager, blocker);

		// MasterDB shows its first child when the database is ready.
		var masterObject = new GameObject("MasterDB");
		masterObject.transform.SetParent(root, false);
		new GameObject("Ready").transform.SetParent(masterObject.transform, false);
		_master = masterObject.AddComponent<MasterDB>();
		PlayerLoop.Frame();
	}

	public override void Dispose()
	{
		DatabaseManager.CloseDb();
		DatabaseManager.ClearCacheData();
		base.Dispose();
	}

	(bool ok, bool downloaded) Refresh()
	{
		(bool, bool)? result = null;
		_master.RefreshDownloadDB((ok, downloaded) => result = (ok, downloaded));
		RunUntilReal(() => result.HasValue);
		return result.Value;
	}

	[Fact]
	public void TheDownloadedDatabaseIsKeyedForTheDeviceAndReadsTheServedRows()
	{
		Assert.Equal((true, true), Refresh());
		Assert.True(File.Exists(DatabaseManager.DatabasePath));
		Assert.Equal(MasterDB.Step.sucess, MasterDB.downloadStep);

		// The key came in the reply header, encrypted with the device key; it is kept in PlayerPrefs.
		string iv = PlayerPrefs.GetString("sqlite_iv"), key = PlayerPrefs.GetString("sqlite_key");
		Assert.False(string.IsNullOrEmpty(iv));
		using (var crypt = new CryptUtil { iv = Convert.FromBase64String(iv) })
			Assert.Equal(Server.DbKey, crypt.decrypt(key));

		Assert.Equal(Server.MasterVersion, DatabaseHelper.GetDatabaseVersion());
		Assert.Equal(Server.MasterVersion, PlayerPrefs.GetInt("master_version"));
		Assert.Equal(20, DatabaseHelper.GetPhotonSetting().city_join_limit); // the served row, not MPhoton's default 32
	}

	[Fact]
	public void TheFileIsEncryptedAndAnUpToDateDatabaseIsNotDownloadedAgain()
	{
		Refresh();
		DatabaseManager.CloseDb();

		// Without the key the SQLite kit cannot read the file.
		var db = new SQLiteDB();
		db.Open(DatabaseManager.DatabasePath);
		try { Assert.ThrowsAny<Exception>(() => new SQLiteQuery(db, "SELECT id FROM m_version")); }
		finally { db.Close(); }

		// The next refresh asks /asset/version, finds the same master version and keeps the file.
		DateTime written = File.GetLastWriteTimeUtc(DatabaseManager.DatabasePath);
		Assert.Equal((true, false), Refresh());
		Assert.Equal(written, File.GetLastWriteTimeUtc(DatabaseManager.DatabasePath));
		Assert.Equal(Server.MasterVersion, GameApiManager.instance.CurrentMasterVersion);
	}
}
