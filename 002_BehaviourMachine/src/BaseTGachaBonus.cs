/*
 * Field-only record extending BaseModel, holding three bonus_commodity ints.
 */
using UnityEngine;

public class BaseTGachaBonus : BaseModel
{
	public int bonus_commodity_type;
	public int bonus_commodity_id;
	public int bonus_commodity_num;
}
