/*
 * Appends chat lines to a UITextList, tinting them with NGUI bracketed hex color tags.
 */
using UnityEngine;

public class ChatLogManager : MonoBehaviour
{
    public enum LOG_TYPE
    {
        SELF_MESAGE_LOG,
        OTHER_MESAGE_LOG,
        SYSTEM_MESAGE_LOG,
    }

    public UIInput input;
    public UIScrollView scrollView;
    public UIGrid grid;
    public UILabel hint;
    public UITextList list;

    void Start()
    {
        // Keeps the chat input to a single line.
        input.label.maxLineCount = 1;
    }

    void Update()
    {

    }

    public void ReceiveChat(string name, string message)
    {
        AddChatLog(message, name, LOG_TYPE.OTHER_MESAGE_LOG);
    }

    public void AddChatLog(string message, string userName = null, LOG_TYPE colorType = LOG_TYPE.SYSTEM_MESAGE_LOG )
    {
        // Own messages get the blue name tag; other and system lines use grey, and the message
        // text is white.
        string colorString = "[bbbbbb]";
        
        if(colorType == LOG_TYPE.SELF_MESAGE_LOG)
          colorString = "[63aae5]";        
        
        list.Add(colorString + userName + colorString + " : " + "[ffffff]" + message + "[ffffff]");
    }

    private string CreateMessage(string message, string userName)
    {
        if(!string.IsNullOrEmpty(message))
            return userName + ":" + message;
        return message;
    }
}
