/// <summary>
/// Data-only BaseModel subclass. name, from_at and to_at are strings, and id and gold are ints.
/// </summary>
public class BaseMMaterialCompositeTerm : BaseModel
{
    public int id;
    public string name;
    public int gold;
    public string from_at;
    public string to_at;
}
