/*
 * Field-only record extending BaseModel; slot_list and present_box are strings, and user_equip_id
 * is a long.
 */
using UnityEngine;

public class BaseTGachaResult : BaseModel
{
	public int type;
	public int id;
	public string slot_list;
	public int num;
	public int substitute_type;
	public int substitute_id;
	public int substitute_num;
	public long user_equip_id;
	public string present_box;
}
