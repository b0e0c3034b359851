/*
 * Renders one chat log entry as a speech bubble, showing the "self" subtree when the sender id
 * matches the chat UI's own user id and the "other" subtree otherwise. Awake caches the child
 * widgets by fixed path, so Substantiate must run after it. Message text is hard-wrapped every 20
 * characters and the background is sized from the label widths and the wrapped line count.
 * EstimateBubbleHeight lets a caller size a row without an instance, and tapping another user's
 * bubble looks that user up and opens their profile.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text;

public class parts_chat_message : MonoBehaviour
{
	private const int MAX_LETTER_PER_LINE = 20;
	
    public ChatLogData chatLogData;
    private GameObject self;
    private UISprite spr_SelfBG;
    private UILabel lbl_SelfName;
    private UILabel lbl_Self_txt;
    private GameObject other;
    private UISprite spr_OtherBG;
    private UILabel lbl_OtherName;
    private UILabel lbl_Other_txt;
    private UIButton btn_Other;


    void Awake()
    {   
        self = transform.Find("self").gameObject;
        spr_SelfBG = transform.Find("self/spr_SelfBG").GetComponent<UISprite>();
        lbl_SelfName = transform.Find("self/lbl_SelfName").GetComponent<UILabel>();
        lbl_Self_txt = transform.Find("self/lbl_Self_txt").GetComponent<UILabel>();
        other = transform.Find("other").gameObject;
        spr_OtherBG = transform.Find("other/spr_OtherBG").GetComponent<UISprite>();
        lbl_OtherName = transform.Find("other/lbl_OtherName").GetComponent<UILabel>();
        lbl_Other_txt = transform.Find("other/lbl_Other_txt").GetComponent<UILabel>();
        btn_Other = transform.Find("other/btn_Other").GetComponent<UIButton>();
    }

  /// <summary>
  /// Removes all CR and LF, so the message's own line breaks are lost, then cuts the text into
  /// 20-character chunks. For 45 characters the chunks start at 0 and 20 (each followed by a
  /// newline) and 40 (five characters, no trailing newline), giving three lines.
  /// </summary>
  private static string WrappedText(string src)
  {
    if(src == null) { return string.Empty; }
    var sb = new StringBuilder();
	string text = src.Replace("\r", string.Empty).Replace("\n", string.Empty);
	if (text.Length > MAX_LETTER_PER_LINE)
	{
		for (int i = 0; i < text.Length; i += MAX_LETTER_PER_LINE)
		{
			if ((i + MAX_LETTER_PER_LINE) < text.Length)
			{
				sb.AppendLine(
					text.Substring(i, MAX_LETTER_PER_LINE)
				);
			}
			else
			{
				sb.Append(
					text.Substring(i)
				);
			}
		}
	}
	else
	{
		sb.Append(text);
	}
    return sb.ToString();
  }

    /// <summary>
    /// Unlike WrappedText, this keeps the message's own lines and wraps each one separately, so its
    /// count can differ from the rendered text. A null message makes StringReader throw.
    /// </summary>
    public static int EstimateBubbleHeight(ChatLogData chatLogData)
    {
        int wrappedLineCount = 0;
        using (var reader = new StringReader(chatLogData.message))
        {
            var line = reader.ReadLine();
            while (line != null)
            {
                var text = line.Replace("\r", string.Empty).Replace("\n", string.Empty);
                
                // Both branches of the loop add one, so a line of n characters counts as
                // ceil(n/20) lines; a 45-character line counts as 3.
                if (text.Length > MAX_LETTER_PER_LINE)
                {
                    for (int i = 0; i < text.Length; i += MAX_LETTER_PER_LINE)
                    {
                        if ((i + MAX_LETTER_PER_LINE) < text.Length)
                        {
                            wrappedLineCount += 1;
                        }
                        else
                        {
                            wrappedLineCount += 1;
                        }
                    }
                }
                else
                {
                    wrappedLineCount += 1;
                }
                line = reader.ReadLine();
            }
        }
        
        // An empty message yields no lines, and Max lifts that to 1; three lines give 27 + 54 + 9
        // = 90.
        return 27 + Mathf.Max(1, wrappedLineCount) * 18 + 9;
    }

    public void Substantiate(ChatLogData aChatLogData)
    {
		int w = 0;
		int h = 0;

        chatLogData = aChatLogData;

        // Requires parts_chat_new_ui.instance to be set.
        if (chatLogData.from_user_id == parts_chat_new_ui.instance.selfUserId)
        {
            //自分が送ったデータ
            self.SetActive(true);
            other.SetActive(false);

			lbl_SelfName.text = chatLogData.from_user_name;
			lbl_Self_txt.text = WrappedText(chatLogData.message);
            
			// Width follows the wider of the name and message labels, read after their text is
			// assigned, plus 20.
			if (lbl_SelfName.width > lbl_Self_txt.width)
			{
				w = lbl_SelfName.width + MAX_LETTER_PER_LINE;
			}
			else
			{
				w = lbl_Self_txt.width + MAX_LETTER_PER_LINE;
			}
			// The base is 92, with 18 more for each newline; three wrapped lines give 92 + 36 =
			// 128.
			h = 27 + 35 + 25 + 5 + (lbl_Self_txt.text.Split('\n').Length - 1) * 18; //27[使われていない部分], 35[吹き出し部分], 25[da-righ部分], 5[吹き出し拡張]

			// The bubble is at least 220 wide.
			spr_SelfBG.width  = Math.Max(220, w);
			spr_SelfBG.height = h;
        }
        else
        {
            //相手が送ったデータ
            self.SetActive(false);
            other.SetActive(true);

			lbl_OtherName.text = chatLogData.from_user_name;
            lbl_Other_txt.text = WrappedText(chatLogData.message);
			
			if (lbl_OtherName.width > lbl_Other_txt.width)
			{
				w = lbl_OtherName.width + MAX_LETTER_PER_LINE;
			}
			else
			{
				w = lbl_Other_txt.width + MAX_LETTER_PER_LINE;
			}
			h = 27 + 35 + 25 + 5 + (lbl_Other_txt.text.Split('\n').Length - 1) * 18; //27[使われていない部分], 35[吹き出し部分], 25[da-righ部分], 5[吹き出し拡張]

			spr_OtherBG.width  = Math.Max(220, w);
			spr_OtherBG.height = h;

			// The button widget gets the unclamped width, and its collider is rebuilt so the tap
			// area follows the new size.
			UIWidget widget = btn_Other.GetComponent<UIWidget>();
			widget.width = w;
			widget.height = h;
			NGUITools.UpdateWidgetCollider(widget.gameObject);

            btn_Other.SetOnClick(onClickOther);
            btn_Other.SetScaleEnable(false);
        }
    }

    public void onClickOther()
    {
        Action closeAction = () =>
        {
            SoundManager.instance.PlaySE(1, 1);
            DialogManager.Close();
        };

        // Ids of zero or below are not looked up.
        if (chatLogData.from_user_id <= 0) { return; }

        ApiFriendIdentify api = new ApiFriendIdentify();
        api.SendRequest(chatLogData.from_user_id, () =>
        {
            // On success the chat UI is closed before the profile dialog opens.
            if (parts_chat_new_ui.instance) { parts_chat_new_ui.instance.SetClose(); }
            
            DialogManager.OpenUserInfoDetail(UserDataManager.instance._TUserFriendList, false);
        }, () =>
        {
            // Both the OK button and the dialog's close action play a sound and close the dialog.
            DialogManager.OpenDialogOneButton("検索できません", "存在しないユーザーIDです。", "OK", closeAction, closeAction);
        });
    }
}
