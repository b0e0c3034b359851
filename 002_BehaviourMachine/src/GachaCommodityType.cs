/// <summary>
/// What a gacha costs (m_gacha_term.commodity_type), numbered as CommodityType: diamonds 3 or 4,
/// gacha points 5, event points 6, tickets 16.
/// </summary>
public enum GachaCommodityType
{
	DIAMOND = 3,
	COUPON = 4,
	GACHA_POINT = 5,
	EVENT_POINT = 6,
	DIVINE_STONE = 16,
	GACHA_TICKET = DIVINE_STONE,
}
