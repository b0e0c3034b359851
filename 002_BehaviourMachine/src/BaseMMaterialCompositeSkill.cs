/// <summary>
/// Data-only BaseModel subclass of six ints with no behaviour of its own.
/// </summary>
public class BaseMMaterialCompositeSkill : BaseModel
{
    public int base_skill_id;
    public int base_skill_lv;
    public int skill_id;
    public int lv;
    public int num;
    public int gold;
}
