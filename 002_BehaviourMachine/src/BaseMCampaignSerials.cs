/// <summary>
/// Data-only BaseModel subclass. serial_code and used_at are strings, and only_once and campaign_id
/// are ints.
/// </summary>
public class BaseMCampaignSerials : BaseModel
{
    public string serial_code;
    public int only_once;
    public int campaign_id;
    public string used_at;
}
