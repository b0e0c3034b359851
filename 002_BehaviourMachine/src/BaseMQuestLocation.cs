/// <summary>
/// Data-only BaseModel subclass holding a location_id int with location_name and about strings.
/// </summary>
public class BaseMQuestLocation : BaseModel
{
    public int location_id;
    public string location_name;
    public string about;
}
