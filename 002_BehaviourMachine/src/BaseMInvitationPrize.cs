/// <summary>
/// Data-only BaseModel subclass of eight ints, including a range_from and range_to pair.
/// </summary>
public class BaseMInvitationPrize : BaseModel
{
    public int id;
    public int campaign_id;
    public int prize_for;
    public int range_from;
    public int range_to;
    public int present_category;
    public int present_id;
    public int amount;
}
