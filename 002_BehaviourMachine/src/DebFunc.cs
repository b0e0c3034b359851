/*
 * Turns debug calls into single Unity console entries, or drops them. LogInternal decides whether
 * to print from the global gDebugLogMode, whether the DebFuncManager singleton is active, and its
 * tag list. It then formats a play/edit prefix, a frame counter, the quoted arguments and,
 * depending on the mode, the caller or the whole call chain. The public Log, Warning and Error
 * methods and their Tag variants only choose a severity and a tag before handing off. StopWatch
 * keeps named Stopwatch objects in the manager's dictionary: the first call with a key starts one,
 * and the next call logs its elapsed milliseconds through Log and removes it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Diagnostics;
using Debug = UnityEngine.Debug;


/// <summary>
/// Debugログ出力用.
/// </summary>
public static class DebFunc
{
	/// <summary>
	/// デバッグ用ログ出力時のモード(0:出力しない 1:スタックトレースなし 2:スタックトレース＆メソッドなし 3:スタックトレース＆メソッド有り)
	/// </summary>
	public static DebugLogMode gDebugLogMode;

//----------------------------------------------------------------------------
	/// <summary>
	/// Log()  引数無しの場合はStackTraceのみ
	/// </summary>
	public static void Log(params object[] aObjArr)
    {
        // A null tag skips the tag filter, so untagged messages depend only on the mode and the
        // manager state.
        LogInternal(null, DebFuncLogType.log, aObjArr);
    }

    /// <summary>
    /// LogWarning()  引数無しの場合はStackTraceのみ
    /// </summary>
    public static void LogWarning(params object[] aObjArr)
    {
        LogInternal(null, DebFuncLogType.warning, aObjArr);
    }

    /// <summary>
    /// LogError()  引数無しの場合はStackTraceのみ
    /// </summary>
    public static void LogError(params object[] aObjArr)
    {
        LogInternal(null, DebFuncLogType.error, aObjArr);
    }
    /// <summary>
    /// Tag付きのログ出力
    /// </summary>
    /// <param name="aTag"></param>
    /// <param name="aObjArr"></param>
    public static void LogTag(string aTag, params object[] aObjArr)
    {
        // A tagged message prints only when aTag equals the _Tag of some entry in
        // DebFuncManager._DebTagList.
        LogInternal(aTag, DebFuncLogType.log, aObjArr);
    }

    public static void LogWarningTag(string aTag, params object[] aObjArr)
    {
        LogInternal(aTag, DebFuncLogType.warning, aObjArr);
    }

    public static void LogErrorTag(string aTag, params object[] aObjArr)
    {
        LogInternal(aTag, DebFuncLogType.error, aObjArr);
    }

    //------------------------------------------------------------------
    private static void LogInternal(string aTag, DebFuncLogType aLogType, params object[] aObjArr)
    {
        // 無効モードであれば無視.
        if (gDebugLogMode == DebugLogMode.disabled ||
            !SingletonExecInEditNoLateUpdate<DebFuncManager>.instance.isActiveAndEnabled)
        {
            // The || short-circuits, so in disabled mode the manager instance is never touched. An
            // inactive manager object also silences every call.
            return;  // 即戻る
        }

        bool doLog = false;
        // Untagged calls always pass this stage.
        if (aTag == null)
        {
            doLog = true;
        }
        else
        {
            // Linear scan that stops at the first entry whose _Tag matches; only _Tag is compared
            // here.
            for (int i = 0; i < SingletonExecInEditNoLateUpdate<DebFuncManager>.instance._DebTagList.Count; i++)
            {
                if (aTag == SingletonExecInEditNoLateUpdate<DebFuncManager>.instance._DebTagList[i]._Tag)
                {
                    doLog = true;
                    break;
                }
            }
        }

        if (doLog == false)
        {
            return;  // 即戻る
        }

        // スタックトレースを要求する場合は、このメソッド自体は除外
        StackTrace stackTrace = new StackTrace(true);
        List<StackFrame> stackFrameList = new List<StackFrame>();

        // Index 0 is LogInternal itself, so collection starts at 1. The loop has no bound and ends
        // when GetFrame returns null past the last frame.
        for (int i = 1; ; i++)
        {
            StackFrame framw = stackTrace.GetFrame(i);

            if (framw != null)
            {
                stackFrameList.Add(framw);
            }
            else
            {
                break;
            }
        }


        StringBuilder stackTraceSb = new StringBuilder();       // ここに長い文字列を保全するメモリが確保される

        for (int i = 0; i < stackFrameList.Count; i++)
        {
            MethodBase methodBase = stackFrameList[i].GetMethod();
            string name = methodBase.ReflectedType.ToString();
            string methodName = methodBase.Name;

            string classN = string.Empty;
            string methodN = string.Empty;

            classN = name + ".";
            methodN = methodName;

            // In this mode only list index 1 is printed. Index 0 is the public wrapper, so Foo.Bar
            // calling DebFunc.Log("x") yields just "Foo.Bar()".
            if (gDebugLogMode == DebugLogMode.with_method_name)
            {
                if (i == 1)
                {
                    stackTraceSb.Append(classN);
                    stackTraceSb.Append(methodN);
                    stackTraceSb.Append("()");
                }
            }
            else
            {
                // Other modes print every frame, innermost first, joined by "  <  " with no
                // separator after the last one.
                stackTraceSb.Append(classN);
                stackTraceSb.Append(methodN);
                stackTraceSb.Append("()");

                if (i != stackFrameList.Count - 1)
                {
                    stackTraceSb.Append("  <  ");
                }
            }
        }

        int frameCount = Time.frameCount;

        // Keeps the counter to at most three digits, which the next format left-aligns into width
        // 4; frame 12345 becomes "345 ".
        frameCount = frameCount % 1000;

        string frameCntStr = frameCount.ToString();

        frameCntStr = string.Format("{0, -4}", frameCntStr);

        StringBuilder ObjectSb = new StringBuilder();       // ここに長い文字列を保全するメモリが確保される

        // A null array, as from Log(null), prints a single quoted null instead of throwing.
        if (aObjArr == null)
        {
            ObjectSb.Append("\"null\"");       // string+Stringは起こさず、全てStringBuilder
        }
        else
        {
            for (int i = 0; i < aObjArr.Length; i++)
            {
                object obj = aObjArr[i];
                string objName = String.Empty;

                if (obj == null)
                {
                    objName = "null";
                }
                else
                {
                    objName = aObjArr[i].ToString();
                }
                // Removes the "UnityEngine." namespace from each item's text, so type names print
                // short.
                objName = objName.Replace("UnityEngine.", String.Empty);    // 邪魔なのでこれら削除

                ObjectSb.Append("\"");
                ObjectSb.Append(objName);
                ObjectSb.Append("\"");       // string+Stringは起こさず、全てStringBuilder

                // Items are quoted and joined by a comma and two spaces: Log("a", 3, null) gives
                // "a",  "3",  "null".
                if (i != aObjArr.Length - 1)
                {
                    ObjectSb.Append(",  ");       // string+Stringは起こさず、全てStringBuilder
                }
            }
        }

        string prefix;

        if (Application.isPlaying == true)
        {
            prefix = "deb:";
        }
        else
        {
            prefix = "deb_edit:";
        }

        // Drops the wrapper frame from the full chain. The "`1[T]" replacement must run before
        // "`1", or a stray "[T]" would be left on generic type names.
        stackTraceSb = stackTraceSb.Replace("DebFunc.Log()  <  ", string.Empty);
        stackTraceSb = stackTraceSb.Replace("`1[T]", string.Empty);
        stackTraceSb = stackTraceSb.Replace("`1", string.Empty);

        if (gDebugLogMode == DebugLogMode.no_stack_trace)
        {
            // The chain is built and then discarded, so this mode keeps only the prefix, frame and
            // values; the indented second line stays empty.
            stackTraceSb.Length = 0;       // 要らないので、StackTraceをクリアする
        }
        
        // Layout is prefix and frame, the values, a newline, a 32-space indent, the call chain,
        // then a blank line.
        StringBuilder sb = new StringBuilder();
        sb.Append(prefix);
        sb.Append(frameCntStr);
        sb.Append("  ");
        sb.Append(ObjectSb);       // string+Stringは起こさず、全てStringBuilder
        sb.Append("\n");
        sb.Append("                                ");
        sb.Append(stackTraceSb);
        sb.Append("\n\n");

        // An enum value outside these three cases logs nothing.
        switch (aLogType)
        {
            case DebFuncLogType.log:
                UnityEngine.Debug.Log(sb);
                break;

            case DebFuncLogType.warning:
                UnityEngine.Debug.LogWarning(sb);
                break;

            case DebFuncLogType.error:
                UnityEngine.Debug.LogError(sb);
                break;
        }
    }
    //------------------------------------------------------------------
    /// <summary>
    /// StopWatchを使った１２３のようなカウント(２回目で処理時間のログを呼ぶ)
    /// </summary>
    public static void StopWatch(string aKey)
    {
        // A key that is already running is ended; otherwise it is started, so different keys
        // may nest.
        if (SingletonExecInEditNoLateUpdate<DebFuncManager>.instance._StopWatchDic.ContainsKey(aKey))
        {
            // A key that is already running is ended; _StopWatchEnd is then false after an end and
            // true after a start.
            StopWatchEnd(aKey);

            SingletonExecInEditNoLateUpdate<DebFuncManager>.instance._StopWatchEnd = false;
        }
        else
        {
            StopWatchStart(aKey);

            SingletonExecInEditNoLateUpdate<DebFuncManager>.instance._StopWatchEnd = true;
        }
    }


    private static void StopWatchStart(string aKey)
    {
        // A fresh Stopwatch per start. Dictionary.Add would throw on a duplicate key, which the
        // ContainsKey check in StopWatch prevents.
        var stopWatch = new Stopwatch();
        stopWatch.Start();

        // 内部でキー付きで保持しておく
        SingletonExecInEditNoLateUpdate<DebFuncManager>.instance._StopWatchDic.Add(aKey, stopWatch);
    }

    private static void StopWatchEnd(string aKey)
    {
        // This goes through Log, so the elapsed time prints only if logging is enabled, but the
        // key is removed either way. The watch is read without being stopped.
        Log("Stopwatch : " + aKey + " : " + SingletonExecInEditNoLateUpdate<DebFuncManager>.instance._StopWatchDic[aKey].ElapsedMilliseconds);

        SingletonExecInEditNoLateUpdate<DebFuncManager>.instance._StopWatchDic.Remove(aKey);
    }
    //------------------------------------------------------------------
}
