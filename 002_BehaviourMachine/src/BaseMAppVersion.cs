/// <summary>
/// Data-only BaseModel subclass holding only two strings, android and ios.
/// </summary>
public class BaseMAppVersion : BaseModel
{
    public string android;
    public string ios;
}
