/*
 * Field-only record extending BaseModel, holding three int fields.
 */
using UnityEngine;

public class BaseTUserItem : BaseModel
{
	public int user_id;
	public int item_id;
	public int num;
}
