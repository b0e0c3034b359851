/// <summary>
/// Data-only BaseModel subclass of seven int fields, ending with param and rate.
/// </summary>
public class BaseMAltDropBoxRand : BaseModel
{
    public int pattern;
    public int no;
    public int commodity_type;
    public int commodity_id;
    public int commodity_num;
    public int param;
    public int rate;
}
