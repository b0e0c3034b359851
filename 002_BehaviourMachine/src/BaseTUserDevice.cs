/*
 * Field-only record extending BaseModel, mostly strings plus two ints.
 */
using UnityEngine;

public class BaseTUserDevice : BaseModel
{
	public int id;
	public string uuid;
	public string moderation_uuid;
	public string type;
	public string store_type;
	public string token;
	public int mod_delete_flag;
}
