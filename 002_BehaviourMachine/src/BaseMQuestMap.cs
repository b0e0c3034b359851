/// <summary>
/// Data-only BaseModel subclass holding an int id with name and background strings.
/// </summary>
public class BaseMQuestMap : BaseModel
{
    public int id;
    public string name;
    public string background;
}
