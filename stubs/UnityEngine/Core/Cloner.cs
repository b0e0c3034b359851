// Stand-in for the Unity engine (a host): Instantiate as a deep copy of a hierarchy, with references inside it remapped to the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var type = original.GetType();
                var copy = (Object)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type));
                copy.hideFlags = original.hideFlags;
                CopyFields(original, copy, new Dictionary<Object, Object>());
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }

            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(srcGo, map);
            foreach (var pair in map)
                if (pair.Key is Component sc && !(pair.Key is Transform)) CopyFields(sc, pair.Value, map);
            root.m_Name = srcGo.m_Name + "(Clone)";

            Transform rt = root.m_Transform, st = srcGo.m_Transform;
            if (parent != null)
            {
                rt.SetParent(parent, false);
                if (worldPositionStays && position == null) { rt.position = st.position; rt.rotation = st.rotation; }
            }
            if (position != null) rt.position = position.Value;
            if (rotation != null) rt.rotation = rotation.Value;
            root.m_ActiveSelf = srcGo.m_ActiveSelf;
            Lifecycle.RefreshTree(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.m_Name) { layer = src.layer, tag = src.tag, m_ActiveSelf = false };
            map[src] = go;
            Transform st = src.m_Transform;
            if (st.GetType() != typeof(Transform)) go.AddComponent(st.GetType());
            Transform t = go.m_Transform;
            t.m_LocalPosition = st.m_LocalPosition; t.m_LocalRotation = st.m_LocalRotation; t.m_LocalScale = st.m_LocalScale;
            map[st] = t;
            if (st.GetType() != typeof(Transform)) CopyFields(st, t, map);
            foreach (var c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                if (c is Behaviour b) ((Behaviour)copy).m_Enabled = b.m_Enabled;
                map[c] = copy;
            }
            foreach (var child in st.m_Children)
            {
                GameObject cg = CloneTree(child.m_GameObject, map);
                cg.m_ActiveSelf = child.m_GameObject.m_ActiveSelf;
                Lifecycle.RemoveRoot(cg);
                cg.m_Transform.m_Parent = t;
                t.m_Children.Add(cg.m_Transform);
            }
            return go;
        }

        static FieldInfo[] Fields(Type type)
        {
            lock (s_Fields)
            {
                if (s_Fields.TryGetValue(type, out var fs)) return fs;
                var list = new List<FieldInfo>();
                // Every instance field except delegates and [NonSerialized] ones is collected
                // here, private ones included. Unity copies only public fields and fields marked
                // [SerializeField], so in Unity any other private field of the clone keeps its own
                // initial value.
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component)
                     && t != typeof(Transform) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (!typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsNotSerialized) list.Add(f);
                return s_Fields[type] = list.ToArray();
            }
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(src.GetType()))
                if (!NotSerialised(f.FieldType)) f.SetValue(dst, CloneValue(f.GetValue(src), map, 0));
        }

        /// <summary>Dictionaries, sets and queues are not serialised: the copy's field keeps its own initial value.</summary>
        static bool NotSerialised(Type t) =>
            t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(Dictionary<,>) || t.GetGenericTypeDefinition() == typeof(HashSet<>)
                || t.GetGenericTypeDefinition() == typeof(Queue<>));

        /// <summary>Unity-serialisation-like copy: engine objects inside the copy are remapped; arrays, lists and [Serializable] classes are
        /// copied; other references are shared. Delegates, dictionaries, sets, queues and [NonSerialized] fields keep the copy's own initial value.</summary>
        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
            if (v is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (depth > 8) return v;
            Type t = v.GetType();
            if (v is Array a)
            {
                var na = (Array)a.Clone();
                if (!t.GetElementType().IsPrimitive)
                    for (int i = 0; i < na.Length && na.Rank == 1; i++) na.SetValue(CloneValue(a.GetValue(i), map, depth + 1), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in (IList)v) nl.Add(CloneValue(e, map, depth + 1));
                return nl;
            }
            if (!t.IsValueType && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace?.StartsWith("System") != true
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(t, true);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType) && !NotSerialised(f.FieldType)) f.SetValue(copy, CloneValue(f.GetValue(v), map, depth + 1));
                return copy;
            }
            // Unity does not serialise objects that reach this point, so in Unity the clone's
            // field keeps its own initial value instead of sharing the original's reference.
            return v;
        }
    }
}
