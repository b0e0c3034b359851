/// <summary>
/// Data-only BaseModel subclass pairing an int id with a word string.
/// </summary>
public class BaseMNgword : BaseModel
{
    public int id;
    public string word;
}
