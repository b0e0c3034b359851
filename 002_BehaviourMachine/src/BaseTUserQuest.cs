/*
 * Field-only record extending BaseModel: counters as ints, with started_at held as a string.
 */
using UnityEngine;

public class BaseTUserQuest : BaseModel
{
	public int user_id;
	public int area_id;
	public int quest_id;
	public int plays;
	public int clears;
	public int continues;
	public int max_hits;
	public int max_damaged;
	public string started_at;
}
