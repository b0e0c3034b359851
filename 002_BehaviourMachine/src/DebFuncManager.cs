/*
 * Holds the shared state DebFunc reads: the tag list, the running stopwatches and on-screen GUI
 * settings. It reaches the singleton base through separate edit-time and play-time awake hooks.
 * Edit-time awake renames and recenters the object, while play-time awake deactivates it, which
 * makes DebFunc skip output while it stays inactive.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;



//ログ表示
[System.Serializable]
public class DebTag
{
    /// <summary>
    /// Compared by DebFunc against the tag of each tagged message.
    /// </summary>
    public string _Tag;
    public bool _Enabled;
}

public class DebFuncManager : SingletonExecInEditNoLateUpdate<DebFuncManager>
{

    /// <summary>
    /// Entries exist only between the first and second StopWatch call for a key.
    /// </summary>
    public Dictionary<string, Stopwatch> _StopWatchDic = new Dictionary<string, Stopwatch>();
    public bool _StopWatchEnd;

    public bool _ShowGUILabel;
    public int _GUIPosX;
    public int _GUIPosY;
    GUIStyle _GUIStyle;
    Texture2D _Tex2GUIBg;
    Texture2D _Tex2GUIBg2;
    public Color _GUIBgColor;
    public Color _GUIBgColor2;
    public Color _GUITextColor;
    public Color _GUITextColor2;
    public float _Time;

    public string _StrDebugWindow;


    public GameObject btns;
    public GameObject HateObj;
    public GameObject BtnObj;

    public DebugLogMode _DebugLogMode = DebugLogMode.with_method_name;
    /// <summary>
    /// DebFunc scans this list in order for tagged messages.
    /// </summary>
    public List<DebTag> _DebTagList = new List<DebTag>();

    protected override void AwakeEdit()
    {
        this.name = "DebFuncManager";
        this.transform.position = Vector3.zero;
    }

    protected override void AwakeRun()
    {

        base.AwakeRun();
        // After this, isActiveAndEnabled is false, so DebFunc.LogInternal returns early until the
        // object is activated again.
        gameObject.SetActive(false);

    }

    /// <summary>
    /// The bodies of the three GUI methods are empty, so status text passed from UuIdManager is not
    /// shown by this class.
    /// </summary>
    public void GUILabel(string aLabel)
    {
    }
    public void GUILabelAdd(string aLabel)
    {
    }
    //デバッグ画面をだす
    public void GUIWindow(string aLog)
    {
    }
}
