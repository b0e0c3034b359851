/*
 * Registers a click handler on its UIButton that raises Photon event code 102 with the command
 * string "#cmd:help" under key 1, sent as a reliable event with default options.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleChatHelpButton : MonoBehaviour
{
    private void Awake()
    {
        AddBtnDelegate(this.gameObject.GetComponent<UIButton>(), OnHelpButton);
    }

    private void OnHelpButton()
    {
        Dictionary<byte, object> hash = new Dictionary<byte, object>();
        hash.Add(1, "#cmd:help");
        PhotonNetwork.RaiseEvent(102, hash, true, null);
    }

    private void AddBtnDelegate(UIWidgetContainer wiget, EventDelegate.Callback callback)
    {
        // Without a UIButton no handler is added.
        if (wiget != null && wiget is UIButton)
        {
            UIButton componentButton = (UIButton)wiget;
            EventDelegate.Add(componentButton.onClick, callback);
        }
    }
}
