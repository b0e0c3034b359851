/// <summary>
/// Data-only BaseModel subclass with the same seven int fields, in order, as BaseMAltDropBoxRand.
/// </summary>
public class BaseMQuestMapBattleDropBoxRand : BaseModel
{
    public int pattern;
    public int no;
    public int commodity_type;
    public int commodity_id;
    public int commodity_num;
    public int param;
    public int rate;
}
