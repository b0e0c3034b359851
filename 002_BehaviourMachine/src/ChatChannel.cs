/// <summary>
/// Holds one chat channel's user id, name, read flag and button colour state; the read flag
/// defaults to false.
/// </summary>
public class ChatChannel
{
    public int userId;
    public string name;
    public bool hasRead;
    public UIButtonColor.State buttonColorState;

    public ChatChannel(int userId, string name, bool hasRead = false)
    {
        this.userId = userId;
        this.name = name;
        this.hasRead = hasRead;
    }
}
