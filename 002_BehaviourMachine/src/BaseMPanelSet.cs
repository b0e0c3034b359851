/// <summary>
/// Data-only BaseModel subclass. name, from_at, to_at, box_msg and img_path are strings, and the
/// rest are ints.
/// </summary>
public class BaseMPanelSet : BaseModel
{
    public int id;
    public string name;
    public int start_type;
    public int start_param;
    public string from_at;
    public string to_at;
    public int reward_id;
    public string box_msg;
    public string img_path;
}
