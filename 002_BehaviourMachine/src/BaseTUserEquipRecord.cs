/*
 * Field-only record extending BaseModel, holding five int fields.
 */
using UnityEngine;

public class BaseTUserEquipRecord : BaseModel
{
	public int user_id;
	public int equip_type;
	public int equip_id;
	public int addition;
	public int evolved;
}
