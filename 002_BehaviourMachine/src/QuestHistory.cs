/*
 * Keeps integer ids in a dedicated SQLite file behind a lazily created singleton. The constructor
 * sets the path, opens the connection and creates the single-column table when the file did not
 * exist. Addlog inserts one id per call, and TakeHistoryList reloads all stored ids into a list
 * owned by the instance. ExecQuery reopens the connection after Close, so the object stays usable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class QuestHistory  {
	public static string DB_NAME="questhistory.sqlite3";
	public static string TABLE_NAME="questhistory";
	public static QuestHistory _instance;
	private SQLiteDB _sqlite;
	private string _filepath;
	private bool _IsOpen;
	public List<int> _historyList=new List<int>();

	private QuestHistory(){
		_filepath=DatabasePath(DB_NAME);

		// The check precedes Open. CreateTable therefore runs only for a file missing at that
		// moment, and IF NOT EXISTS keeps a repeat harmless.
		bool fileExisted=System.IO.File.Exists(_filepath);

		Open ();
		if( fileExisted==false){
			CreateTable();
		}
	}

	public static QuestHistory instance {
		get {
			if( _instance==null){
				_instance=new QuestHistory();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Lazily creates the SQLiteDB object shared by Open, Close and ExecQuery.
	/// </summary>
	public SQLiteDB GetSqlite(){
		if (_sqlite == null) {
			_sqlite = new SQLiteDB ();
		}
		return _sqlite;
	}


	~QuestHistory(){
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
	/// StreamingAssets in the editor, the persistent data folder elsewhere.
	/// </summary>
	private string DatabasePath(string filename)
	{
		if( Application.isEditor ){
			return System.IO.Path.Combine(Application.streamingAssetsPath, filename);
		}
		else{
			return System.IO.Path.Combine(Application.persistentDataPath, filename);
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
	/// The id column is the primary key, so one value can be stored only once. Exceptions from
	/// preparing or stepping are logged and swallowed.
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
	/// Reuses _historyList, clearing and refilling it, so earlier returned references see the new
	/// contents. The SQL has no ORDER BY and stops at limit rows.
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
	 
}//end of class

// end of file
