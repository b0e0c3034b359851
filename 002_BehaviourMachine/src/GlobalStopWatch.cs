/*
 * Static timing helpers. ResetAndStart, Start, Stop and Reset drive one shared Stopwatch, and Log
 * reports it in milliseconds. Measure keeps a separate Stopwatch per key in a dictionary. All of
 * this state is static, so callers share the same watch and key table.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

public class GlobalStopWatch
{
    static Stopwatch sw = new Stopwatch();
    private static Dictionary<string, Stopwatch> gStopWatchDic = new Dictionary<string, Stopwatch> ();

	public static void Measure( string aLogKey )
	{
		// The first call with a key creates and starts a watch, and the next call with that key
		// discards it; a third call starts a fresh one.
		if ( !gStopWatchDic.ContainsKey( aLogKey ) )
		{
			var stopWatch = new Stopwatch();
			stopWatch.Start();
			gStopWatchDic.Add( aLogKey, stopWatch );
		}
		else
		{
			gStopWatchDic[ aLogKey ] = null;
			gStopWatchDic.Remove( aLogKey );
		}
	}

	public static void Measure( string aLogKey, Color aColor )
	{
		if ( !gStopWatchDic.ContainsKey( aLogKey ) )
		{
			var stopWatch = new Stopwatch();
			stopWatch.Start();
			gStopWatchDic.Add( aLogKey, stopWatch );
		}
		else
		{
			gStopWatchDic[ aLogKey ] = null;
			gStopWatchDic.Remove( aLogKey );
		}
	}

	public static void ResetAndStart(string msg=null)
    {
        sw.Reset();
        sw.Start();

        UnityEngine.Debug.Log("======= stopwatch : start " + msg + "\n");
    }

    public static void Start()
    {
        sw.Start();
    }

    public static void Stop()
    {
        sw.Stop();
    }

    public static void Reset()
    {
        sw.Reset();
    }

    /// <summary>
    /// Elapsed time accumulates across Stop and Start pairs until Reset or ResetAndStart clears it.
    /// </summary>
    public static void Log(string msg = null)
    {
        UnityEngine.Debug.Log("======= stopwatch : time " + msg + " : " + sw.ElapsedMilliseconds + "\n");
    }
}
