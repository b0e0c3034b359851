/// <summary>
/// Data-only BaseModel subclass of five ints. Both flag fields are typed int, not bool.
/// </summary>
public class BaseMEquipPerformance : BaseModel
{
    public int durability;
    public int correction;
    public int critical;
    public int active_flag;
    public int passive_flag;
}
