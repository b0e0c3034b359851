/// <summary>
/// Data-only BaseModel subclass of ten ints. Its rate is stored as rate_numerator and
/// rate_denominator fields, and min_combos and max_combos form a pair.
/// </summary>
public class BaseMQuestMapBattleDropComboRand : BaseModel
{
    public int pattern;
    public int min_combos;
    public int max_combos;
    public int commodity_type;
    public int commodity_id;
    public int commodity_num;
    public int rate_numerator;
    public int rate_denominator;
    public int max_lots;
    public int param;
}
