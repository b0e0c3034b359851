// Stand-in for NGUI (outside code): EventDelegate lists (add, set, remove, execute); only the members the project calls.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A callback, or a script and method name; copies made by Instantiate keep the script-and-name form, remapped to the copy, as Unity's serialisation would.</summary>
[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    [SerializeField] MonoBehaviour mTarget;
    [SerializeField] string mMethodName;
    [System.NonSerialized] Callback mCallback;

    public bool oneShot;

    public EventDelegate() { }

    public EventDelegate(Callback call)
    {
        mCallback = call;
        mTarget = call != null ? call.Target as MonoBehaviour : null;
        mMethodName = mTarget != null ? call.Method.Name : null;
    }

    public EventDelegate(MonoBehaviour target, string methodName) { mTarget = target; mMethodName = methodName; }

    public MonoBehaviour target { get { return mTarget; } }
    public string methodName { get { return mCallback != null ? mCallback.Method.Name : mMethodName; } }

    public bool isValid
    {
        get { return mCallback != null || (mTarget != null && !string.IsNullOrEmpty(mMethodName)); }
    }

    public bool Execute()
    {
        if (mCallback != null)
        {
            // A callback whose script was destroyed is skipped, as Unity's null check would.
            if (mCallback.Target is Object uo && uo == null) return false;
            mCallback();
            return true;
        }
        if (mTarget != null && !string.IsNullOrEmpty(mMethodName))
        {
            // Only a parameterless method is found by name in this stub, so a method that takes
            // arguments makes Execute return false. NGUI's EventDelegate also calls methods with
            // parameters through its parameter list.
            var m = mTarget.GetType().GetMethod(mMethodName,
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                null, System.Type.EmptyTypes, null);
            if (m == null) return false;
            try { m.Invoke(mTarget, null); }
            catch (System.Reflection.TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
            return true;
        }
        return false;
    }

    bool Matches(Callback cb)
    {
        if (cb == null) return false;
        if (mCallback != null) return mCallback.Equals(cb);
        return mTarget != null && ReferenceEquals(mTarget, cb.Target) && mMethodName == cb.Method.Name;
    }

    public override bool Equals(object obj)
    {
        if (obj == null) return !isValid;
        if (obj is Callback cb) return Matches(cb);
        if (obj is EventDelegate del)
        {
            if (mCallback != null && del.mCallback != null) return mCallback.Equals(del.mCallback);
            if (del.mCallback != null) return Matches(del.mCallback);
            if (mCallback != null) return del.Matches(mCallback);
            return mTarget == del.mTarget && mMethodName == del.mMethodName;
        }
        return false;
    }

    public override int GetHashCode() { return (mMethodName ?? methodName ?? "").GetHashCode(); }

    public override string ToString()
    {
        MonoBehaviour mb = target;
        string n = methodName;
        if (mb != null) return mb.GetType().Name + "/" + n;
        return n ?? "[delegate]";
    }

    /// <summary>Runs each delegate of the list once, in order; one-shot ones leave the list as they run, and one that an earlier callback removed is skipped.</summary>
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null || list.Count == 0) return;
        EventDelegate[] snapshot = list.ToArray();
        foreach (EventDelegate del in snapshot)
        {
            int at = list.FindIndex(d => ReferenceEquals(d, del));
            if (at < 0) continue;
            if (del == null) { list.RemoveAt(at); continue; }
            if (del.oneShot) list.RemoveAt(at);
            del.Execute();
        }
    }

    public static bool IsValid(List<EventDelegate> list)
    {
        if (list == null) return false;
        foreach (EventDelegate del in list) if (del != null && del.isValid) return true;
        return false;
    }

    public static EventDelegate Set(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return null;
        var del = new EventDelegate(callback);
        list.Clear();
        list.Add(del);
        return del;
    }

    public static void Set(List<EventDelegate> list, EventDelegate del)
    {
        if (list == null) return;
        list.Clear();
        list.Add(del);
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback) { return Add(list, callback, false); }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        if (list == null) return null;
        foreach (EventDelegate d in list)
            if (d != null && d.Equals(callback)) return d;
        var del = new EventDelegate(callback) { oneShot = oneShot };
        list.Add(del);
        return del;
    }

    public static void Add(List<EventDelegate> list, EventDelegate ev) { Add(list, ev, ev != null && ev.oneShot); }

    public static void Add(List<EventDelegate> list, EventDelegate ev, bool oneShot)
    {
        if (list == null || ev == null) return;
        foreach (EventDelegate d in list)
            if (d != null && d.Equals(ev)) return;
        var copy = ev.mCallback != null ? new EventDelegate(ev.mCallback) : new EventDelegate(ev.mTarget, ev.mMethodName);
        copy.oneShot = oneShot;
        list.Add(copy);
    }

    public static bool Remove(List<EventDelegate> list, Callback callback)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].Equals(callback)) { list.RemoveAt(i); return true; }
        }
        return false;
    }

    public static bool Remove(List<EventDelegate> list, EventDelegate ev)
    {
        if (list == null) return false;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i] != null && list[i].Equals(ev)) { list.RemoveAt(i); return true; }
        }
        return false;
    }
}
