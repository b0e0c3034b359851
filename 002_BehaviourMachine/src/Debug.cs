/*
 * Wraps UnityEngine.Debug so that logging, drawing and break calls can be stripped at compile time
 * or muted at run time. This Debug class sits in the global namespace, so it takes precedence over
 * the UnityEngine.Debug imported by a file-level using directive, and plain Debug.Log calls in
 * such files land here. Most wrappers carry a Conditional attribute, so callers compiled without
 * _DEBUGLOG, _DEBUGLOGWARNING or _DEBUGLOGFATAL lose both the call and the evaluation of its
 * arguments. Calls that remain then check the runtime switch held in _Debug.
 */
using System;
using System.Diagnostics;

public static class _Debug
{
    /// <summary>
    /// Runtime switch read by the wrappers that check it; it starts false, so compiled-in calls
    /// stay silent until IsEnable is set.
    /// </summary>
    private static bool _IsEnable = false;
    public static bool IsEnable
    {
        get { return _IsEnable; }
        set { _IsEnable = value; }
    }

    public static bool IsEnableSkillLog;

    /// <summary>
    /// Skill messages need both IsEnable and IsEnableSkillLog true, and the call exists only where
    /// _DEBUGLOG is defined.
    /// </summary>
    [Conditional("_DEBUGLOG")]
    static public void SkillLog(System.Object message, UnityEngine.Object context = null)
    {
        if (_IsEnable == true && IsEnableSkillLog == true)
        {
            UnityEngine.Debug.Log(message, context);
        }
    }
}


public static class Debug
{
    [Conditional("_DEBUGLOG")]
    static public void Break()
    {
        if (_Debug.IsEnable == true)
            UnityEngine.Debug.Break();
    }
    /// <summary>
    /// A newline is appended to each message: a string is concatenated directly and anything else
    /// goes through ToString, so a null message throws here instead of logging.
    /// </summary>
    [Conditional("_DEBUGLOG")]
    static public void Log(System.Object message)
    {
        if (_Debug.IsEnable == true)
        {
            if (message is string) UnityEngine.Debug.Log(message + "\n");
            else UnityEngine.Debug.Log(message.ToString() + "\n");
        }
    }

    [Conditional("_DEBUGLOG")]
    static public void Log(System.Object message, UnityEngine.Object context)
    {
        if (_Debug.IsEnable == true)
        {
            if (message is string) UnityEngine.Debug.Log(message + "\n", context);
            else UnityEngine.Debug.Log(message.ToString() + "\n", context);
        }
    }

    /// <summary>
    /// The error wrappers are tied to _DEBUGLOGFATAL and do not check IsEnable, so they print
    /// whenever that symbol is defined, even with the runtime switch off.
    /// </summary>
    [Conditional("_DEBUGLOGFATAL")]
    static public void LogError(System.Object message)
    {
        if (message is string) UnityEngine.Debug.LogError(message + "\n");
        else UnityEngine.Debug.LogError(message.ToString() + "\n");
    }
    [Conditional("_DEBUGLOGFATAL")]
    static public void LogError(System.Object message, UnityEngine.Object context)
    {
        if (message is string) UnityEngine.Debug.LogError(message + "\n", context);
        else UnityEngine.Debug.LogError(message.ToString() + "\n", context);
    }

    /// <summary>
    /// The format string and arguments are passed through unchanged, with no newline appended.
    /// </summary>
    [Conditional("_DEBUGLOGFATAL")]
    static public void LogErrorFormat(string format, params object[] args)
    {
        UnityEngine.Debug.LogErrorFormat(format, args);
    }

    /// <summary>
    /// This overload compiles under _DEBUGLOG, while the overload with a context compiles under
    /// _DEBUGLOGWARNING, so which warnings survive depends on which symbol the calling code
    /// defines.
    /// </summary>
    [Conditional("_DEBUGLOG")]
    static public void LogWarning(System.Object message)
    {
        if (_Debug.IsEnable == true)
        {
            if (message is string) UnityEngine.Debug.LogWarning(message + "\n");
            else UnityEngine.Debug.LogWarning(message.ToString() + "\n");
        }
    }


    [Conditional("_DEBUGLOGWARNING")]
    static public void LogWarning(System.Object message, UnityEngine.Object context)
    {
        if (_Debug.IsEnable == true)
        {
            if (message is string) UnityEngine.Debug.LogWarning(message + "\n", context);
            else UnityEngine.Debug.LogWarning(message.ToString() + "\n", context);
        }
    }


    [Conditional("_DEBUGLOGFATAL")]
    static public void LogException(Exception message)
    {
        UnityEngine.Debug.LogException(message);
    }
    /// <summary>
    /// This overload has no Conditional attribute, so it is always compiled in and always logs,
    /// whatever the symbols or IsEnable.
    /// </summary>
    static public void LogException(Exception message, UnityEngine.Object context)
    {
        UnityEngine.Debug.LogException(message, context);
    }
    
    [Conditional("_DEBUGLOG")]
    static public void DebugBreak()
    {
        if (_Debug.IsEnable == true)
            UnityEngine.Debug.DebugBreak();
    }
    /// <summary>
    /// Properties cannot carry Conditional, so this property and isDebugBuild always forward to
    /// UnityEngine.Debug.
    /// </summary>
    static public bool developerConsoleVisible { get { return UnityEngine.Debug.developerConsoleVisible; } }

    [Conditional("_DEBUGLOG")]
    static public void ClearDeveloperConsole()
    {
        if (_Debug.IsEnable == true)
            UnityEngine.Debug.ClearDeveloperConsole();
    }

    /// <summary>
    /// For DrawRay, UnityEngine treats the second vector as a direction added to start, so a start
    /// of (1,0,0) and an end of (0,2,0) draw a line to (1,2,0).
    /// </summary>
    [Conditional("_DEBUGLOG")]
    static public void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 end)
    {
        if (_Debug.IsEnable == true)
            UnityEngine.Debug.DrawRay(start, end);
    }

    [Conditional("_DEBUGLOG")]
    static public void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color)
    {
        if (_Debug.IsEnable == true)
            UnityEngine.Debug.DrawRay(start, end, color);
    }

    [Conditional("_DEBUGLOG")]
    static public void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color, float d)
    {
        if (_Debug.IsEnable == true)
            UnityEngine.Debug.DrawRay(start, end, color, d);
    }

    [Conditional("_DEBUGLOG")]
    static public void DrawRay(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color, float d, bool depthTest)
    {
        if (_Debug.IsEnable == true)
            UnityEngine.Debug.DrawRay(start, end, color, d, depthTest);
    }

    [Conditional("_DEBUGLOG")]
    static public void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end)
    {
        if (_Debug.IsEnable == true)
            UnityEngine.Debug.DrawLine(start, end);
    }

    [Conditional("_DEBUGLOG")]
    static public void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color)
    {
        if (_Debug.IsEnable == true)
            UnityEngine.Debug.DrawLine(start, end, color);
    }

    [Conditional("_DEBUGLOG")]
    static public void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color, float d)
    {
        if (_Debug.IsEnable == true)
            UnityEngine.Debug.DrawLine(start, end, color, d);
    }

    [Conditional("_DEBUGLOG")]
    static public void DrawLine(UnityEngine.Vector3 start, UnityEngine.Vector3 end, UnityEngine.Color color, float d, bool depthTest)
    {
        if (_Debug.IsEnable == true)
            UnityEngine.Debug.DrawLine(start, end, color, d, depthTest);
    }

    [Conditional("_DEBUGLOG")]
    static public void Assert(bool assert)
    {
    }

    static public bool isDebugBuild { get { return UnityEngine.Debug.isDebugBuild; } }
}
