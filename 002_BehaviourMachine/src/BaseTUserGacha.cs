/*
 * Field-only record extending BaseModel, holding three int fields.
 */
using UnityEngine;

public class BaseTUserGacha : BaseModel
{
	public int user_id;
	public int gacha_id;
	public int times;
}
