/// <summary>
/// Weapon shape of an equip (m_equip shape_id, m_shape id); picks the aura effect that fits it.
/// </summary>
public enum WeaponShapeType
{
	common_sword = 1,
	common_big_sword = 2,
	oborozuki_sword = 3,
	scythe_sword = 4,
	common_hammer_wand = 5,
	common_big_hammer_wand = 6,
	japan_hammer = 7,
	common_lance = 8,
	common_knuckle = 9,
}
