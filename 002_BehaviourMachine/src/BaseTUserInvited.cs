/*
 * Field-only record extending BaseModel, holding four int fields.
 */
using UnityEngine;

public class BaseTUserInvited : BaseModel
{
	public int user_id;
	public int campaign_id;
	public int media_type;
	public int invited_users;
}
