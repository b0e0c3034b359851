/// <summary>
/// Data-only BaseModel subclass of nine ints, with the same field list as BaseMEventRewards.
/// </summary>
public class BaseMNormalRewards : BaseModel
{
    public int id;
    public int type;
    public int type_param;
    public int event_id;
    public int no;
    public int commodity_type;
    public int commodity_id;
    public int commodity_num;
    public int commodity_param;
}
