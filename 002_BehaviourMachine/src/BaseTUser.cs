/*
 * Field-only record extending BaseModel, with no methods or logic of its own.
 */
using UnityEngine;

public class BaseTUser : BaseModel
{
	public int id;
	public string name;
	/// <summary>
	/// birthday, town_join_at and logged_at are held as strings, not as date types, so any date
	/// handling is left to the code that reads them.
	/// </summary>
	public string birthday;
	public string invite_code;
	public string comment;
	public int exp;
	public int gold;
	public int dia;
	public int dia_charge;
	public int gachap;
	public int eventp;
	public int friends_charge;
	public int smiths;
	public int smith_lv;
	public int store_lv;
	public int max_lv;
	public int speed;
	public int world_id;
	public int tutorial;
	public int skip;
	public string town_join_at;
	public string logged_at;
	public int mod_delete_flag;
}
