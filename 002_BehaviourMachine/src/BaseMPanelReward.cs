/// <summary>
/// Data-only BaseModel subclass of six ints: id, no and the commodity fields.
/// </summary>
public class BaseMPanelReward : BaseModel
{
    public int id;
    public int no;
    public int commodity_type;
    public int commodity_id;
    public int commodity_num;
    public int commodity_param;
}
