/// <summary>
/// Data-only BaseModel subclass. from_at and to_at are strings, and id and coefficient are ints.
/// </summary>
public class BaseMEquipSlotDropTerm : BaseModel
{
    public int id;
    public int coefficient;
    public string from_at;
    public string to_at;
}
