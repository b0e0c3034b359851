/*
 * Field-only record extending BaseModel: user_id int, room_pass string.
 */
using UnityEngine;

public class BaseTUserPrivateRoom : BaseModel
{
	public int user_id;
	public string room_pass;
}
