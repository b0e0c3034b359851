/*
 * A battle chat preset button: clicking plays a sound effect, sends the text of its own or a child
 * UILabel as the chat message, then closes the chat panel.
 */
using UnityEngine;

public class BattleChatButton : MonoBehaviour
{
	
    private UILabel _UILabel;
    private UIButton _UIButton;

    private void Awake()
    {
        _UILabel = GetComponentInChildren<UILabel>();
        _UIButton = GetComponent<UIButton>();
    }

    private void OnClick()
    {
        SingletonMonoBehaviour<SoundManager>.instance.PlaySE(1, 7, 0f, false, -1, 0.05f);
        SingletonMonoBehaviour<BattleChatManager>.instance.SetChat(_UILabel.text);
        SingletonMonoBehaviour<ChatPanelController>.instance.Close();
    }
}
