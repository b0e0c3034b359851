/// <summary>
/// Data-only BaseModel subclass with id and max_holds ints and three strings.
/// </summary>
public class BaseMCommodityType : BaseModel
{
    public int id;
    public string logic_name;
    public string name;
    public string about;
    public int max_holds;
}
