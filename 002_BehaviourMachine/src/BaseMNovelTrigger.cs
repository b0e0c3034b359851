/// <summary>
/// Data-only BaseModel subclass of six ints, with from_at and to_at kept as strings.
/// </summary>
public class BaseMNovelTrigger : BaseModel
{
    public int trigger_id;
    public int novel_id;
    public int novel_trigger;
    public int trigger_param_1;
    public int trigger_param_2;
    public int skip_flag;
    public string from_at;
    public string to_at;
}
