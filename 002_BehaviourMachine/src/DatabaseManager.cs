/*
 * Reads one SQLite database and returns its rows either as DataTable rows or as BaseModel
 * instances, applying a decrypted key when the database is marked encrypted. Every public query
 * method first formats its SQL text, then goes through the lazily opened DB property into the
 * ExecuteQuery extension methods. Those methods step a SQLiteQuery and copy each column according
 * to its SQLite field type. The key is rebuilt on demand from two Base64 strings kept in
 * PlayerPrefs, so with MasterDB.gEncrypted set they must be stored before the first query. The
 * open connection and a cache of single models keyed by query text stay in static fields until
 * CloseDb and ClearCacheData.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// DB Manager
/// </summary>
public static class DatabaseManager
{
    private static readonly string DB_NAME 			= "weaponmaster.sqlite3";
    /// <summary>
    /// Cached Base64 text; an empty value means it has not been read from PlayerPrefs yet.
    /// </summary>
    private static string _DB_KEY_RAW_IV            = string.Empty;
    private static string _DB_KEY_RAW_KEY           = string.Empty;

    /// <summary>
    /// Decrypted key string, recomputed on every read. Both stored strings are Base64-decoded, and
    /// the key bytes are decrypted with the IV bytes. The result is empty when either stored string
    /// is empty. Text that is not valid Base64 makes Convert.FromBase64String throw a
    /// FormatException.
    /// </summary>
    private static string DB_KEY
    {
        get
        {
            if (DB_KEY_RAW_IV.Length == 0 || DB_KEY_RAW_KEY.Length == 0)
                return string.Empty;

            byte[] iv = Convert.FromBase64String(DB_KEY_RAW_IV);
            byte[] key = Convert.FromBase64String(DB_KEY_RAW_KEY);

            string db_key = string.Empty; // dec key

            // The using block disposes the CryptUtil right after the single decrypt call.
            using (CryptUtil crypt = new CryptUtil { iv = iv })
            {
                db_key = crypt.decrypt(key);
            }
            return db_key;
        }
    }

    /// <summary>
    /// 暗号化されたキーのバイナリ配列の文字列表現
    /// </summary>
    public static string DB_KEY_RAW_IV
    {
        // Reads PlayerPrefs only while the cached value is empty, so a preference that was never
        // set is looked up again on each read.
        get
        {
            if (_DB_KEY_RAW_IV.Length == 0)
                _DB_KEY_RAW_IV = PlayerPrefs.GetString("sqlite_iv");

            return _DB_KEY_RAW_IV;
        }
        // Writes to PlayerPrefs only when the new value differs from the cached one.
        set
        {
            if (string.Compare(_DB_KEY_RAW_IV, value) != 0)
            {
                _DB_KEY_RAW_IV = value;

                PlayerPrefs.SetString("sqlite_iv", _DB_KEY_RAW_IV);
            }
        }
    }

    /// <summary>
    /// 暗号化されたキーのバイナリ配列の文字列表現
    /// </summary>
    public static string DB_KEY_RAW_KEY
    {
        // Same lazy load as DB_KEY_RAW_IV, under its own preference name.
        get
        {
            if (_DB_KEY_RAW_KEY.Length == 0)
                _DB_KEY_RAW_KEY = PlayerPrefs.GetString("sqlite_key");

            return _DB_KEY_RAW_KEY;
        }
        // Same change-only write as DB_KEY_RAW_IV.
        set
        {
            if (string.Compare(_DB_KEY_RAW_KEY, value) != 0)
            {
                _DB_KEY_RAW_KEY = value;

                PlayerPrefs.SetString("sqlite_key", _DB_KEY_RAW_KEY);
            }
        }
    }

    private static SQLiteDB _DB = null;

    /// <summary>
    /// Checks MasterDB.gUseStreamingAssets on every read. An already open connection keeps the path
    /// that was current when DB first opened it.
    /// </summary>
    public static string DatabasePath
    {
        get
        {
            if( MasterDB.gUseStreamingAssets == true )
            {
                return System.IO.Path.Combine(Application.streamingAssetsPath, DB_NAME);
            }
            else
            {
                return System.IO.Path.Combine(Application.persistentDataPath, DB_NAME);
            }
        }
    }

    /// <summary>
    /// データベース存在判定
    /// </summary>
    /// <returns></returns>
    public static bool IsExists()
    {
        // Tests the path for the current flag value, which need not be the file already held open.
        if (System.IO.File.Exists(DatabasePath) == true)
        {
            return true;
        }
        return false;
    }


    /// <summary>
    /// SQLite DB
    /// </summary>
    private static SQLiteDB DB
    {
        // Opens the file on first use and keeps the connection in _DB. With gEncrypted set, a
        // non-empty key is applied right after Open. An empty key closes the handle and throws,
        // leaving _DB null so the next access tries again. DB_KEY is decrypted anew at each
        // reference here.
        get
        {
            if (DatabaseManager._DB == null)
            {
                // オープン
                SQLiteDB db = new SQLiteDB();
                db.Open(DatabasePath);

                //暗号化対応
                if(MasterDB.gEncrypted == true && string.IsNullOrEmpty(DB_KEY) == false)
                {
                    db.Key(DB_KEY);
                }
                else if (MasterDB.gEncrypted == true && string.IsNullOrEmpty(DB_KEY) == true)
                {
                    db.Close();
                    Debug.LogError("UNABLE TO DECODE DB KEY");
                    throw new UnityException("UNABLE TO DECODE DB KEY");
                }
                DatabaseManager._DB = db;
            }

            return DatabaseManager._DB;
        }
    }

    /// <summary>
    /// すべてのレコード取得
    /// </summary>
    /// <param name="query">Query.</param>
    /// <param name="param">Parameter.</param>
    public static IList<DataRow> ExecuteQuery(string query, params object[] param)
    {
        // string.Format runs only when arguments are given. For example, ("select * from w where
        // id = {0}", 7) sends "select * from w where id = 7". With no arguments, braces in the
        // text pass through unchanged.
        string q = query;
        if (param != null && param.Length > 0)
        {
            q = string.Format(query, param);
        }

        // A statement that fails to prepare gives back a fresh DataTable, whose Rows are returned
        // as they are.
        DataTable dt = DatabaseManager.ExecuteQuery(DB, q);
        return dt.Rows;
    }
    /// <summary>
    /// Uses the same formatting rule as the untyped overload, but returns null when the statement
    /// cannot be prepared.
    /// </summary>
    public static IList<T> ExecuteQuery<T>(string query, params object[] param) where T : BaseModel
    {
        string q = query;
        if (param != null && param.Length > 0)
        {
            q = string.Format(query, param);
        }

        return DatabaseManager.ExecuteQuery<T>(DB, q);
    }

    /// <summary>
    /// 最初の一件記録を取得
    /// </summary>
    /// <returns>The query first.</returns>
    /// <param name="query">Query.</param>
    /// <param name="param">Parameter.</param>
    public static DataRow ExecuteQueryFirst(string query, params object[] param)
    {
        string q = query;
        if (param != null && param.Length > 0)
        {
            q = string.Format(query, param);
        }
        // Passes limit 1, so stepping stops after the first row; returns null when there is none.
        DataTable dt = DatabaseManager.ExecuteQuery(DB, q, 1);
        if (dt.Rows.Count > 0)
        {
            return dt.Rows[0];
        }

        return null;
    }

    /// <summary>
    /// Maps exact query text to the model last returned for it. Entries last until ClearCacheData;
    /// CloseDb leaves them in place.
    /// </summary>
    private static Dictionary<string,BaseModel> _cacheData = new Dictionary<string,BaseModel>();
    /// <summary>
    /// Takes no format arguments, so the query is complete text and doubles as the cache key. A hit
    /// returns the same cached instance, so edits to it are seen by later callers. A miss fetches
    /// one row and caches it only when found. An empty or failed result logs an error and returns
    /// null, and the query runs again on the next call.
    /// </summary>
    public static T ExecuteQueryFirst<T>(string query) where T : BaseModel
    {
        if(HasDataOnCache(query)) {
            return GetDataFromCache<T>(query);
        }
        IList<T> ranks = DatabaseManager.ExecuteQuery<T>(DB, query, 1);
        if (ranks != null && ranks.Count > 0)
        {
            T data = ranks[0];
            AddDataIntoCache(query, data);
            return data;
        }
        Debug.LogError("no data : " + typeof(T) + " : sql : " + query);
        return null;
    }//end of func

    /// <summary>
    /// 指定テーブル最初の一件記録を取得
    /// </summary>
    /// <param name="table">取得テーブル</param>
    /// <param name="where">Where句</param>
    /// <param name="param">Parameter.</param>
    public static DataRow FindFirst(string table, string where=null, params object[] param)
    {
        // Appends " where " plus the formatted clause only when a clause is given. For example,
        // ("unit", "id = {0}", 4) runs "select * from unit where id = 4". No limit is passed, so
        // every matching row is read before the first one is returned.
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("select * from ");
        sb.Append(table);
        if (where != null && where.Length>0) {
            if (param != null && param.Length > 0)
            {
                where = string.Format(where, param);
            }
            sb.Append(" where ");
            sb.Append(where);
        }
        string q = sb.ToString();
        DataTable dt = DatabaseManager.ExecuteQuery(DB, q);
        if (dt.Rows.Count > 0)
        {
            return dt.Rows[0];
        }

        return null;
    }

    /// <summary>
    /// 指定テーブル検索する
    /// </summary>
    /// <param name="table"></param>
    /// <param name="where">Where句</param>
    /// <param name="param"></param>
    /// <returns></returns>
    public static IList<DataRow> Find(string table, string where=null, params object[] param)
    {
        // Builds the query the same way as FindFirst and returns all matching rows; a null or
        // empty where reads the whole table.
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.Append("select * from ");
        sb.Append(table);
        if (where != null && where.Length>0) {
            if (param != null && param.Length > 0)
            {
                where = string.Format(where, param);
            }
            sb.Append(" where ");
            sb.Append(where);
        }
        string q = sb.ToString();

        DataTable dt = DatabaseManager.ExecuteQuery(DB, q);
        return dt.Rows;
    }

    /// <summary>
    /// Execute query.
    /// </summary>
    /// <param name="db">Db.</param>
    /// <param name="query">Query.</param>
    /// <param name='limit'>Maximum number of records to return. -1 is no limit.</param>
    public static DataTable ExecuteQuery(this SQLiteDB db, string query, int limit = -1)
    {
        // Copies each stepped row into the DataTable. Column names are added on the first row
        // only, so a query with no rows returns a table without columns. A limit of -1 or 0 reads
        // every row; with limit 2 the loop breaks right after the second row is added.
        SQLiteQuery r = null;
        DataTable result = new DataTable();

        try
        {
            r = new SQLiteQuery(db, query);
        }
        catch (System.Exception e)
        {
            // Prepare errors are logged and turned into the empty table instead of propagating.
            Debug.LogException(e);
            return result;
        }

        int columnIndex = -1;
        int rowCount = 0;
        while (r.Step())
        {
            // columnIndex doubles as the column count, and -1 marks that the headers have not been
            // read yet.
            if (columnIndex <= -1)
            {
                columnIndex = r.Names.Length;
                foreach (string name in r.Names)
                {
                    result.Columns.Add(name);
                }
            }

            object[] row = new object[columnIndex];
            for (int i = 0; i < columnIndex; i++)
            {
                // Each value is stored by its runtime SQLite type, so one column can hold
                // different types across rows. A type not listed here leaves the slot null.
                switch (r.GetFieldType(i))
                {
                    case SQLiteQuery.FieldType.SQLITE_INTEGER:
                        row[i] = r.GetInteger(i);
                        break;

                    case SQLiteQuery.FieldType.SQLITE_TEXT:
                        row[i] = r.GetString(i);
                        break;

                    case SQLiteQuery.FieldType.SQLITE_FLOAT:
                        row[i] = r.GetDouble(i);
                        break;

                    case SQLiteQuery.FieldType.SQLITE_BLOB:
                        row[i] = r.GetBlob(i);
                        break;

                    case SQLiteQuery.FieldType.SQLITE_NULL:
                        row[i] = null;
                        break;
                }
            }
            result.AddRow(row);

            rowCount++;

            if (limit > 0 && rowCount >= limit)
                break;
        }
        // Releases the statement after the last row or after the limit break.
        r.Release();
        return result;
    }

    /// <summary>
    /// Builds one T per row with Activator.CreateInstance, which needs a public parameterless
    /// constructor, and passes each column to SetValue under its column name. Returns null if the
    /// statement cannot be prepared and an empty list when no rows come back.
    /// </summary>
    public static IList<T> ExecuteQuery<T>(this SQLiteDB db, string query, int limit = -1) where T : BaseModel
    {
        SQLiteQuery r = null;
        try
        {
            r = new SQLiteQuery(db, query);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return null;
        }

        string[] columnsName = null;

        List<T> result = new List<T>();
        int columnIndex = -1;
        int rowCount    = 0;
        while (r.Step())
        {
            if( columnIndex <= -1)
            {
                columnIndex = r.Names.Length;
                columnsName = r.Names;            
            }

            T data = (T)System.Activator.CreateInstance(typeof(T));

            for (int i = 0; i < columnIndex; i++)
            {
                switch (r.GetFieldType(i))
                {
                    case SQLiteQuery.FieldType.SQLITE_INTEGER:
                        data.SetValue(columnsName[i], r.GetInteger(i));
                        break;

                    case SQLiteQuery.FieldType.SQLITE_TEXT:
                        data.SetValue(columnsName[i], r.GetString(i));
                        break;

                    case SQLiteQuery.FieldType.SQLITE_FLOAT:
                        // Floating values are narrowed from double to float before SetValue.
                        data.SetValue(columnsName[i], (float)r.GetDouble(i));
                        break;

                    case SQLiteQuery.FieldType.SQLITE_BLOB:
                        data.SetValue(columnsName[i], r.GetBlob(i));
                        break;

                    case SQLiteQuery.FieldType.SQLITE_NULL:
                        data.SetValue(columnsName[i], null);
                        break;
                }
            }
            result.Add(data);

            rowCount++;

            if (limit > 0 && rowCount >= limit)
                break;
        }
        r.Release();

        return result;
    }

    /// <summary>
    /// データの件数を調べる
    /// </summary>
    /// <param name="db">Db.</param>
    /// <param name="query">Query.</param>
    public static int ExecuteCountQuery(this SQLiteDB db, string query)
    {
        // Counts rows by stepping through the whole result; the variable named columnIndex holds
        // that row count. "select * from t" over 3 rows gives 3, while "select count(*) from t"
        // gives 1, since the count value itself is never read. Prepare errors are logged and give
        // 0.
        SQLiteQuery r = null;

        try
        {
            r = new SQLiteQuery(db, query);
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            return 0;
        }

        int columnIndex = 0;

        while (r.Step())
        {
            columnIndex=columnIndex+1;           
        }

        r.Release();
            
        return columnIndex;
    }



    /// <summary>
    /// DBを閉じる
    /// </summary>
    public static void CloseDb()
    {
        // Nulling _DB makes the next DB access open and key the file again. The model cache is
        // kept.
        if (_DB != null)
        {
            _DB.Close();
            _DB = null;
        }
    }

    #region cache methods

    private static bool HasDataOnCache(string query) {
        return _cacheData.ContainsKey(query);
    }//end of func

    /// <summary>
    /// The as cast gives null when the entry under the same query text was cached for another model
    /// type.
    /// </summary>
    private static T GetDataFromCache<T>(string query) where T:BaseModel
    {
        if(_cacheData.ContainsKey(query))
        {
            return _cacheData[query] as T;
        }
        return null;
    }//end of func

    /// <summary>
    /// A second store for the same query replaces the earlier model.
    /// </summary>
    private static void AddDataIntoCache(string query, BaseModel data)
    {
        if(!_cacheData.ContainsKey(query))
        {
            _cacheData.Add(query, data);
        }
        else
        {
            _cacheData[query] = data;
        }
    }//end of func

    public static void ClearCacheData()
    {
        _cacheData.Clear();
    }//end of func

    #endregion

}//end of class
