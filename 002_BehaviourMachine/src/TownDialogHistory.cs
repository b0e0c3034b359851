/*
 * Keeps integer ids in a dedicated SQLite file, one row each, behind a lazily created singleton.
 * Building the instance resolves the path, opens the connection and creates the table if the file
 * was missing. Addlog appends an id, and TakeHistoryList reads them back into a list held by the
 * instance. ExecQuery reopens the connection whenever Close has run, so later calls still work.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class TownDialogHistory {
	public static string DB_NAME="towndialoghistory.sqlite3";
	public static string TABLE_NAME="towndialoghistory";
	public static TownDialogHistory _instance;
	private SQLiteDB _sqlite;
	private string _filepath;
	private bool _IsOpen;
	public List<int> _historyList=new List<int>();

	private TownDialogHistory(){
		_filepath=DatabasePath(DB_NAME);

		// Tested before Open. CreateTable then runs only when the file was absent at that point,
		// and its IF NOT EXISTS makes a second run harmless.
		bool fileExists=System.IO.File.Exists(_filepath);

		Open ();
		if( fileExists==false){
			CreateTable();
		}
	}

	public static TownDialogHistory instance {
		get {
			if( _instance==null){
				_instance=new TownDialogHistory();
			}
			return _instance;
		}
	}

	/// <summary>
	/// Lazily creates the SQLiteDB object used by Open, Close and ExecQuery.
	/// </summary>
	public SQLiteDB GetSqlite(){
		if (_sqlite == null) {
			_sqlite = new SQLiteDB ();
		}
		return _sqlite;
	}


	~TownDialogHistory(){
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
	/// The editor reads StreamingAssets; other builds use the persistent data folder.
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
	/// Because id is the primary key, each value can be stored once. Any exception while preparing
	/// or stepping is logged, not rethrown.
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
	/// Clears and refills the one _historyList and returns it, so a reference kept from an earlier
	/// call changes as well. At most limit rows are read, with no ORDER BY.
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
// endn of file
