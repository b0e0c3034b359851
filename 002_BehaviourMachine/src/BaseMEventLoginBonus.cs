/// <summary>
/// Data-only BaseModel subclass. name, from_at and to_at are strings, and the rest are ints.
/// </summary>
public class BaseMEventLoginBonus : BaseModel
{
    public int id;
    public int event_id;
    public string name;
    public int rewards_set_id;
    public string from_at;
    public string to_at;
}
