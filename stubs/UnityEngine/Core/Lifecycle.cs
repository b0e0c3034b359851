// Stand-in for the Unity engine (a host): the registry of live objects, script messages by reflection (Awake, OnEnable, …, SendMessage) and destruction.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Lifecycle
    {
        internal static int BuildingTemplates;
        static readonly List<GameObject> s_All = new List<GameObject>();
        static readonly List<GameObject> s_Roots = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static void Reset()
        {
            foreach (var go in s_Roots.ToArray()) DestroyNow(go);
            s_All.Clear(); s_Roots.Clear(); s_Behaviours.Clear(); s_PendingDestroy.Clear();
            BuildingTemplates = 0;
        }

        // ---- registry ----
        internal static void Register(GameObject go)
        {
            if (go.m_IsTemplate) return;
            s_All.Add(go);
            s_Roots.Add(go);
        }
        internal static void AddRoot(GameObject go) { if (!go.m_IsTemplate && !go.m_Destroyed && !s_Roots.Contains(go)) s_Roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }
        internal static GameObject[] Roots() => s_Roots.Where(g => !g.m_Destroyed).ToArray();
        internal static List<Transform> RootTransforms(GameObject go) => s_Roots.Select(g => g.m_Transform).ToList();
        internal static void SyncRootOrder(List<Transform> order)
        {
            s_Roots.Clear();
            s_Roots.AddRange(order.Select(t => t.m_GameObject));
        }
        internal static GameObject[] AllGameObjects() => s_All.Where(g => !g.m_Destroyed).ToArray();
        internal static MonoBehaviour[] Behaviours() => s_Behaviours.Where(b => !b.m_Destroyed).ToArray();

        internal static IEnumerable<Object> FindObjects(Type type, bool firstOnly)
        {
            foreach (var go in AllGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; if (firstOnly) yield break; continue; }
                foreach (var c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) { yield return c; if (firstOnly) yield break; }
            }
        }

        internal static Type FindType(string name)
        {
            lock (s_Types)
            {
                if (s_Types.TryGetValue(name, out var t)) return t;
                foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                    t = types.FirstOrDefault(x => x.FullName == name) ?? types.FirstOrDefault(x => x.Name == name);
                    if (t != null) break;
                }
                return s_Types[name] = t;
            }
        }

        // ---- activation ----
        internal static void Refresh(MonoBehaviour b)
        {
            if (b.m_Destroyed || ReferenceEquals(b.m_GameObject, null) || b.m_GameObject.m_Destroyed) return;
            bool active = b.m_GameObject.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                if (!b.m_Registered) { b.m_Registered = true; s_Behaviours.Add(b); }
                Messages.Call(b, "Awake");
                if (b.m_Destroyed) return;
                active = b.m_GameObject.activeInHierarchy;
            }
            if (!active) Coroutines.StopAll(b);
            bool on = active && b.m_Enabled && b.m_Awoken;
            if (on == b.m_On) return;
            b.m_On = on;
            Messages.Call(b, on ? "OnEnable" : "OnDisable");
        }
        internal static void RefreshTree(GameObject go)
        {
            if (ReferenceEquals(go, null) || go.m_Destroyed) return;
            foreach (var c in go.m_Components.ToArray())
                if (c is MonoBehaviour mb) Refresh(mb);
            foreach (var child in go.m_Transform.m_Children.ToArray()) RefreshTree(child.m_GameObject);
        }

        // ---- destruction ----
        internal static void ScheduleDestroy(Object obj, float delay)
            => s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));

        internal static void ProcessDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = s_PendingDestroy.Where(p => p.Value <= Time.time).ToList();
                if (due.Count == 0) return;
                s_PendingDestroy.RemoveAll(p => p.Value <= Time.time);
                foreach (var p in due) if (!p.Key.m_Destroyed) DestroyNow(p.Key);
            }
        }

        /// <summary>
        /// Anything that is neither a game object nor a component, such as a ScriptableObject, is
        /// only flagged as destroyed here and gets no OnDisable or OnDestroy call, whereas Unity
        /// sends both messages to a ScriptableObject it destroys.
        /// </summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go) DestroyGameObject(go);
            else if (obj is Transform) Debug.LogError("Destroying the transform component is not allowed; destroy the game object instead.");
            else if (obj is Component c) DestroyComponent(c);
            else obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            var tree = go.m_Transform.AllInTree().Select(t => t.m_GameObject).ToList();
            foreach (var g in tree)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_On) { mb.m_On = false; Messages.Call(mb, "OnDisable"); }
            // An object that an OnDestroy moves out of the tree (a pool taking its object back) is not destroyed with it.
            foreach (var g in tree)
                foreach (var c in g.m_Components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_Awoken && !mb.m_Destroyed && g.m_Transform.IsChildOf(go.m_Transform)) Messages.Call(mb, "OnDestroy");
            if (!go.m_Destroyed) go.m_Transform.Detach();
            tree = go.m_Transform.AllInTree().Select(t => t.m_GameObject).ToList();
            foreach (var g in tree)
            {
                foreach (var c in g.m_Components) Kill(c);
                g.m_Destroyed = true;
                s_All.Remove(g);
                s_Roots.Remove(g);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.m_On) { mb.m_On = false; Messages.Call(mb, "OnDisable"); }
                if (mb.m_Awoken && !mb.m_Destroyed) Messages.Call(mb, "OnDestroy");
            }
            c.m_GameObject?.m_Components.Remove(c);
            Kill(c);
        }

        static void Kill(Component c)
        {
            c.m_Destroyed = true;
            if (c is MonoBehaviour mb) { Coroutines.StopAll(mb); Invokes.Cancel(mb, null); s_Behaviours.Remove(mb); }
        }
    }

    internal static class Messages
    {
        static readonly Dictionary<(Type, string, int, Type), MethodInfo> s_Cache = new Dictionary<(Type, string, int, Type), MethodInfo>();

        static bool IsEngineBase(Type t) => t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component)
            || t == typeof(Object) || t == typeof(ScriptableObject) || t == typeof(object);

        /// <summary>The script method called <paramref name="name"/> taking <paramref name="argCount"/> (0 or 1) arguments, searched up the class chain at any access level.</summary>
        internal static MethodInfo Find(Type type, string name, int argCount, object arg = null)
        {
            var key = (type, name, argCount, arg?.GetType());
            lock (s_Cache)
            {
                if (s_Cache.TryGetValue(key, out var found)) return found;
                for (Type t = type; t != null && !IsEngineBase(t) && found == null; t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        var ps = m.GetParameters();
                        if (ps.Length != argCount) continue;
                        if (argCount == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg)) continue;
                        found = m;
                        break;
                    }
                return s_Cache[key] = found;
            }
        }

        /// <summary>Calls a script message; a returned IEnumerator runs as a coroutine. Exceptions are logged. False when there is no such method.</summary>
        internal static bool Call(Object target, string name, object arg = null, bool hasArg = false)
        {
            MethodInfo m = hasArg ? Find(target.GetType(), name, 1, arg) ?? Find(target.GetType(), name, 0) : Find(target.GetType(), name, 0);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(target, m.GetParameters().Length == 1 ? new[] { arg } : null);
                if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
            catch (Exception e) { Debug.LogException(e, target); }
            return true;
        }

        internal static void Send(GameObject[] targets, string name, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (var go in targets)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (var c in go.m_Components.ToArray())
                    if (c is MonoBehaviour mb && !mb.m_Destroyed)
                        received |= value != null ? Call(mb, name, value, true) : Call(mb, name) || Call(mb, name, null, true);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }
    }
}
