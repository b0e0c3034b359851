// Stand-in for NGUI (outside code): UIButtonMessage, the prefab wiring that sends a message, with the clicked object as
// its argument, to a target when the object is clicked (the gacha's tab buttons call Panel_Gacha.OnTab through it).
using UnityEngine;

public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        if (enabled && target != null && !string.IsNullOrEmpty(functionName))
            target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
