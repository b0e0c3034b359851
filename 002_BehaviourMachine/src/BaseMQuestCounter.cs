/// <summary>
/// Data-only BaseModel subclass. pos_x and pos_y are its only floats, the rest are ints and
/// strings, and from_at and to_at stay strings.
/// </summary>
public class BaseMQuestCounter : BaseModel
{
    public int id;
    public int quest_type;
    public string name;
    public int display_at;
    public int event_id;
    public float pos_x;
    public float pos_y;
    public string prefab;
    public int quest_id;
    public int exclusive_town_flag;
    public string from_at;
    public string to_at;
    public string dialogue;
    public string sound_file;
    public int fukidashi;
    public int fukidashi_pos;
}
