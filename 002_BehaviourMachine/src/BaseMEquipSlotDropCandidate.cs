/// <summary>
/// Data-only BaseModel subclass of four ints, including a from and to pair.
/// </summary>
public class BaseMEquipSlotDropCandidate : BaseModel
{
    public int pattern;
    public int rand_pattern;
    public int from;
    public int to;
}
