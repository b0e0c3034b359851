/*
 * Field-only record extending BaseModel: user_id and scenario_id ints.
 */
using UnityEngine;

public class BaseTUserTownScenario : BaseModel
{
	public int user_id;
	public int scenario_id;
}
