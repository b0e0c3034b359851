// Stand-in for NGUI (outside code): UIEventTrigger, the prefab wiring that runs delegate lists when its object is
// pressed and released (the battle's attack buttons hold BattleInput's pressed state through it).
using System.Collections.Generic;
using UnityEngine;

public class UIEventTrigger : MonoBehaviour
{
    public List<EventDelegate> onPress = new List<EventDelegate>();
    public List<EventDelegate> onRelease = new List<EventDelegate>();

    void OnPress(bool pressed)
    {
        if (!enabled) return;
        EventDelegate.Execute(pressed ? onPress : onRelease);
    }
}
