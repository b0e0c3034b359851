/// <summary>
/// Data-only BaseModel subclass of four ints: logic_id, lv, group_id and rate.
/// </summary>
public class BaseMGachaFirstRand : BaseModel
{
    public int logic_id;
    public int lv;
    public int group_id;
    public int rate;
}
