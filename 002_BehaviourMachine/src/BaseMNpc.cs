/// <summary>
/// Data-only BaseModel subclass pairing an int id with a name string.
/// </summary>
public class BaseMNpc : BaseModel
{
    public int id;
    public string name;
}
