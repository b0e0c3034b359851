/// <summary>
/// Data-only BaseModel subclass of three ints: equip_id, no and active_flag.
/// </summary>
public class BaseMEquipSlotDefalult : BaseModel
{
    public int equip_id;
    public int no;
    public int active_flag;
}
