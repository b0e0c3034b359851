/// <summary>
/// Data-only BaseModel subclass holding an int id with name and about strings.
/// </summary>
public class BaseMGachaTicket : BaseModel
{
    public int id;
    public string name;
    public string about;
}
