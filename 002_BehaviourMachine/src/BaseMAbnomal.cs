/// <summary>
/// Three data-only BaseModel subclasses holding int fields. BaseMAbnomalDetail and
/// BaseMAbnomal_detail declare identical fields in identical order.
/// </summary>
public class BaseMAbnomal : BaseModel
{
    public int id;
    public int type;
    public int effect;
    public int effect_time;
    public int effect_interval;
}


public class BaseMAbnomalDetail : BaseModel
{
    public int id;
    public int action_no;
    public int rate;
    public int abnomal_id;
}


public class BaseMAbnomal_detail : BaseModel
{
    public int id;
    public int action_no;
    public int rate;
    public int abnomal_id;
}
