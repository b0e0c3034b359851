/// <summary>
/// Data-only BaseModel subclass holding three int fields and no behaviour.
/// </summary>
public class BaseMAltDropBoxInfo : BaseModel
{
    public int id;
    public int alt_drop_box_pattern;
    public int add_skill_set_id;
}
