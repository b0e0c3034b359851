/*
 * Turns a gacha result's type and id into an item, equipment or material master record, returning
 * null when the type does not match. It applies the same rarity rule and random expectation-level
 * rule as the bonus record.
 */
using System;
using UnityEngine;

[System.Serializable]
public class TGachaResult : BaseTGachaResult
{
	public TGachaResult(){}

	public MItem GetItem()
	{
		if (type == (int)CommodityType.m_item) {
			return DatabaseHelper.GetMItem(id);
		}
		return null;
	}

	public MEquip GetEquip()
	{
		if (type == (int)CommodityType.m_equip) {
			return DatabaseHelper.GetMEquipById(id.ToString());
		}
		return null;
	}

	public MMaterial GetMaterial()
	{
		if (type == (int)CommodityType.m_material) {
			return DatabaseHelper.GetMaterialById(id);
		}
		return null;
	}

	/// <summary>
	/// Rarity comes from the equipment or material record; any other type reports 1.
	/// </summary>
	public int GetRareValue()
	{
		switch ((CommodityType)type) {
		case CommodityType.m_equip:
			return GetEquip().rare;
		case CommodityType.m_material:
			return GetMaterial().rare;
		default:
			return 1;
		}
	}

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
			// luck is 0 to 98, since the integer Random.Range excludes 99; an even luck gives the
			// lower of the two levels.
			luck = UnityEngine.Random.Range (0, 99);
			result = luck % 2 == 0 ? 1 : 2;
			break;
		case 5:
			luck = UnityEngine.Random.Range (0, 99);
			result = luck % 2 == 0 ? 2 : 3;
			break;
		}
		return result;
	}
}
