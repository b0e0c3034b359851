/*
 * Field-only record extending BaseModel, mixing string and int fields.
 */
using UnityEngine;

public class BaseTPhotonStatus : BaseModel
{
	public string room_name;
	public int create_photon_time;
	public string room_type;
	public int player_count;
	public int max_player_count;
	public int join_point;
}
