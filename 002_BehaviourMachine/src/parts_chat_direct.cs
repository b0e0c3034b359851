using UnityEngine;

/// <summary>
/// One direct-chat user button. It follows the chat window's events for deselection, badge refresh
/// and initial selection.
/// </summary>
public class parts_chat_direct : MonoBehaviour
{

    private UIButton btn;
    private UISprite Spr_R, Spr_L, SprFlag;
    private UILabel lbl_Area;
    private GameObject badge, offline, online;
    public ChatChannel channel;

    #region MonoBehavior
    void Awake()
    {
        btn = GetComponent<UIButton>();
        Spr_R = this.transform.Find("spr_btn/SelectFlame/Spr_R").GetComponent<UISprite>();
        Spr_L = this.transform.Find("spr_btn/SelectFlame/Spr_L").GetComponent<UISprite>();
        lbl_Area = this.transform.Find("spr_btn/lbl_Area").GetComponent<UILabel>();
        badge = this.transform.Find("spr_alart_direct").gameObject;
        offline = this.transform.Find("spr_Off").gameObject;
        online = this.transform.Find("spr_On").gameObject;

        btn.SetOnClick(onClickBtn, false, false);

        // 初期は「選択されていない」ので灰色
        Spr_R.gameObject.SetActive(false);
        Spr_L.gameObject.SetActive(false);
    }

    void OnEnable()
    {
        if (parts_chat_new_ui.instance)
        {
            // 二重登録を防ぐため、先に登録を解除しておく
            parts_chat_new_ui.instance.allNormal -= SetNormalBtn;
            parts_chat_new_ui.instance.updateBadge -= SelfCheck;
            parts_chat_new_ui.instance.activeUserCheck -= ActiveCheck;
            // すべて灰色にする
            parts_chat_new_ui.instance.allNormal += SetNormalBtn;
            // 自分のバッジを更新
            parts_chat_new_ui.instance.updateBadge += SelfCheck;
            // 初期ユーザーを自分にするために自分を選択
            parts_chat_new_ui.instance.activeUserCheck += ActiveCheck;
        }
    }

    void OnDisable()
    {
        if (parts_chat_new_ui.instance)
        {
            parts_chat_new_ui.instance.allNormal -= SetNormalBtn;
            parts_chat_new_ui.instance.updateBadge -= SelfCheck;
            parts_chat_new_ui.instance.activeUserCheck -= ActiveCheck;
        }
    }

    /// <summary>
    /// Runs every frame, so a change in online state shows at once. With no channel or no chat
    /// window, the button shows offline.
    /// </summary>
    void Update()
    {
        // オフライン表示
        if (channel != null && parts_chat_new_ui.instance && parts_chat_new_ui.instance.IsOnline(channel.userId))
        {
            offline.SetActive(false);
            online.SetActive(true);
        }
        else
        {
            offline.SetActive(true);
            online.SetActive(false);
        }
    }

    /// <summary>
    /// Unregisters the channel from the chat window when the button is destroyed.
    /// </summary>
    void OnDestroy()
    {
        if (channel != null && parts_chat_new_ui.instance)
        {
            parts_chat_new_ui.instance.RemoveChatChannel(channel);
        }
    }
    #endregion

    /// <summary>
    /// Binds the data and restores name, color state and badge. A null channel leaves the previous
    /// display in place.
    /// </summary>
    public void Substantiate(ChatChannel aBtnData)
    {
        channel = aBtnData;

        if (channel != null)
        {
            // ボタンテキスト設定
            lbl_Area.text = channel.name;
            // 色を設定
            btn.SetColorState(channel.buttonColorState, true, false);
            // バッジON/OFF
            badge.SetActive(!channel.hasRead);
        }
    }

    // ユーザーボタンクリック
    public void onClickBtn()
    {
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 3, 0f, false, -1, 0.05f);

        // 全ボタンを灰色にする
        parts_chat_new_ui.instance.AllNormal();

        // ボタンを押下状態(水色)にする
        channel.buttonColorState = UIButtonColor.State.Pressed;
        btn.SetColorState(channel.buttonColorState, true, false);

        // バッジを消す
        ChatLogger logger = ChatLogger.GetInstance(ChatLogger.CHAT_DB_NAME);
        // Marks this user's messages as read in the chat database before the badge is hidden.
        logger.SetAllReadedPlayer(channel.userId);
        channel.hasRead = true;
        badge.SetActive(!channel.hasRead);

        // 選択されているので緑色にする
        Spr_R.gameObject.SetActive(true);
        Spr_L.gameObject.SetActive(true);

        // チャットを更新してスクロール表示
        if (parts_chat_new_ui.instance)
        {
            parts_chat_new_ui.instance.SetActiveChatChannel(channel);
            parts_chat_new_ui.instance.SetTargetUserName(channel.name);
            parts_chat_new_ui.instance.SetBgColor(59, 24, 72);
        }
    }

    public void SetNormalBtn()
    {
        // ボタンを通常状態にする
        channel.buttonColorState = UIButtonColor.State.Normal;
        btn.SetColorState(channel.buttonColorState, true, false);
        // 選択されていないので灰色にする
        Spr_R.gameObject.SetActive(false);
        Spr_L.gameObject.SetActive(false);
    }

    /// <summary>
    /// Like SetNormalBtn and ActiveCheck, this dereferences channel, so it must not be triggered
    /// before Substantiate has set a channel.
    /// </summary>
    public void SelfCheck()
    {
        badge.SetActive(!channel.hasRead);
    }

    public void ActiveCheck(int userId)
    {
        // チャンネルのユーザーIDと利用したDBのユーザーIDが同じな場合、そのチャンネルをONにする。
        if (channel.userId == userId)
        {
            onClickBtn();
        }
    }
}
