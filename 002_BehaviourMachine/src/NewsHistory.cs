/*
 * Keeps integer ids in a dedicated SQLite file, one row per id, behind a lazily created singleton.
 * The constructor fixes the file path, opens it and creates the table when the file was missing.
 * Addlog inserts ids, and TakeHistoryList reads them back into a list the instance keeps.
 * ExecQuery reopens the connection whenever Close has run, so calls may follow Close.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

using System.IO;

public class NewsHistory  {
	public static string DB_NAME="newshistory.sqlite3";
	public static string TABLE_NAME="newshistory";
	public static NewsHistory _instance;
	private SQLiteDB _sqlite;
	private string _filepath;
	private bool _IsOpen;
	public List<int> _historyList=new List<int>();

	private NewsHistory(){
		_filepath=DatabasePath(DB_NAME);

		// Existence is checked before Open. CreateTable runs only when the file was absent at that
		// moment, and its IF NOT EXISTS keeps a repeated run harmless.
		bool fileExisted=System.IO.File.Exists(_filepath);

		Open ();
		if( fileExisted==false){
			CreateTable();
		}
	}

	public static NewsHistory instance {
		get {
			if( _instance==null){
				_instance=new NewsHistory();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Creates the SQLiteDB object on first need; Open and Close both go through it.
	/// </summary>
	public SQLiteDB GetSqlite(){
		if (_sqlite == null) {
			_sqlite = new SQLiteDB ();
		}
		return _sqlite;
	}


	~NewsHistory(){
		Close();
	}

	public void Open(){
		SQLiteDB sqlite = GetSqlite();
		if (sqlite.Connection () == null) {
			sqlite.Open(_filepath);
		}
		_IsOpen = true;
	}
		 
	public void Close(){
		SQLiteDB sqlite = GetSqlite();
		if (sqlite.Connection () != null) {
			sqlite.Close ();
		}
		_IsOpen = false;
	}

	private SQLiteQuery ExecQuery (string sql){
		if (_IsOpen == false) {
			Open ();
		}
		
		return new SQLiteQuery (_sqlite, sql);
	}



	/// <summary>
	/// Editor runs use StreamingAssets, other builds the persistent data folder.
	/// </summary>
	private string DatabasePath(string filename)
	{
		if( Application.isEditor ){
			return Path.Combine(Application.streamingAssetsPath, filename);
		}
		else{
			return Path.Combine(Application.persistentDataPath, filename);
		}
	}

	private void CreateTable(){
		string sql = "CREATE TABLE IF NOT EXISTS " + TABLE_NAME + " (\n"
			+ "  id INTEGER PRIMARY KEY AUTOINCREMENT);";
		SQLiteQuery q = ExecQuery (sql);
		q.Step();
		q.Release ();
		q = null;
	}

	/// <summary>
	/// id is the primary key, so each value can be stored once. Any exception while preparing or
	/// stepping is logged, not rethrown.
	/// </summary>
	public void Addlog(int id){
		StringBuilder sb = new StringBuilder ();
		sb.Append ("INSERT INTO ");
		sb.Append (TABLE_NAME);
		sb.Append (" (id)");
		sb.Append ("VALUES(");
		sb.Append (id.ToString());
		sb.Append (");");
		try {
			SQLiteQuery q = ExecQuery(sb.ToString());
			q.Step();
			q.Release ();
			q = null;
		} catch (System.Exception e) {
			Debug.LogError(e.ToString());
		}
	}
	/// <summary>
	/// Clears and refills the same _historyList and returns it, so a list held from an earlier call
	/// changes too. At most limit rows are read, with no ORDER BY.
	/// </summary>
	public List<int> TakeHistoryList(int limit=10000){
		StringBuilder sb = new StringBuilder ();
		sb.Append ("SELECT * FROM ");
		sb.Append (TABLE_NAME);
		sb.Append (" limit ");
		sb.Append (limit.ToString());
		sb.Append (";");

		_historyList.Clear();
		SQLiteQuery q = ExecQuery(sb.ToString());
		while (q.Step()){
			_historyList.Add(q.GetInteger("id"));
		}

		q.Release ();
		q = null;
		return _historyList;
	}
	 

}
// end of file
