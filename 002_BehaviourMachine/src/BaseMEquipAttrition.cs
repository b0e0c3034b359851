/// <summary>
/// Data-only BaseModel subclass of four int fields and no behaviour.
/// </summary>
public class BaseMEquipAttrition : BaseModel
{
    public int type;
    public int fatigue;
    public int tactics;
    public int feature;
}
