/*
 * Field-only record extending BaseModel; flags such as non_delete and receive_flag are ints, while
 * message, limited_at and param are strings.
 */
using UnityEngine;

public class BaseTUserPresent : BaseModel
{
	public int id;
	public int user_id;
	public int commodity_type;
	public int commodity_id;
	public int commodity_num;
	public int sender_id;
	public int message_type;
	public string message;
	public int non_delete;
	public int receive_flag;
	public string limited_at;
	public string param;
	public int battle_id;
	public int reboxed;
}
