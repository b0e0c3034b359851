/*
 * Field-only record extending BaseModel, holding three int fields.
 */
using UnityEngine;

public class BaseTUserGachaTicket : BaseModel
{
	public int user_id;
	public int ticket_id;
	public int num;
}
