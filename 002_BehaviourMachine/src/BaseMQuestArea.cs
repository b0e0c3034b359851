/// <summary>
/// Data-only BaseModel subclass mixing ints and strings. It carries both a location_id int and a
/// location string, and timer_flag is an int.
/// </summary>
public class BaseMQuestArea : BaseModel
{
    public int id;
    public int type;
    public int type_param;
    public int priority;
    public string name;
    public int location_id;
    public string location;
    public string about;
    public int quest_id;
    public int timer_flag;
    public int room_capacity;
    public string from_at;
    public string to_at;
}
