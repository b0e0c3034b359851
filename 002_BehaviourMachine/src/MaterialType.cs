/// <summary>
/// m_material.type: 1 stone, 3 jewel, 4 gold, 5 silver, 6 orb (FilterSortAlgorithms' filters).
/// </summary>
public enum MaterialType
{
	stone = 1,
	jewel = 3,
	gold = 4,
	silver = 5,
	orb = 6,
}
