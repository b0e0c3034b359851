/*
 * Works like the help button but sends "#cmd:rare": a click raises Photon event 102 reliably with
 * that command under key 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class BattleChatRareButton : MonoBehaviour
{
	void Awake()
    {
        AddBtnDelegate(this.gameObject.GetComponent<UIButton>(), OnHelpButton);
	}
	
    private void OnHelpButton()
    {
        Dictionary<byte, object> hash = new Dictionary<byte, object>();
        hash.Add(1, "#cmd:rare");
        PhotonNetwork.RaiseEvent(102, hash, true, null);
    }

    private void AddBtnDelegate(UIWidgetContainer wiget, EventDelegate.Callback callback)
    {
        // A missing UIButton leaves the click unregistered, with no error.
        if (wiget != null && wiget is UIButton)
        {
            UIButton componentButton = (UIButton)wiget;
            EventDelegate.Add(componentButton.onClick, callback);
        }
    }
}
