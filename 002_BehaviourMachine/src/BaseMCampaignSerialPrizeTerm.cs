/// <summary>
/// Data-only BaseModel subclass of int commodity fields and a campaign_name string. Its from_at and
/// to_at are kept as strings.
/// </summary>
public class BaseMCampaignSerialPrizeTerm : BaseModel
{
    public int id;
    public int campaign_type;
    public string campaign_name;
    public int commodity_type;
    public int commodity_id;
    public int commodity_num;
    public int param;
    public int boxmsg_id;
    public string from_at;
    public string to_at;
}
