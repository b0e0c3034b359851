/// <summary>
/// Data-only BaseModel subclass of four ints with no behaviour of its own.
/// </summary>
public class BaseMEquipResolution : BaseModel
{
    public int equip_id;
    public int type;
    public int material_id;
    public int num;
}
