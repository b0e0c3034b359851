/// <summary>
/// Data-only BaseModel subclass with campaign_id and boxmsg_id ints. Every other field is a string,
/// including from_at and to_at.
/// </summary>
public class BaseMCampaignInvitationTerm : BaseModel
{
    public int campaign_id;
    public string name;
    public string description;
    public string sns_message;
    public int boxmsg_id;
    public string img;
    public string from_at;
    public string to_at;
}
