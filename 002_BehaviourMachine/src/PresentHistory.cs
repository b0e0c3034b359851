/*
 * Keeps a local SQLite log of received presents, each stored as a JSON row with an id and a unix
 * time. The singleton is created lazily; its constructor opens the database file, which lives
 * under streamingAssets in the editor and under persistentDataPath elsewhere. Addlog writes rows.
 * TakeHistoryList reloads up to a given number of rows into the shared _historyList, and
 * GetHistoryData searches only that list, so TakeHistoryList must run first. The finalizer closes
 * the connection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using LitJson;

/// <summary>
/// プレゼント機能の汎用履歴生成クラス
/// シングルトンにする必要があるので、普通のクラスで作っています
/// </summary>
public class PresentHistory {

	public static PresentHistory _instance = null;
	static public string DB_NAME = "presenthistory.sqlite3";
	static public string TABLE_NAME = "presenthistory";
	
	SQLiteDB _sqlite;
	string _filepath;
	bool _IsOpen = false;
	public class PresentHistoryData {
		public int id;
		public string json;
		public int create_unix_time;
		private TUserPresent _UserPresent = null;
		public TUserPresent UserPresent {
			// The JSON is parsed on first access and the result is cached, so later changes to
			// json are not reflected.
			get {
				if(_UserPresent == null){
					_UserPresent = JsonMapper.ToObject<TUserPresent>(json);
				}
				return _UserPresent;
			}
		}
	}
	
	public List<PresentHistoryData> _historyList = new List<PresentHistoryData>();
	
	public static PresentHistory instance {
		get {
			if(_instance == null){
				_instance = new PresentHistory();
			}
			return _instance;
		}
	}
	
	public SQLiteDB GetSqlite() {
		if(_sqlite==null) {
			_sqlite=new SQLiteDB();
		}
		return _sqlite;
	}
	
	~PresentHistory(){
		Close();
	}
	
	private PresentHistory(){
		_filepath = DatabasePath( DB_NAME );
		// The file's existence is read before Open, so the table is created only when the file was
		// absent beforehand; if the file exists but lacks the table, nothing creates it.
		bool IsNoTable = !File.Exists( _filepath );
		Open();
		//　データベース自体初回生成時のみ、テーブルを作る
		if( IsNoTable ){
			CreateTable();
		}
	}
	
	public void Open(){
		SQLiteDB _sqlite = GetSqlite();
		// The database is opened only when no connection exists, but the flag is set in either
		// case.
		if( _sqlite.Connection() == null ){
			_sqlite.Open(_filepath);
		}
		_IsOpen = true;
	}
	public void Close(){
		SQLiteDB _sqlite = GetSqlite();
		if( _sqlite.Connection() != null ){
			_sqlite.Close();
		}
		_IsOpen = false;
	}
	
	/// <summary>
	/// Sqlクエリを実行します。
	/// </summary>
	/// <param name='sql'>Sql.</param>
	private SQLiteQuery ExecQuery(string sql) {
		if(!_IsOpen){
			Open();
		}
		return new SQLiteQuery(_sqlite, sql);
	}
	
	private string DatabasePath(string filename) {
		// パスを助ける
		if (Application.isEditor) {
			return Path.Combine(Application.streamingAssetsPath, filename);
			
		} else {
			return Path.Combine(Application.persistentDataPath, filename);
		}
	}
	
	/// <summary>
	/// テーブルを作る
	/// </summary>
	void CreateTable(){
		string sql = "CREATE TABLE IF NOT EXISTS "+TABLE_NAME+" (" + "\n" +
		"  id INTEGER PRIMARY KEY AUTOINCREMENT," + "\n" +
		"  json TEXT," + "\n" +
		"  create_unix_time INTEGER );";
		
		SQLiteQuery query = ExecQuery( sql );
		query.Step();
		query.Release();query = null;
	}
	
	/// <summary>
	/// ログを追加する
	/// </summary>
	public void Addlog(int id, string json, long date_unixtime){
		StringBuilder sb = new StringBuilder();
		sb.Append( "INSERT INTO " ).Append( TABLE_NAME );
		sb.Append( " (id,json,create_unix_time)VALUES(" );
		sb.Append( id.ToString() );
		sb.Append( "," );
		// Null JSON is stored as an empty string, and single quotes are doubled for the SQL
		// literal, so it's becomes 'it''s'.
		sb.Append( "'" ).Append( (json ?? string.Empty).Replace( "'", "''" ) ).Append( "'" );
		sb.Append( "," );
		sb.Append( date_unixtime.ToString() );
		sb.Append( ");" );
		
		// The id is written into the primary key as given, so a repeated id makes the insert fail;
		// that exception is logged and not rethrown.
		try{
			SQLiteQuery query = ExecQuery( sb.ToString() );
			query.Step();
			query.Release();query = null;
		}catch(Exception e){
			Debug.LogError( e.ToString() );
		}
	}
	
	/// <summary>
	/// プレゼント履歴データを取得セットする
	/// </summary>
	/// <param name='limit'>リミット</param>
	public List<PresentHistoryData> TakeHistoryList(int limit=200){
		StringBuilder sb = new StringBuilder();
		sb.Append( "SELECT * FROM " ).Append( TABLE_NAME );
		sb.Append( " limit " ).Append( limit.ToString() );
		sb.Append( ";" );
		// The cached list is cleared and refilled in place, so a list returned earlier shows the
		// new rows as well.
		_historyList.Clear();
		
		SQLiteQuery query = ExecQuery( sb.ToString() );
		while(query.Step()){
			PresentHistoryData data = new PresentHistoryData();
			data.id = query.GetInteger("id");
			data.json = query.GetString("json");
			data.create_unix_time = query.GetInteger("create_unix_time");
			_historyList.Add(data);
		}
		query.Release();query = null;
		
		return _historyList;
	}
	
	/// <summary>
	/// プレゼントIDから、プレゼントデータを取得するのｙ
	/// </summary>
	/// <returns>The history data.</returns>
	/// <param name="id">プレゼントID</param>
	public TUserPresent GetHistoryData( int id){
		// Only the cache filled by TakeHistoryList is searched; the method returns null when no
		// row matches or when the matching id is not positive.
		var ret = _historyList.FirstOrDefault( r => r.id == id );
		if(ret != null && ret.id>0){
			return ret.UserPresent;
		}
		return null;
	}
	
}
