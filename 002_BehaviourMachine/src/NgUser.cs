/*
 * Stores a capped list of users in the ng_users table through the shared SQLiteController. Each
 * static method first calls GetDBInstance, which creates the table when the database file does not
 * yet exist, and then runs its own statement. AddUser reads the whole list to enforce MAX_NG_USER.
 * Once that cap is reached, it shows a one-button dialog instead of inserting.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class NgUser  {

	public NgUser(){
    }
	public struct userinfo {
		public int userid;
		public string username;
	}

    private static string tablename="ng_users";
    private static string dbfimename ="ng_userss.sqlite3";
	public List<userinfo> users = new List<userinfo>();

	const int MAX_NG_USER = 100;

	/// <summary>
	/// IsDBFail is true when the file exists, so CREATE TABLE runs only for a missing file. The
	/// controller opens the connection on this first Exec.
	/// </summary>
	public static SQLiteController GetDBInstance(string name){
		SQLiteController sc= SQLiteController.GetInstance(name);
		if (sc.IsDBFail () == false) {
			string query = "CREATE TABLE IF NOT EXISTS " + tablename + " (\n                " +
				"user_id INTEGER PRIMARY KEY, \n                " +
				"user_name TEXT,\n                " +
				"create_unix_time INTEGER );";
			sc.Exec (query);
		}
		return sc;

	}
	public static bool AddUser(int userid,string username){
        List<userinfo> u = GetNgUsers();

        // At MAX_NG_USER entries (100) the insert is refused even for an id already listed, since
        // this check precedes INSERT OR REPLACE. Both dialog callbacks play the same sound and
        // close.
        if (u.Count>=MAX_NG_USER)
        {
            SoundManager.instance.PlaySE(1, 4);
            DialogManager.OpenDialogOneButton("NGリスト登録上限に達しました", "これ以上NGリストに登録する事ができません。", "OK",
                 () =>
                 {
                     SoundManager.instance.PlaySE(1, 1);
                     DialogManager.Close();
                 },
                () =>
                {
                    SoundManager.instance.PlaySE(1, 1);
                    DialogManager.Close();
                }
            );
            return false;
        }

        SQLiteController sc= GetDBInstance(dbfimename);
		long _now = UnixTime.Now();

		// Single quotes are doubled for the SQL literal, so O'Neil becomes 'O''Neil'. A null name
		// is stored as empty.
		string safeName = (username ?? string.Empty).Replace("'", "''");
		// Values follow the table's column order. INSERT OR REPLACE overwrites the name and time
		// for an existing user_id.
		string query ="INSERT OR REPLACE INTO "+tablename+" VALUES ( " + userid  + ",'" + safeName+  "',"+_now.ToString()+");";
		sc.Exec(query);

        return true;
	}//end of func
	public static void DleteUser(int userid){
		SQLiteController sc= GetDBInstance(dbfimename);
		
		string query =  "DELETE FROM "+tablename+" WHERE user_id = "+ userid.ToString();
		
		sc.Exec(query);
	}
	/// <summary>
	/// Returns a default userinfo, with userid 0 and username null, when no row matches.
	/// </summary>
	public static userinfo GetUser(int userid){
		SQLiteController sc= GetDBInstance(dbfimename);

		string query =  "SELECT * FROM "+tablename+" WHERE user_id = "+ userid.ToString();

		SQLiteQuery q = sc.ExecQuery(query);

		userinfo r;

		r=new userinfo();
		while (q.Step()){
			r.userid = q.GetInteger ("user_id");
            r.username= q.GetString("user_name");

            if ( r.userid == userid ) {
                q.Release ();
                q = null;
                return r;
            }
		}

		q.Release ();
		q = null;
		return r;
	}//end of func

	public static List<userinfo> GetNgUsers(){
        SQLiteController sc= GetDBInstance(dbfimename);
        List<userinfo> l = new List<userinfo> ();
		
		string query="SELECT * FROM "+tablename + "" ;
		
		SQLiteQuery q = sc.ExecQuery (query);

        // userinfo is a struct, so Add stores a copy and reusing r keeps the entries distinct.
        userinfo r; r=new userinfo();
		while (q.Step()){
			r.userid = q.GetInteger ("user_id");
            r.username= q.GetString("user_name");
			l.Add(r);
		}
		q.Release ();
		q = null;
		return l;
	}//end of func

}//end of class
// endn of file
