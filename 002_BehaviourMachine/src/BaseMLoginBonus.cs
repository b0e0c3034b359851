/// <summary>
/// Data-only BaseModel subclass with the same fields, in the same order, as BaseMLoginBonusAround.
/// </summary>
public class BaseMLoginBonus : BaseModel
{
    public int times;
    public int no;
    public int commodity_type;
    public int commodity_id;
    public int commodity_num;
    public string message;
}
