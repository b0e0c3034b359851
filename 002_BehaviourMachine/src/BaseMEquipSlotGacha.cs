/// <summary>
/// Data-only BaseModel subclass of five ints, the same fields as BaseMEquipSlotDrop.
/// </summary>
public class BaseMEquipSlotGacha : BaseModel
{
    public int pattern;
    public int no;
    public int active_flag;
    public int skill_id;
    public int lv;
}
