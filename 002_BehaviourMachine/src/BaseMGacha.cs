/// <summary>
/// Data-only BaseModel subclass holding a name string and four int fields.
/// </summary>
public class BaseMGacha : BaseModel
{
    public int id;
    public string name;
    public int tab_no;
    public int image_pattern;
    public int term_id;
}
