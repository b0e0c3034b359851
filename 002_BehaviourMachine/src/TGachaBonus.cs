/*
 * Turns a gacha bonus into the master record that its commodity type and id point to, and picks a
 * random expectation level from a rarity. Each Get method looks up a record only when
 * bonus_commodity_type matches its own kind and otherwise returns null. GetRareValue is built on
 * the equipment and material lookups.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TGachaBonus : BaseTGachaBonus
{
	public TGachaBonus(){}

	public MItem GetItem()
	{
		if (bonus_commodity_type == (int)CommodityType.m_item) {
			return DatabaseHelper.GetMItem(bonus_commodity_id);
		}
		return null;
	}

	public MEquip GetEquip()
	{
		if (bonus_commodity_type == (int)CommodityType.m_equip) {
			// The equipment and skill lookups take the id as a string, while the item and material
			// lookups take it as is.
			return DatabaseHelper.GetMEquipById(bonus_commodity_id.ToString());
		}
		return null;
	}

	public MMaterial GetMaterial()
	{
		if (bonus_commodity_type == (int)CommodityType.m_material) {
			return DatabaseHelper.GetMaterialById(bonus_commodity_id);
		}
		return null;
	}

	public MSkill GetSkill()
	{
		if (bonus_commodity_type == (int)CommodityType.m_skill) {
			return DatabaseHelper.GetMSkillById(bonus_commodity_id.ToString());
		}
		return null;
	}

	/// <summary>
	/// Only equipment and materials supply a rarity here; every other commodity type counts as
	/// rarity 1.
	/// </summary>
	public int GetRareValue()
	{
		switch ((CommodityType)bonus_commodity_type) {
		case CommodityType.m_equip:
			return GetEquip().rare;
		case CommodityType.m_material:
			return GetMaterial().rare;
		default:
			return 1;
		}
	}

	/// <summary>
	/// Rarities 1 to 3, and any value outside 1 to 5, give 1. Rarity 4 gives 1 or 2 and rarity 5
	/// gives 2 or 3, with the lower level chosen when a random luck value is even.
	/// </summary>
	public static int GetExpectetionLv(int rare)
	{
		int result = 1;
		int luck = 0;
		switch (rare) {
		case 1:
		case 2:
		case 3:
			result = 1;
			break;
		case 4:
			luck = UnityEngine.Random.Range (0, 99);
			result = luck % 2 == 0 ? 1 : 2;
			break;
		case 5:
			// The integer Random.Range excludes its upper bound, so luck runs from 0 to 98. For
			// example, luck 37 is odd and gives 3 here.
			luck = UnityEngine.Random.Range (0, 99);
			result = luck % 2 == 0 ? 2 : 3;
			break;
		}
		return result;
	}
}
