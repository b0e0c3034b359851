/// <summary>
/// Data-only BaseModel subclass of three int fields with no behaviour of its own.
/// </summary>
public class BaseMEquipEvolution : BaseModel
{
    public int id;
    public int equip_id;
    public int material_pattern;
}
