/// <summary>
/// Data-only BaseModel subclass of six ints, including a from and to pair.
/// </summary>
public class BaseMEventRankingInfo : BaseModel
{
    public int term_id;
    public int event_id;
    public int ranking_type;
    public int reward_id;
    public int from;
    public int to;
}
