/*
 * Moves a chat log frame between two heights with iTween. Awake wires the frame button and a
 * background trigger button to the same toggle. The trigger object is shown while the frame sits
 * raised at y 0 and hidden once it drops to -1.57.
 */
using UnityEngine;

public class PanelBattleMapTop : MonoBehaviour {

    //ボタン。
    public UIButton _chatFrameButton;
    public UIButton _chatSendButton;
    public UIButton _chatDirectButton;
    public UIButton _chatBackgroundTriggerButton;

    //パネルオブジェクト。
    public GameObject _chatFrameObject;
    public GameObject _backgroundTrigger;

    //ログマネージャー。
    public ChatLogManager _chatLogManager;

    void Awake() {
        AddBtnDelegate(_chatFrameButton, OnChatFrameButton);
        AddBtnDelegate(_chatDirectButton, OnChatDirectButton);
        AddBtnDelegate(_chatBackgroundTriggerButton, OnChatBackgroundTriggerButton);
    }

    private void OnChatFrameButton() {
        ChangeChatLogFramePosition();
    }

    private void OnChatDirectButton() {
    }

    private void OnChatBackgroundTriggerButton() {
        ChangeChatLogFramePosition();
    }

    private void AddBtnDelegate(UIWidgetContainer wiget, EventDelegate.Callback callback) {
        if (wiget != null && wiget is UIButton) {
            UIButton button = (UIButton)wiget;
            EventDelegate.Add(button.onClick, callback);
        }
    }

    //現在はチャットフレームとバックグラウンドの切り替え。
    public void ChangeChatLogFramePosition() {
        // World-space y is compared exactly with 0, which holds after a finished tween to 0. At
        // any other height, mid-tween included, the else branch runs and sends the frame to 0.
        if (_chatFrameObject.transform.position.y == 0) {
            _backgroundTrigger.SetActive(false);
            // x is passed as its current value, so only y changes, over 0.5 seconds with no delay.
            iTween.MoveTo(_chatFrameObject, iTween.Hash(new object[] { "x", _chatFrameObject.transform.position.x, "y", -1.57f, "time", 0.5f, "delay", 0f }));
        } else {
            _backgroundTrigger.SetActive(true);
            iTween.MoveTo(_chatFrameObject, iTween.Hash(new object[] { "x", _chatFrameObject.transform.position.x, "y", 0f, "time", 0.5f, "delay", 0f }));
        }
    }
}
