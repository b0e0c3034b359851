/// <summary>
/// Data-only BaseModel subclass of five ints with no behaviour of its own.
/// </summary>
public class BaseMEventExchangeInfo : BaseModel
{
    public int event_id;
    public int term_id;
    public int reward_id;
    public int exchange_limit;
    public int points;
}
