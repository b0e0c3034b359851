/*
 * Field-only record extending BaseModel, holding four int fields.
 */
using UnityEngine;

public class BaseTUserGachaLogic : BaseModel
{
	public int user_id;
	public int gacha_id;
	public int logic_id;
	public int times;
}
