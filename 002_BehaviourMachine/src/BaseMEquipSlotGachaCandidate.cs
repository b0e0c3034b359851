/// <summary>
/// Data-only BaseModel subclass of three ints: pattern, term_pattern and rand_pattern.
/// </summary>
public class BaseMEquipSlotGachaCandidate : BaseModel
{
    public int pattern;
    public int term_pattern;
    public int rand_pattern;
}
