/// <summary>
/// The user's ticket for a shop product: none (unknown), no ticket, or a ticket that does or does
/// not allow a further purchase.
/// </summary>
public enum ShopTicketType
{
	none,
	not_have_ticket,
	have_ticket_additional_purchase,
	have_ticket_not_additional_purchase,
}
