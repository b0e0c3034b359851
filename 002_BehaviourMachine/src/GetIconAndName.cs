/*
 * Static lookups that turn a commodity type and id into an icon texture, a display name or a
 * rarity, plus icon loaders for map areas and event medals. Each commodity method first resolves
 * the numeric type through the commodity-type table and switches on that row's id cast to
 * CommodityType. Icons are loaded from Resources using a path built from a folder, the id and a
 * size suffix, so a missing asset yields null. Types with no matching case fall back to a null
 * texture, the name "NULL" or rarity 0.
 */
using UnityEngine;
using System;

/// <summary>
/// GetIconAndName.
/// </summary>
public class GetIconAndName : MonoBehaviour
{
	/// <summary>
	/// Gets the icon.
	/// </summary>
	/// <returns>The icon.</returns>
	/// <param name="commodity_type">Commodity_type.</param>
	/// <param name="commodity_id">Commodity_id.</param>
	public static Texture GetIcon(int commodity_type, int commodity_id, bool icon256flag = false)
	{
		// The passed number is looked up in the commodity-type table, and the switch uses the
		// row's id rather than the argument itself.
		MCommodityType _MCommodityType = DatabaseHelper.GetCommodityType(commodity_type);
		
		CommodityType type = (CommodityType)_MCommodityType.id;

		Texture texture = null;

		switch (type) {
			case CommodityType.exp:
				texture = GetExpIcon();
				break;
			
			case CommodityType.gold:
				texture = GetGoldIcon();
				break;
			
			case CommodityType.dia:
				texture = GetKakinsekiIcon();
				break;
			
			case CommodityType.gachap:
				texture = GetMuryouGachaPointIcon();
				break;

			case CommodityType.eventp:
				texture = GetEventPointIcon();
				break;
			
			// Items and medals share one icon folder keyed by the commodity id.
			case CommodityType.m_item:
			case CommodityType.m_medal:
				texture = GetItemIcon(commodity_id);
				break;
			
			case CommodityType.m_material:
				texture = GetMaterialIcon(commodity_id);
				break;
			
			case CommodityType.m_skill:
				texture = GetSkillIcon(commodity_id);
				break;
			
			case CommodityType.m_equip:
				// The flag only matters for equipment; every other type ignores it.
				if (icon256flag) texture = GetEquipIcon256(commodity_id);
				else texture = GetEquipIcon128(commodity_id);
				break;

			case CommodityType.m_title:
				texture = GetHonorIcon();
				break;
			
			case CommodityType.m_gacha_ticket:
				texture = GetGachaTicketIcon();
				break;
		}
		
		// Stays null for any type without a case here, or when the asset is missing.
		return texture;
	}
	
	/// <summary>
	/// アイテム名を取得する
	/// </summary>
	/// <returns>The item name.</returns>
	/// <param name="commodity_type">Commodity type.</param>
	/// <param name="commodity_id">Commodity identifier.</param>
	public static string GetItemName(int commodity_type, int commodity_id)
	{
		MCommodityType _MCommodityType = DatabaseHelper.GetCommodityType(commodity_type);
		CommodityType type = (CommodityType)_MCommodityType.id;

		// Returned unchanged for unmatched types or a missing gacha ticket row.
		string name = "NULL";
		
		switch (type) {
			case CommodityType.exp:
				name = "経験値";
				break;
			
			case CommodityType.gold:
				name = "ゴールド";
				break;
			
			case CommodityType.dia:
				name = "コアストーン";
				break;
			
			case CommodityType.gachap:
				name = "無料ガチャP";
				break;

			case CommodityType.eventp:
				name = "イベントP";
				break;

			case CommodityType.m_item:
			// Medals are named from the item table, just as their icons come from the item folder.
			case CommodityType.m_medal:
				// メダルもアイテムで返す
				MItem _MItem = DatabaseHelper.GetMItem(commodity_id);
				name = _MItem.name;
				break;
			
			case CommodityType.m_material:
				// Material, skill and equipment names come from the name field of their rows; the
				// skill and equipment lookups take the id as a string.
				MMaterial _MMaterial = DatabaseHelper.GetMaterialById(commodity_id);
				name = _MMaterial.name;
			
				break;
			
			case CommodityType.m_skill:
				MSkill _MSkill = DatabaseHelper.GetMSkillById(commodity_id.ToString());
				name = _MSkill.name;
			
				break;
			
			case CommodityType.m_equip:
				MEquip _MEquip = DatabaseHelper.GetMEquipById(commodity_id.ToString());
				name = _MEquip.name;
			
				break;

			case CommodityType.m_title:
				MTitle _MTitle = DatabaseHelper.GetMTitle(commodity_id);
				name = _MTitle.name;
				break;
			
			case CommodityType.m_gacha_ticket:
				MGachaTicket _MGachaTicket = DatabaseHelper.GetGachaTicket(commodity_id);
				// Only gacha tickets are null-checked here; a missing row logs an error and leaves
				// the default name.
				if (_MGachaTicket != null) {
					name = _MGachaTicket.name;
				} else {
					Debug.LogError("mGachaTicket is NULL");
				}
				break;
		}
		
		return name;
	}
	
	/// <summary>
	/// Gets the commodity rare.
	/// </summary>
	/// <returns>The commodity rare.</returns>
	/// <param name="commodity_type">Commodity_type.</param>
	/// <param name="commodity_id">Commodity_id.</param>
	public static int GetCommodityRare(int commodity_type, int commodity_id)
	{
		MCommodityType _MCommodityType = DatabaseHelper.GetCommodityType(commodity_type);
		CommodityType type = (CommodityType)_MCommodityType.id;
		
		// Types that break without setting it, plus any type with no case such as medals, return
		// 0.
		int rare = 0;

		switch (type) {
			case CommodityType.exp:
				break;
			
			case CommodityType.gold:
				break;
			
			case CommodityType.dia:
				break;
			
			case CommodityType.gachap:
				break;

			case CommodityType.eventp:
				break;

			case CommodityType.m_item:
				break;
			
			case CommodityType.m_material:
				// Materials and equipment read a rare field, while skills read a rarity field.
				MMaterial _MMaterial = DatabaseHelper.GetMaterialById(commodity_id);
				rare = _MMaterial.rare;
				break;
			
			case CommodityType.m_skill:
				MSkill _MSkill = DatabaseHelper.GetMSkillById(commodity_id.ToString());
				rare = _MSkill.rarity;
			
				break;
			
			case CommodityType.m_equip:
				MEquip _MEquip = DatabaseHelper.GetMEquipById(commodity_id.ToString());
				rare = _MEquip.rare;
			
				break;
			
			case CommodityType.m_title:
				break;
			
			// Gacha tickets report a fixed rarity of 2 without any table lookup.
			case CommodityType.m_gacha_ticket:
				// チケットSSRプルチケあたりがSSRのはずだが…
				rare = 2;
				break;
		}
		
		return rare;
	}
	
	/// <summary>
	/// get Area Location Icon
	/// </summary>
	public static Texture2D GetAreaLocationIcon(int area_id)
	{
		// Known area ids map to a numbered icon name; for example, area 79 gives
		// Area_Icon/06_SwampRuin, and any unlisted id falls back to the first forest icon.
		string iconUrl = "Area_Icon/";
		switch (area_id) {
			case 10:
				iconUrl += "01_Forest";
				break;
				
			case 11:
				iconUrl += "02_Stream";
				break;
				
			case 12:
				iconUrl += "03_Ruin";
				break;
				
			case 13:
				iconUrl += "04_DeepForest";
				break;
				
			case 14:
				iconUrl += "05_GhostTown";
				break;
				
			case 79:
				iconUrl += "06_SwampRuin";
				break;
				
			case 83:
				iconUrl += "07_Volcano";
				break;
				
			case 89:
				iconUrl += "08_Capital";
				break;
				
			case 90:
				iconUrl += "09_Graveyard";
				break;
				
			case 91:
				iconUrl += "10_DarkPalace";
				break;
				
			default:
				iconUrl += "01_Forest";
				break;
		}
		// The as cast gives null if the asset is missing or is not a Texture2D.
		return Resources.Load(iconUrl) as Texture2D;	
	}
	
	/// <summary>
	/// get Event Icon
	/// 
	/// </summary>
	public static Texture2D GetEventMedalIcon(int event_id)
	{
		// Event medals use the 48-pixel item icon; for example, event 5 loads ItemIcon/5_48.
		string url = "ItemIcon/" + event_id + "_48";
		
		return Resources.Load(url) as Texture2D;	
	}
	
	#region Get Icon Method

	/// <summary>
	/// get Item Icon
	/// 
	/// </summary>
	static Texture GetItemIcon(int id)
	{
		// Item 7, for example, loads ItemIcon/7_128.
		string url = "ItemIcon/" + id.ToString() + "_128";
		
		return Resources.Load(url) as Texture;
	}

	/// <summary>
	/// Gets the exp icon.
	/// </summary>
	/// <returns>The exp icon.</returns>
	static Texture GetExpIcon()
	{
		// Types without an id use fixed NoItemIdIcon paths at size 128.
		string url = "NoItemIdIcon/exp_128";

		return Resources.Load(url) as Texture;
	}

	/// <summary>
	/// Gets the gold icon.
	/// </summary>
	/// <returns>The gold icon.</returns>
	static Texture GetGoldIcon()
	{
		string url = "NoItemIdIcon/gold_128";

		Texture texture = Resources.Load(url) as Texture;

		return texture;
	}

	/// <summary>
	/// Gets the kakinseki icon.
	/// </summary>
	/// <returns>The kakinseki icon.</returns>
	static Texture GetKakinsekiIcon()
	{
		string url = "NoItemIdIcon/kakinseki_128";

		return Resources.Load(url) as Texture;
	}

	/// <summary>
	/// Gets the muryou gacha point icon.
	/// </summary>
	/// <returns>The muryou gacha point icon.</returns>
	static Texture GetMuryouGachaPointIcon()
	{
		string url = "NoItemIdIcon/gacha_coin_128";

		return Resources.Load(url) as Texture;
	}

	/// <summary>
	/// イベントPのアイコン
	/// </summary>
	static Texture GetEventPointIcon()
	{
		string url = "NoItemIdIcon/Event_coin_128";

		return Resources.Load(url) as Texture;
	}

	/// <summary>
	/// Gets the honor icon.
	/// </summary>
	/// <returns>The honor icon.</returns>
	static Texture GetHonorIcon()
	{
		string url = "NoItemIdIcon/Honor_128";

		return Resources.Load(url) as Texture;
	}

	/// <summary>
	/// Gets the gacha ticket icon.
	/// </summary>
	/// <returns>The gacha ticket icon.</returns>
	static Texture GetGachaTicketIcon()
	{
		string url = "NoItemIdIcon/gacha_ticket_128";

		return Resources.Load(url) as Texture;
	}

	/// <summary>
	///  Get Material Icon
	/// </summary>
	static Texture GetMaterialIcon(int material_id)
	{
		// Uses the same id-plus-_128 pattern as items, under the material folder.
		string url = "MaterialIcon/" + material_id.ToString() + "_128";
		
		return Resources.Load(url) as Texture;
	}

	/// <summary>
	/// Gets the skill icon.
	/// </summary>
	/// <returns>The skill icon.</returns>
	/// <param name="skill_id">Skill_id.</param>
	static Texture GetSkillIcon(int skill_id)
	{
		string url = "SkillIcon/" + skill_id.ToString() + "_128";

		return Resources.Load(url) as Texture;
	}

	/// <summary>
	/// Gets the equip icon128.
	/// </summary>
	/// <returns>The equip icon.</returns>
	/// <param name="equip_id">Equip_id.</param>
	static Texture GetEquipIcon128(int equip_id)
	{
		// 先頭の1桁目で判定する
		if (equip_id.ToString().StartsWith("1"))
		{
			// The first decimal digit of the id picks the slot folder (1 weapon, 2 head, 3 body);
			// for example, 2031 loads EquipIcon/Head/Man/2031_128.
			return Resources.Load("EquipIcon/Weapon/" + equip_id.ToString() + "_128") as Texture2D;
		} 
		else if (equip_id.ToString().StartsWith("2"))
		{
			return Resources.Load("EquipIcon/Head/Man/" + equip_id.ToString() + "_128") as Texture2D;
		} 
		else if (equip_id.ToString().StartsWith("3"))
		{
			return Resources.Load("EquipIcon/Body/Man/" + equip_id.ToString() + "_128") as Texture2D;
		}

		// Ids starting with any other digit, including negative ids, get no icon.
		return null;
	}

	/// <summary>
	/// Gets the equip icon256.
	/// </summary>
	/// <returns>The equip icon256.</returns>
	/// <param name="equip_id">Equip identifier.</param>
	static Texture GetEquipIcon256(int equip_id)
	{
		// 先頭の1桁目で判定する
		if (equip_id.ToString().StartsWith("1"))
		{
			// Makes the same folder choice as the 128 version, with the _256 suffix.
			return Resources.Load("EquipIcon/Weapon/" + equip_id.ToString() + "_256") as Texture2D;
		} 
		else if (equip_id.ToString().StartsWith("2"))
		{
			return Resources.Load("EquipIcon/Head/Man/" + equip_id.ToString() + "_256") as Texture2D;
		} 
		else if (equip_id.ToString().StartsWith("3"))
		{
			return Resources.Load("EquipIcon/Body/Man/" + equip_id.ToString() + "_256") as Texture2D;
		}
		
		return null;
	}
	#endregion
	
	/// <summary>
	/// 図鑑登録用の装備ポジションタイプを取得する
	/// </summary>
	/// <returns>The equip picture position.</returns>
	/// <param name="equip_id">Equip_id.</param>
	static EquipPositionType GetEquipPositionType(int equip_id)
	{
		// The first two characters are read: ids beginning with 30 give none before the slot
		// switch runs, so 3012 is none while 3112 is body and 1001 is weapon; any other leading
		// character gives error.
		string equipStr = equip_id.ToString();
		if (equipStr[0] == '3' && equipStr[1] == '0')
		{
			return EquipPositionType.none;
		}

		switch (equipStr[0])
		{
			case '1':
				return EquipPositionType.weapon;
			case '2':
				return EquipPositionType.head;
			case '3':
				return EquipPositionType.body;
		}
		
		return EquipPositionType.error;
	}
}
