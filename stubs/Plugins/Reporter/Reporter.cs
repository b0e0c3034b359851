// Stand-in for the in-game log viewer Reporter (outside code): keeps whether it is shown and draws nothing; only the members the project calls.
using UnityEngine;

public class Reporter : MonoBehaviour
{
    /// <summary>Whether the log window is open.</summary>
    public bool show;

    public void doShow()
    {
        show = true;
    }

    /// <summary>Called from OnGUI; there is no screen to draw the log window on.</summary>
    public void OnGUIDraw()
    {
    }
}
