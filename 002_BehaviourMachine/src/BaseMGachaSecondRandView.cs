/// <summary>
/// Data-only BaseModel subclass with BaseMGachaSecondRand's fields minus rate.
/// </summary>
public class BaseMGachaSecondRandView : BaseModel
{
    public int logic_id;
    public int lv;
    public int group_id;
    public int equip_id;
}
