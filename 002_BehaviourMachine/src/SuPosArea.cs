/// <summary>
/// Area a summoner places its summons in (m_quest_map_battle_wave_enemy position_type): the whole
/// movable area or around its target.
/// </summary>
public enum SuPosArea
{
	all = 1,
	vicinity = 2,
}
