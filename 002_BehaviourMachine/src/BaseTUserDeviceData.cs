/*
 * Field-only record extending BaseModel: user_id plus two strings.
 */
using UnityEngine;

public class BaseTUserDeviceData : BaseModel
{
	public int user_id;
	public string device_name;
	public string os_version;
}
