/// <summary>
/// Data-only BaseModel subclass. Unlike BaseMCampaignInvitationTerm, its period ends with end_at,
/// not to_at.
/// </summary>
public class BaseMInvitationTerm : BaseModel
{
    public int campaign_id;
    public string name;
    public string description;
    public string sns_message;
    public int message_category;
    public string present_message;
    public string from_at;
    public string end_at;
}
