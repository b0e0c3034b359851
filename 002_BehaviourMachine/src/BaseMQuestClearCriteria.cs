/// <summary>
/// Data-only BaseModel subclass holding five ints and a description string.
/// </summary>
public class BaseMQuestClearCriteria : BaseModel
{
    public int id;
    public int no;
    public int type;
    public int enemy_id;
    public int type_param;
    public string description;
}
