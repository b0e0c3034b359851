// Stand-in for the Unity engine (a host): assets loaded by path from a Resources folder, prefabs registered by the start; only the members the project calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_TextExtensions = { ".txt", ".json", ".bytes", ".csv", ".xml", ".html", ".htm", ".yaml" };
        static readonly Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The project's Resources folder (text and data assets are read from it).</summary>
        public static string Root { get; set; }
        /// <summary>Filled by the engine modules: makes a blank stand-in asset of an art type (texture, sprite, clip …), or null when the type is not art.</summary>
        internal static Func<string, Type, Object> PlaceholderFactory;

        /// <summary>Registers a prefab: <paramref name="build"/> runs once, on first load, and its result is kept inactive as the template that Load returns.</summary>
        public static void RegisterPrefab(string path, Func<GameObject> build) { s_PrefabBuilders[Norm(path)] = build; s_Cache.Remove("GameObject:" + Norm(path)); }

        static string Norm(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            path = Norm(path);
            Type type = systemTypeInstance ?? typeof(Object);
            if (typeof(Component).IsAssignableFrom(type)) return LoadPrefab(path)?.GetComponent(type);
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                var prefab = LoadPrefab(path);
                if (prefab != null) return prefab;
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                var text = LoadText(path);
                if (text != null) return text;
            }
            // Asking for Object, GameObject or TextAsset never yields a placeholder, so an art
            // asset requested through the plain Load(path) gives null, whereas Unity returns any
            // asset type found at that path.
            if (type == typeof(Object) || type == typeof(GameObject) || type == typeof(TextAsset) || PlaceholderFactory == null) return null;
            string key = type.FullName + ":" + path;
            if (!s_Cache.TryGetValue(key, out var asset))
            {
                asset = PlaceholderFactory(path, type);
                if (asset != null && string.IsNullOrEmpty(asset.m_Name)) asset.m_Name = Path.GetFileName(path);
                s_Cache[key] = asset;
            }
            return asset;
        }

        static GameObject LoadPrefab(string path)
        {
            string key = "GameObject:" + path;
            if (s_Cache.TryGetValue(key, out var cached)) return (GameObject)cached;
            if (!s_PrefabBuilders.TryGetValue(path, out var build)) return null;
            GameObject go;
            Lifecycle.BuildingTemplates++;
            try { go = build(); }
            finally { Lifecycle.BuildingTemplates--; }
            if (go != null && string.IsNullOrEmpty(go.m_Name)) go.m_Name = Path.GetFileName(path);
            s_Cache[key] = go;
            return go;
        }

        static TextAsset LoadText(string path)
        {
            string key = "TextAsset:" + path;
            if (s_Cache.TryGetValue(key, out var cached)) return (TextAsset)cached;
            if (string.IsNullOrEmpty(Root)) return null;
            foreach (var ext in s_TextExtensions)
            {
                string file = Path.Combine(Root, path + ext);
                if (!File.Exists(file)) continue;
                var asset = new TextAsset(File.ReadAllBytes(file), Path.GetFileName(path));
                s_Cache[key] = asset;
                return asset;
            }
            return null;
        }

        public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
        public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
        /// <summary>
        /// Only text files found under Root and registered prefabs are listed, so art types served
        /// by PlaceholderFactory never appear, unlike in Unity, which returns every asset in the
        /// folder.
        /// </summary>
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            path = Norm(path);
            var names = new List<string>();
            if (!string.IsNullOrEmpty(Root) && Directory.Exists(Path.Combine(Root, path)))
                foreach (var f in Directory.GetFiles(Path.Combine(Root, path)))
                    if (s_TextExtensions.Contains(Path.GetExtension(f).ToLowerInvariant()))
                        names.Add(Norm(path + "/" + Path.GetFileNameWithoutExtension(f)));
            string prefix = path.Length == 0 ? "" : path + "/";
            names.AddRange(s_PrefabBuilders.Keys.Where(k => k.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && k.IndexOf('/', prefix.Length) < 0));
            return names.Distinct().Select(n => Load(n, systemTypeInstance)).Where(o => o != null && systemTypeInstance.IsInstanceOfType(o)).ToArray();
        }

        public static ResourceRequest LoadAsync(string path) => LoadAsync(path, typeof(Object));
        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        /// <summary>
        /// The load runs synchronously and the request is already complete when it is returned,
        /// unlike Unity, where the operation finishes on a later frame.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest { m_Asset = Load(path, type) };
            r.Complete();
            return r;
        }

        /// <summary>
        /// Nothing is unloaded here, and the operation is complete at once, whereas Unity frees the
        /// assets that are no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        internal static void Reset()
        {
            s_PrefabBuilders.Clear();
            foreach (var o in s_Cache.Values) if (o is GameObject go && !go.m_Destroyed) Lifecycle.DestroyNow(go);
            s_Cache.Clear();
        }
    }
}
