/// <summary>
/// Data-only BaseModel subclass of eight ints, once_flag among them, plus one message string.
/// </summary>
public class BaseMEventLoginBonusRewards : BaseModel
{
    public int id;
    public int set_id;
    public int type;
    public int once_flag;
    public int times;
    public int commodity_type;
    public int commodity_id;
    public int commodity_num;
    public string message;
}
