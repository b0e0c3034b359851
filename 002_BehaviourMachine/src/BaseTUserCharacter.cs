/*
 * Field-only record extending BaseModel; every field is an int.
 */
using UnityEngine;

public class BaseTUserCharacter : BaseModel
{
	public int id;
	public int gender;
	public int hair;
	public int face;
	public int voice;
}
