/// <summary>
/// Data-only BaseModel subclass mixing strings and ints. Its from_at and to_at stay strings.
/// </summary>
public class BaseMBanner : BaseModel
{
    public string banner_image;
    public int priority;
    public int inverval;
    public int transition;
    public string detail;
    public int exclusive_town_flag;
    public string from_at;
    public string to_at;
}
