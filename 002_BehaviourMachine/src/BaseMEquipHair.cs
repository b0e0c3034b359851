/// <summary>
/// Data-only BaseModel subclass of three ints: equip_id, gender and toggle.
/// </summary>
public class BaseMEquipHair : BaseModel
{
    public int equip_id;
    public int gender;
    public int toggle;
}
