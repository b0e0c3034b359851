/*
 * Field-only record extending BaseModel; serial_code and used_at are strings.
 */
using UnityEngine;

public class BaseTUserSerialUsed : BaseModel
{
	public int user_id;
	public string serial_code;
	public int only_once;
	public string used_at;
}
