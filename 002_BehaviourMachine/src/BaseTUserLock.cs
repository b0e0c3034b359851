/*
 * Field-only record extending BaseModel: user_id and func_id ints.
 */
using UnityEngine;

public class BaseTUserLock : BaseModel
{
	public int user_id;
	public int func_id;
}
