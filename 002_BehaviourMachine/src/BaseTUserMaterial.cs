/*
 * Field-only record extending BaseModel; id is a long, timestamps strings.
 */
using UnityEngine;

public class BaseTUserMaterial : BaseModel
{
	public long id;
	public int user_id;
	public int material_id;
	public int num;
	public string created_at;
	public string updated_at;
}
