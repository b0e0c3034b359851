/// <summary>
/// Where a town novel character stands (m_novel.position), left to right, from 1 like
/// TownNovelNpc's move transitions.
/// </summary>
public enum NovelNpcPosition
{
	off_screen_left = 1,
	in_screen_left,
	in_screen_right,
	off_screen_right,
}
