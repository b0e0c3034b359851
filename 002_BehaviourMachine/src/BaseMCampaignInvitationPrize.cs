/// <summary>
/// Data-only BaseModel subclass of seven int fields, including a from and to pair.
/// </summary>
public class BaseMCampaignInvitationPrize : BaseModel
{
    public int campaign_id;
    public int from;
    public int to;
    public int commodity_type;
    public int commodity_id;
    public int commodity_num;
    public int commodity_param;
}
