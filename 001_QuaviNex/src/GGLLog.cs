/*
 * Logs through UnityEngine's console. Only e produces output, via Debug.LogError. The w, i and d
 * methods return without logging, so the PrintOnly and PrintNotSupported helpers, which call w,
 * print nothing.
 */
using System.Diagnostics;

using UnityEngine;

public class GGLLog
{
    public GGLLog()
    {
    }

    static public void e(string msg)
    {
		// The full UnityEngine qualification is needed because the file also imports
		// System.Diagnostics, which has its own Debug class, so a bare Debug would be ambiguous.
		UnityEngine.Debug.LogError(msg);
    }

    static public void w(string msg)
    {
    }

    static public void i(string msg)
    {
    }

    static public void d(string msg)
    {
    }

    static public void PrintOnlyAndroid()
    {
        w("This API is only available on Android.");
    }

    static public void PrintOnlyIOS()
    {
        w("This API is only available on iOS.");
    }

    static public void PrintNotSupported()
    {
        w("This API is not available on GGL for Unity.");
    }
}
