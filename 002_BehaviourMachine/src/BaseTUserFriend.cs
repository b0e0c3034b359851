/*
 * Field-only record extending BaseModel; unix_timestamp is an int.
 */
using UnityEngine;

public class BaseTUserFriend : BaseModel
{
	public int user_id;
	public int friend_id;
	public int status;
	public int unix_timestamp;
}
