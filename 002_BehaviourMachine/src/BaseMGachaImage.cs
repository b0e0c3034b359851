/// <summary>
/// Data-only BaseModel subclass of six ints and a filename string.
/// </summary>
public class BaseMGachaImage : BaseModel
{
    public int pattern;
    public int no;
    public string filename;
    public int display_flag;
    public int commodity_type;
    public int equip_id;
    public int equip_lv;
}
