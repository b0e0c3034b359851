/// <summary>
/// Data-only BaseModel subclass of five ints: term_id, week, no, reward_id and points.
/// </summary>
public class BaseMNormalAchievementInfo : BaseModel
{
    public int term_id;
    public int week;
    public int no;
    public int reward_id;
    public int points;
}
