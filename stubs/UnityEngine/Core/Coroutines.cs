// Stand-in for the Unity engine (a host): coroutines stepped by the player loop, yield instructions and timed invokes; only the members the project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root;
        internal string m_MethodName;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Done;
        internal Coroutines.Wait m_Wait;
        internal int m_WaitFrame;
        internal float m_WaitTime;
        internal Func<bool> m_WaitCondition;
        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>Base of yieldable objects that wait while <see cref="keepWaiting"/> is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal bool m_IsDone;
        internal float m_Progress;
        public bool isDone => m_IsDone;
        public float progress => m_IsDone ? 1f : m_Progress;
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
        public event Action<AsyncOperation> completed;
        internal void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            m_Progress = 1f;
            try { completed?.Invoke(this); } catch (Exception e) { Debug.LogException(e); }
        }
    }
    public class ResourceRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    internal static class Coroutines
    {
        internal enum Wait { Frame, Time, Realtime, EndOfFrame, Fixed, Condition }
        internal enum Phase { Update, EndOfFrame, Fixed }

        static readonly List<Coroutine> s_All = new List<Coroutine>();
        static readonly Dictionary<Type, PropertyInfo> s_IsDone = new Dictionary<Type, PropertyInfo>();

        internal static void Reset() { s_All.Clear(); }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null) { Debug.LogError("StartCoroutine: routine is null"); return null; }
            if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { m_Owner = owner, m_Root = routine, m_MethodName = methodName };
            c.m_Stack.Push(routine);
            s_All.Add(c);
            Step(c);
            return c;
        }

        internal static void Stop(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (var c in s_All)
                if (c.m_Owner == owner && !c.m_Done && match(c)) c.m_Done = true;
        }
        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (var c in s_All) if (ReferenceEquals(c.m_Owner, owner)) c.m_Done = true;
        }

        static void Step(Coroutine c)
        {
            while (!c.m_Done)
            {
                if (c.m_Stack.Count == 0) { c.m_Done = true; return; }
                IEnumerator top = c.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { c.m_Done = true; Debug.LogException(e, c.m_Owner); return; }
                if (c.m_Done) return;
                if (!more) { c.m_Stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested && !(y is CustomYieldInstruction)) { c.m_Stack.Push(nested); continue; }
                SetWait(c, y);
                return;
            }
        }

        static void SetWait(Coroutine c, object y)
        {
            c.m_WaitFrame = Time.frameCount + 1;
            c.m_WaitCondition = null;
            switch (y)
            {
                case null: c.m_Wait = Wait.Frame; break;
                case WaitForSeconds w: c.m_Wait = Wait.Time; c.m_WaitTime = Time.time + w.m_Seconds; break;
                case WaitForEndOfFrame _: c.m_Wait = Wait.EndOfFrame; break;
                case WaitForFixedUpdate _: c.m_Wait = Wait.Fixed; break;
                case Coroutine other: c.m_Wait = Wait.Condition; c.m_WaitCondition = () => other.m_Done; break;
                case AsyncOperation op: c.m_Wait = Wait.Condition; c.m_WaitCondition = () => op.isDone; break;
                case CustomYieldInstruction cy: c.m_Wait = Wait.Condition; c.m_WaitCondition = () => !cy.keepWaiting; break;
                // Any yielded object with a public readable bool isDone property is polled here
                // until that property is true. Unity waits one frame on such an object, just as it
                // does for any other value it does not recognise.
                default:
                    var p = IsDoneProperty(y.GetType());
                    c.m_Wait = p == null ? Wait.Frame : Wait.Condition;
                    if (p != null) c.m_WaitCondition = () => (bool)p.GetValue(y);
                    break;
            }
        }

        static PropertyInfo IsDoneProperty(Type t)
        {
            lock (s_IsDone)
            {
                if (!s_IsDone.TryGetValue(t, out var p))
                {
                    p = t.GetProperty("isDone", BindingFlags.Public | BindingFlags.Instance);
                    if (p != null && (p.PropertyType != typeof(bool) || !p.CanRead)) p = null;
                    s_IsDone[t] = p;
                }
                return p;
            }
        }

        static bool Ready(Coroutine c, Phase phase)
        {
            switch (c.m_Wait)
            {
                case Wait.EndOfFrame: return phase == Phase.EndOfFrame;
                case Wait.Fixed: return phase == Phase.Fixed;
            }
            if (phase != Phase.Update || Time.frameCount < c.m_WaitFrame) return false;
            switch (c.m_Wait)
            {
                case Wait.Time: return Time.time >= c.m_WaitTime;
                case Wait.Condition:
                    try { return c.m_WaitCondition(); }
                    catch (Exception e) { c.m_Done = true; Debug.LogException(e, c.m_Owner); return false; }
                default: return true;
            }
        }

        internal static void Run(Phase phase)
        {
            foreach (var c in s_All.ToArray())
            {
                if (c.m_Done) continue;
                if (c.m_Owner.m_Destroyed || !c.m_Owner.m_GameObject.activeInHierarchy) { c.m_Done = true; continue; }
                if (Ready(c, phase)) Step(c);
            }
            s_All.RemoveAll(c => c.m_Done);
        }
    }

    internal static class Invokes
    {
        sealed class Entry { public MonoBehaviour Owner; public string Method; public float Time; public float Rate; public bool Cancelled; }
        static readonly List<Entry> s_All = new List<Entry>();

        internal static void Reset() { s_All.Clear(); }
        internal static void Add(MonoBehaviour owner, string method, float delay, float rate)
            => s_All.Add(new Entry { Owner = owner, Method = method, Time = Time.time + delay, Rate = rate });
        internal static void Cancel(MonoBehaviour owner, string method)
        {
            foreach (var e in s_All)
                if (ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method)) e.Cancelled = true;
        }
        internal static bool IsInvoking(MonoBehaviour owner, string method)
            => s_All.Exists(e => !e.Cancelled && ReferenceEquals(e.Owner, owner) && (method == null || e.Method == method));

        internal static void Run()
        {
            foreach (var e in s_All.ToArray())
            {
                if (e.Cancelled) continue;
                if (e.Owner.m_Destroyed) { e.Cancelled = true; continue; }
                if (Time.time < e.Time) continue;
                if (e.Rate > 0f) e.Time += e.Rate; else e.Cancelled = true;
                if (!Messages.Call(e.Owner, e.Method))
                    Debug.LogError("Trying to Invoke method: " + e.Owner.GetType().Name + "." + e.Method + " couldn't be called.");
            }
            s_All.RemoveAll(e => e.Cancelled);
        }
    }
}
