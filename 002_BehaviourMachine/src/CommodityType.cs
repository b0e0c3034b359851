/// <summary>
/// Commodity kinds with gapped codes; no member has zero, four, eight to ten or seventeen to
/// nineteen.
/// </summary>
public enum CommodityType {
 exp = 1,
 gold = 2,
 dia = 3,
 gachap = 5,
 eventp = 6,
 multibattlep = 7,
 m_item = 11,
 m_material = 12,
 m_skill = 13,
 m_equip = 14,
 m_title = 15,
 m_gacha_ticket = 16,
 m_staminafull = 20,
 m_medal = 21,
}
