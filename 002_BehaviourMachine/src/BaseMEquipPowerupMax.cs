/// <summary>
/// Data-only BaseModel subclass of nine ints: an id and eight stat values.
/// </summary>
public class BaseMEquipPowerupMax : BaseModel
{
    public int id;
    public int hp;
    public int atk;
    public int def;
    public int spell_atk;
    public int spell_def;
    public int avoid;
    public int critical;
    public int durability;
}
