/*
 * Field-only record extending BaseModel: user_id and times ints.
 */
using UnityEngine;

public class BaseTUserLogin : BaseModel
{
	public int user_id;
	public int times;
}
