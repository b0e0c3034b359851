/// <summary>
/// Data-only BaseModel subclass with BaseMGachaSecondRandView's four fields plus a rate int.
/// </summary>
public class BaseMGachaSecondRand : BaseModel
{
    public int logic_id;
    public int lv;
    public int group_id;
    public int equip_id;
    public int rate;
}
