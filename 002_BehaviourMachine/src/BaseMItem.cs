/// <summary>
/// Data-only BaseModel subclass with no methods. It holds name and about strings, and every other
/// field is an int. These cover condition fields, a block of stat values, the param_1 and param_2
/// values, and carry_flag, which is typed int, not bool.
/// </summary>
public class BaseMItem : BaseModel
{
    public int id;
    public string name;
    public string about;
    public int type;
    public int condition_type;
    public int condition_time;
    public int condition_scope;
    public int durability;
    public int hp;
    public int hp_max;
    public int atk;
    public int def;
    public int spell_atk;
    public int spell_def;
    public int avoid;
    public int critical;
    public int stagger_atk;
    public int stagger_def;
    public int down_atk;
    public int down_def;
    public int param_1;
    public int param_2;
    public int carry_flag;
}
