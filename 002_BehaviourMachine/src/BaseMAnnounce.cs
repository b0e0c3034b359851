/// <summary>
/// Data-only BaseModel subclass whose from_at and to_at stay unparsed strings.
/// </summary>
public class BaseMAnnounce : BaseModel
{
    public int priority;
    public string body;
    public int duration;
    public string from_at;
    public string to_at;
}
