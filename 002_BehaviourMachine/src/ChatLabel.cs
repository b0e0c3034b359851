/*
 * Shows a short chat bubble over its owner for 5 seconds after each ShowText. It borrows a label
 * from ChatLabelManager on first use and returns it whenever the object is disabled, including by
 * its own timeout.
 */
using UnityEngine;

public class ChatLabel : LordaVik
{
    private float count;
    private float time = 5.0f;       // 表示時間を5秒に設定

    [SerializeField]
    private parts_chat_label _parts_chat_label;

    [SerializeField]
    private SpriteRenderer _BubbleSp;
    void Awake()
    {
        count = time;
        // Starts hidden; Update runs only while ShowText has the object active.
        gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        count -= Time.deltaTime;

        if (count < 0.0f)
        {
            gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {

    }

    public void ShowText(string text, Color textcolor, bool isplayer = false, bool isWorld = false)
    {
        // Newlines are removed first, then anything past 10 characters is cut and marked: a
        // 12-character line shows its first 10 and an ellipsis.
        text = text.Replace(System.Environment.NewLine, string.Empty);
        count = time;
        gameObject.SetActive(true);
        if (text.Length > 10)
        {
            text = text.Substring(0, 10);
            text += "…";
        }

        if (_parts_chat_label == null)
        {
            _parts_chat_label = ChatLabelManager.instance.SpawnLabel(isplayer, textcolor);
            _parts_chat_label.transform.ResetTransform();
            _parts_chat_label.SetConstraint(transform);
        }
        // The label text gets the default color, while the bubble sprite takes textcolor.
        _parts_chat_label.SetText(text, default(Color));
        _BubbleSp.color = textcolor;
    }

    public void PaugeLabel()
    {
        if (_parts_chat_label != null)
        {
            ChatLabelManager.instance.ReturnLabel(_parts_chat_label);
        }
        _parts_chat_label = null;
    }

    void OnDisable()
    {
        PaugeLabel();
    }
}
