/// <summary>
/// The wrap content of the chat log list (ChatMessageFiller): cells recycled along the scroll
/// within minIndex..maxIndex, each filled through onInitializeItem.
/// </summary>
public class ObderelUIWrapContent : UIWrapContent
{
}
