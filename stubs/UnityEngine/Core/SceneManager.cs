// Stand-in for the Unity engine (a host): scenes built by code the start registers per name, loaded at the end of a frame; only the members the project calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Queues scene loads by name, or by build index where the index is the scene's position in
    /// registration order, and runs them only when ProcessPending is called. Each queued load runs
    /// in turn: a Single load unloads every loaded scene and destroys root objects not marked
    /// DontDestroyOnLoad, then the new scene gets a fresh handle and the builder registered for its
    /// name runs while s_Building holds that handle. An async load stays queued, and blocks every
    /// load behind it, until its allowSceneActivation is true.
    /// </summary>
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        internal int handle => m_Handle;
        SceneManager.Info Info => SceneManager.GetInfo(m_Handle);

        public string name => Info?.Name;
        /// <summary>
        /// The path is always built from a fixed Assets/Scenes folder and the scene name, not read
        /// from where the scene asset really is as in Unity.
        /// </summary>
        public string path => Info == null ? null : "Assets/Scenes/" + Info.Name + ".unity";
        public int buildIndex => Info?.BuildIndex ?? -1;
        public bool isLoaded => Info != null && Info.Loaded;
        public bool IsValid() => Info != null;
        public GameObject[] GetRootGameObjects() { int h = m_Handle; return Lifecycle.Roots().Where(g => g.m_SceneHandle == h).ToArray(); }

        public static bool operator ==(Scene a, Scene b) => a.m_Handle == b.m_Handle;
        public static bool operator !=(Scene a, Scene b) => a.m_Handle != b.m_Handle;
        public override bool Equals(object other) => other is Scene s && s.m_Handle == m_Handle;
        public override int GetHashCode() => m_Handle;
    }

    public static class SceneManager
    {
        internal sealed class Info { public int Handle; public string Name; public int BuildIndex; public bool Loaded; }
        sealed class Pending { public string Name; public bool Additive; public AsyncOperation Op; }

        static readonly List<string> s_Names = new List<string>();
        static readonly Dictionary<string, Action> s_Builders = new Dictionary<string, Action>();
        static readonly Dictionary<int, Info> s_Scenes = new Dictionary<int, Info>();
        static readonly List<Pending> s_Pending = new List<Pending>();
        static int s_NextHandle = 1;
        internal static Scene s_Active = new Scene(0);
        internal static int? s_Building;


        internal static Info GetInfo(int handle) => s_Scenes.TryGetValue(handle, out var i) ? i : null;
        internal static Scene GetSceneByHandle(int handle) => new Scene(handle);
        internal static bool IsLoading => s_Pending.Count > 0;

        internal static void Register(string name, Action build)
        {
            if (!s_Names.Contains(name)) s_Names.Add(name);
            s_Builders[name] = build;
        }

        public static Scene GetActiveScene() => s_Active;

        static string NameOf(int index)
        {
            if (index >= 0 && index < s_Names.Count) return s_Names[index];
            Debug.LogError("Scene with build index " + index + " couldn't be loaded because it is not in the build settings.");
            return null;
        }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { var n = NameOf(sceneBuildIndex); if (n != null) LoadScene(n, mode); }
        public static void LoadScene(string sceneName, LoadSceneMode mode)
            => s_Pending.Add(new Pending { Name = sceneName, Additive = mode == LoadSceneMode.Additive });
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => LoadSceneAsync(NameOf(sceneBuildIndex) ?? "", mode);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            s_Pending.Add(new Pending { Name = sceneName, Additive = mode == LoadSceneMode.Additive, Op = op });
            return op;
        }

        static void Unload(Info info)
        {
            foreach (var go in Lifecycle.Roots())
                if (go.m_SceneHandle == info.Handle && !go.m_DontDestroyOnLoad) Lifecycle.DestroyNow(go);
            info.Loaded = false;
        }

        /// <summary>Runs the loads asked for so far, in order (an async load waits while its allowSceneActivation is false).</summary>
        internal static void ProcessPending()
        {
            while (s_Pending.Count > 0)
            {
                var p = s_Pending[0];
                if (p.Op != null && !p.Op.allowSceneActivation) { p.Op.m_Progress = 0.9f; return; }
                s_Pending.RemoveAt(0);
                LoadNow(p.Name, p.Additive, p.Op);
            }
        }

        internal static void LoadNow(string name, bool additive, AsyncOperation op)
        {
            if (!additive)
            {
                foreach (var info in s_Scenes.Values.Where(i => i.Loaded).ToArray()) Unload(info);
                foreach (var go in Lifecycle.Roots()) if (!go.m_DontDestroyOnLoad) Lifecycle.DestroyNow(go);
            }
            var scene = new Info { Handle = s_NextHandle++, Name = name, BuildIndex = s_Names.IndexOf(name), Loaded = true };
            s_Scenes[scene.Handle] = scene;
            var old = s_Active;
            if (!additive) { s_Active = new Scene(scene.Handle); Time.LevelLoaded(); }
            // The objects that outlive the load (DontDestroyOnLoad) hear of it before the new scene's objects wake, which
            // then hear of it too: a manager that clears its per-scene state on the message keeps what the new scene sets up.
            var survivors = new HashSet<GameObject>(Lifecycle.Roots());
            if (!additive && old.m_Handle != 0) PlayerLoop.SendToAll("OnLevelWasLoaded", scene.BuildIndex, true, go => survivors.Contains(go.transform.root.gameObject));
            s_Building = scene.Handle;
            try
            {
                // An unregistered name still yields a new, empty loaded scene, and a Single load
                // has already torn down the old scene by this point; Unity instead logs an error
                // and loads nothing, leaving the current scene in place.
                if (s_Builders.TryGetValue(name ?? "", out var build)) build();
                else Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered (an empty scene is loaded).");
            }
            catch (Exception e) { Debug.LogException(e); }
            finally { s_Building = null; }
            if (!additive && old.m_Handle != 0) PlayerLoop.SendToAll("OnLevelWasLoaded", scene.BuildIndex, true, go => !survivors.Contains(go.transform.root.gameObject));
            op?.Complete();
        }

        internal static void Reset()
        {
            s_Names.Clear(); s_Builders.Clear(); s_Scenes.Clear(); s_Pending.Clear();
            s_NextHandle = 1;
            s_Active = new Scene(0);
            s_Building = null;
        }
    }
}
