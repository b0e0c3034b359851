/*
 * Field-only record extending BaseModel, holding four int fields.
 */
using UnityEngine;

public class BaseTUserMultiBattlePoints : BaseModel
{
	public int user_id;
	public int monday_of_week;
	public int week;
	public int points;
}
