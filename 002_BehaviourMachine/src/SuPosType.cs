/// <summary>
/// Where a summon appears inside its area (m_quest_map_battle_summon_info position_id).
/// </summary>
public enum SuPosType
{
	top = 1,
	bottom = 2,
	left = 3,
	right = 4,
	center = 5,
}
