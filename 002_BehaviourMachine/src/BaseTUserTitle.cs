/*
 * Field-only record extending BaseModel, holding three int fields.
 */
using UnityEngine;

public class BaseTUserTitle : BaseModel
{
	public int user_id;
	public int title_id;
	public int selected;
}
