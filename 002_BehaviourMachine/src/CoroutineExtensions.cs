/*
 * Runs a callback on a MonoBehaviour's coroutine after a delay in seconds, after a number of
 * end-of-frame waits, at the end of the current frame, or once a condition holds. Each public
 * method starts one private routine that waits and then calls the callback if it is not null. The
 * coroutine belongs to the behaviour, so the callback never runs if that object is destroyed or
 * deactivated first.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// MonoBehaviourを継承するクラスで、StartCoroutineの代わりに使用をススメる
/// Time系をうまく使いながらCallbackを実行する
/// </summary>
public static class CoroutineExtensions
{
    #region コールバック

    /// <summary>
    /// 指定のポイントで指定したコールバックを実行させる
    /// </summary>
    /// <param name="behaviour"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public static Coroutine WaitThenCallbackRoutine(this MonoBehaviour behaviour, Action callback)
    {
        return behaviour.StartCoroutine(DoCallbackRoutine(0f, callback));
    }

    public static Coroutine WaitThenCallbackRoutine(this MonoBehaviour behaviour, float wait, Action callback)
    {
        return behaviour.StartCoroutine(DoCallbackRoutine(wait, callback));
    }

    public static Coroutine WaitThenCallbackRoutine(this MonoBehaviour behaviour, int frame, Action callback)
    {
        // Only this overload checks the behaviour, and it returns null when the behaviour is null
        // or destroyed.
        if (frame == 0 && behaviour)
        {
            return behaviour.StartCoroutine(DoCallbackRoutine(0f, callback));
        }
        else if (behaviour)
        {
            return behaviour.StartCoroutine(DoCallbackRoutine(frame, callback));
        }
        return null;
    }

    public static Coroutine WaitEndOfFrame(this MonoBehaviour behaviour, Action callback)
    {
        return behaviour.StartCoroutine(DoCallbackRoutine(callback));
    }

    private static IEnumerator DoCallbackRoutine(Action callback)
    {
        yield return new WaitForEndOfFrame();
        if (callback != null)
        {
            callback();
        }
    }

    private static IEnumerator DoCallbackRoutine(float wait, Action callback)
    {
        // A zero wait yields null, so the callback still runs on the next frame rather than at
        // once.
        yield return (wait != 0 ? new WaitForSeconds(wait) : null);
        if (callback != null)
        {
            callback();
        }
    }

    private static IEnumerator DoCallbackRoutine(int frame, Action callback)
    {
        // Each pass waits for the end of a frame, so a frame count of 3 runs the callback after
        // three frame ends. A negative count skips the loop, and the callback runs inside
        // StartCoroutine.
        for (int i = 0; i < frame; i++)
        {
            yield return (frame != 0 ? new WaitForEndOfFrame() : null);
        }
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// 引数runConditionがtrueを返却後にcallbackを実行する。
    /// </summary>
    /// <param name="behaviour"></param>
    /// <param name="runCondition"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public static Coroutine WaitThenCallbackRoutine(this MonoBehaviour behaviour, Func<bool> runCondition, Action callback)
    {
        return behaviour.StartCoroutine(DoCallbackRoutine(runCondition, callback));
    }

    private static IEnumerator DoCallbackRoutine(Func<bool> runCondition, Action callback)
    {
        // The condition is polled once per frame; if it is already true, the callback runs during
        // StartCoroutine.
        while (!runCondition())
        {
            yield return null;
        }
        if (callback != null)
        {
            callback();
        }
    }
    #endregion
}
