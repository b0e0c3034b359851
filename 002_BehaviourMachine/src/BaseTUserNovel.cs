/*
 * Field-only record extending BaseModel: user_id and novel_id ints.
 */
using UnityEngine;

public class BaseTUserNovel : BaseModel
{
	public int user_id;
	public int novel_id;
}
