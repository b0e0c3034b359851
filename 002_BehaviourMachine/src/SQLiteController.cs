/*
 * Wraps one SQLiteDB connection behind a static instance that GetInstance returns for any file
 * name. Each GetInstance call replaces the static file name and path. Open runs only while the
 * connection is closed, so later names change IsDBFail but not the file already open. ExecQuery
 * returns a prepared query for the caller to step and release; Exec does both for statements whose
 * rows are not read.
 */
using UnityEngine;
using System;
 
using System.IO;

public class SQLiteController  {

	private static string _filename=null;

	private SQLiteDB _sqlite;
	private static string _full_path;
	private bool _IsOpen;
	private static SQLiteController sc;


	public SQLiteController(){


	}
	~SQLiteController(){
		Close ();
	}

	/// <summary>
	/// Always returns the one static instance, after storing filename and its full path for later
	/// Open and IsDBFail calls.
	/// </summary>
	public static SQLiteController GetInstance(string filename){
		_filename=filename;

		_full_path = DatabasePath (_filename);

		if (sc == null) {
			sc = new SQLiteController();
		}
		return sc;

	}

	private SQLiteDB GetSqlite(){
		if (_sqlite == null) {
			_sqlite = new SQLiteDB ();
		}
		return _sqlite;
	}

	private void Open(){
		string filepath = DatabasePath(_filename);

		SQLiteDB sqlite = GetSqlite();
		if (sqlite.Connection () == null) {
			sqlite.Open(filepath);
		}
		_IsOpen = true;
	}
		 
	private void Close(){
		SQLiteDB sqlite = GetSqlite();
		if (sqlite.Connection () != null) {
			sqlite.Close ();
		}
		_IsOpen = false;
	}

	/// <summary>
	/// True when a file exists at the path from the latest GetInstance call.
	/// </summary>
	public bool IsDBFail(){
		if (System.IO.File.Exists (_full_path) == true) {
			return true;
		}
		return false;
	}

	public SQLiteQuery ExecQuery (string sql){
		if (_IsOpen == false) {
			Open ();
		}
			
		return new SQLiteQuery (_sqlite, sql);
	}
	/// <summary>
	/// Steps once and releases, which suits statements such as CREATE or INSERT whose results are
	/// not read.
	/// </summary>
	public void Exec(string sql){
		SQLiteQuery q = ExecQuery(sql);
		q.Step();
		q.Release ();
		q = null;
	}

	static private string DatabasePath(string filename)
	{
		if( Application.isEditor ){
			return System.IO.Path.Combine(Application.streamingAssetsPath, filename);
		}
		else{
			return System.IO.Path.Combine(Application.persistentDataPath, filename);
		}
	}
}//end of class

public class SqliteException : Exception{
	public SqliteException(string message) : base(message)
	{}
}
