/// <summary>
/// Data-only BaseModel subclass. name, from_at and to_at are strings, and the rest are ints.
/// </summary>
public class BaseMEquipPowerupTerm : BaseModel
{
    public int id;
    public string name;
    public int stone_coefficient;
    public string from_at;
    public string to_at;
}
