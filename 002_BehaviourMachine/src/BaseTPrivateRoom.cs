/*
 * Field-only record extending BaseModel: room_pass string, users int.
 */
using UnityEngine;

public class BaseTPrivateRoom : BaseModel
{
	public string room_pass;
	public int users;
}
