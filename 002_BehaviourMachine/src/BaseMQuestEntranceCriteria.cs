/// <summary>
/// Data-only BaseModel subclass holding four ints and a description string.
/// </summary>
public class BaseMQuestEntranceCriteria : BaseModel
{
    public int id;
    public int no;
    public int type;
    public int type_param;
    public string description;
}
