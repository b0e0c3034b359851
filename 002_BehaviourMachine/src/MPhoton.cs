/*
 * Constructor presets join limits: 32 for city and map, 4 for battle.
 */
using System;


[Serializable]
public class MPhoton : BaseMPhoton
{
	public MPhoton()
	{
		city_join_limit = 32;
		map_join_limit = 32;
		battle_join_limit = 4;
	}
}
