/// <summary>
/// Data-only BaseModel subclass of four ints: pattern, lv, min_exp and max_exp.
/// </summary>
public class BaseMEquipLv : BaseModel
{
    public int pattern;
    public int lv;
    public int min_exp;
    public int max_exp;
}
