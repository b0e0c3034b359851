/// <summary>
/// Data-only BaseModel subclass with BaseMEquipSlotDefalult's three fields plus skill_id and lv.
/// </summary>
public class BaseMEquipSlotDefault : BaseModel
{
    public int equip_id;
    public int no;
    public int active_flag;
    public int skill_id;
    public int lv;
}
