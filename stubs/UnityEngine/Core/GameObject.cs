// Stand-in for the Unity engine (a host): game objects holding components in a hierarchy; only the members the project calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal Transform m_Transform;
        internal readonly List<Component> m_Components = new List<Component>();
        internal bool m_ActiveSelf = true;
        internal bool m_IsTemplate;
        internal bool m_DontDestroyOnLoad;
        internal int m_SceneHandle;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            m_Name = name ?? "";
            m_IsTemplate = Lifecycle.BuildingTemplates > 0;
            m_SceneHandle = SceneManager.s_Building ?? SceneManager.s_Active.handle;
            m_Transform = new Transform();
            Attach(m_Transform);
            Lifecycle.Register(this);
        }
        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is stored here. Unity accepts only layers 0 to 31 and logs an error for values
        /// outside that range.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any non-null string is stored here, and null becomes Untagged. Unity throws a
        /// UnityException when the tag is not defined in its tag manager.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
        public Scene scene => SceneManager.GetSceneByHandle(transform.root.gameObject.m_SceneHandle);
        /// <summary>
        /// This is a plain string comparison here. Unity logs an error when the tag being compared
        /// is not defined.
        /// </summary>
        public bool CompareTag(string tag) => m_Tag == tag;

        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_Transform; t != null; t = t.m_Parent)
                    if (!t.m_GameObject.m_ActiveSelf || t.m_GameObject.m_IsTemplate || t.m_GameObject.m_Destroyed) return false;
                return true;
            }
        }
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public void SetActive(bool value)
        {
            if (m_Destroyed || m_ActiveSelf == value) return;
            m_ActiveSelf = value;
            Lifecycle.RefreshTree(this);
        }

        internal void Attach(Component c)
        {
            c.m_GameObject = this;
            m_Components.Add(c);
        }

        // ---- components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError("AddComponent: '" + componentType + "' is not a component type that can be added.");
                return null;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null && !req.IsAbstract) AddComponent(req);
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType.IsInstanceOfType(m_Transform)) return m_Transform;
                var nt = (Transform)Activator.CreateInstance(componentType, true);
                m_Transform.ReplaceWith(nt);
                return nt;
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (c is MonoBehaviour mb) Lifecycle.Refresh(mb);
            return c;
        }
        public Component AddComponent(string className)
        {
            var t = Lifecycle.FindType(className);
            return t == null ? null : AddComponent(t);
        }

        public T GetComponent<T>()
        {
            foreach (var c in m_Components) if (c is T t && !c.m_Destroyed) return t;
            return default;
        }
        public Component GetComponent(Type type)
        {
            foreach (var c in m_Components) if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (var c in m_Components) if (!c.m_Destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }
        public T[] GetComponents<T>() => m_Components.Where(c => !c.m_Destroyed).OfType<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type) => m_Components.Where(c => !c.m_Destroyed && type.IsInstanceOfType(c)).ToArray();

        IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (var t in m_Transform.AllInTree())
                if (includeInactive || t.m_GameObject.activeInHierarchy) yield return t.m_GameObject;
        }
        IEnumerable<GameObject> Ancestors(bool includeInactive)
        {
            for (Transform t = m_Transform; t != null; t = t.m_Parent)
                if (includeInactive || t.m_GameObject.activeInHierarchy) yield return t.m_GameObject;
        }
        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            foreach (var go in Descendants(includeInactive)) { var c = go.GetComponent<T>(); if (c != null) return c; }
            return default;
        }
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            foreach (var go in Descendants(includeInactive)) { var c = go.GetComponent(type); if (c != null) return c; }
            return null;
        }
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Descendants(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public void GetComponentsInChildren<T>(List<T> results) => GetComponentsInChildren(false, results);
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) => Descendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
        public T GetComponentInParent<T>()
        {
            foreach (var go in Ancestors(false)) { var c = go.GetComponent<T>(); if (c != null) return c; }
            return default;
        }
        public Component GetComponentInParent(Type type)
        {
            foreach (var go in Ancestors(false)) { var c = go.GetComponent(type); if (c != null) return c; }
            return null;
        }
        public T[] GetComponentsInParent<T>() => GetComponentsInParent<T>(false);
        public T[] GetComponentsInParent<T>(bool includeInactive) => Ancestors(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();
        public Component[] GetComponentsInParent(Type type, bool includeInactive = false) => Ancestors(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();

        // ---- messages ----
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
            => Messages.Send(new[] { this }, methodName, value, options);
        public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => Messages.Send(Ancestors(false).ToArray(), methodName, value, options);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
            => Messages.Send(Descendants(false).ToArray(), methodName, parameter, options);

        // ---- finding ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.IndexOf('/') < 0)
                return Lifecycle.AllGameObjects().FirstOrDefault(g => g.m_Name == name && g.activeInHierarchy);
            bool absolute = name[0] == '/';
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            string first = slash < 0 ? path : path.Substring(0, slash), rest = slash < 0 ? null : path.Substring(slash + 1);
            foreach (var g in Lifecycle.AllGameObjects())
            {
                if (g.m_Name != first || (absolute && g.m_Transform.m_Parent != null)) continue;
                var t = rest == null ? g.m_Transform : g.m_Transform.Find(rest);
                if (t != null && t.m_GameObject.activeInHierarchy) return t.m_GameObject;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        /// <summary>
        /// An unknown tag simply finds nothing here. Unity throws a UnityException for a tag that
        /// is not defined in its tag manager.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Lifecycle.AllGameObjects().FirstOrDefault(g => g.m_Tag == tag && g.activeInHierarchy);
        public static GameObject[] FindGameObjectsWithTag(string tag) => Lifecycle.AllGameObjects().Where(g => g.m_Tag == tag && g.activeInHierarchy).ToArray();
    }
}
