/// <summary>
/// Data-only BaseModel subclass holding name and about strings and nine ints. One of those ints is
/// non_delete, which is typed int, not bool.
/// </summary>
public class BaseMMaterial : BaseModel
{
    public int id;
    public string name;
    public string about;
    public int rare;
    public int type;
    public int exp;
    public int gold;
    public int gold_powerup;
    public int non_delete;
    public int param_1;
    public int param_2;
}
