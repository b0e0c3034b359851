// Stand-in for the Unity engine (a host): the running application as an Android player; only the members the project calls.
using System;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>
        /// These are fixed answers in this stub: the platform is always Android, the editor never
        /// runs and play mode is always on, while Unity reports the actual platform and state.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isPlaying => true;
        public static bool isEditor => false;

        static string Dir(string sub)
        {
            string p = Path.Combine(PlayerLoop.DataPath, sub);
            Directory.CreateDirectory(p);
            return p;
        }
        public static string persistentDataPath => Dir("files");
        public static string temporaryCachePath => Dir("cache");
        public static string dataPath => Dir("data");
        public static string streamingAssetsPath => Dir(Path.Combine("data", "StreamingAssets"));

        public static string version { get; set; } = "1.0.0";
        public static string bundleIdentifier { get; set; } = "com.example.game";
        public static string identifier => bundleIdentifier;
        public static string productName { get; set; } = "Game";
        public static int targetFrameRate { get; set; } = -1;
        /// <summary>
        /// This is set by hand in this stub and never changes by itself, while Unity reports the
        /// device's current network state.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>The URLs passed to OpenURL, in order (nothing is opened).</summary>
        public static System.Collections.Generic.List<string> OpenedUrls { get; } = new System.Collections.Generic.List<string>();

        public static void Quit() { PlayerLoop.Quit = true; }
        public static void OpenURL(string url) { OpenedUrls.Add(url); Debug.Log("Application.OpenURL: " + url); }

        public static string loadedLevelName => SceneManager.GetActiveScene().name;
        public static void LoadLevel(string name) => SceneManager.LoadScene(name);
        public static void LoadLevel(int index) => SceneManager.LoadScene(index);
        public static void LoadLevelAdditive(string name) => SceneManager.LoadScene(name, LoadSceneMode.Additive);
        public static void LoadLevelAdditive(int index) => SceneManager.LoadScene(index, LoadSceneMode.Additive);
        public static AsyncOperation LoadLevelAsync(string name) => SceneManager.LoadSceneAsync(name);
        public static AsyncOperation LoadLevelAsync(int index) => SceneManager.LoadSceneAsync(index);
        public static AsyncOperation LoadLevelAdditiveAsync(string name) => SceneManager.LoadSceneAsync(name, LoadSceneMode.Additive);
        public static AsyncOperation LoadLevelAdditiveAsync(int index) => SceneManager.LoadSceneAsync(index, LoadSceneMode.Additive);

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        [ThreadStatic] static bool t_InLog;
        internal static void RaiseLog(string condition, string stackTrace, int type)
        {
            if (t_InLog) return;
            t_InLog = true;
            try
            {
                logMessageReceived?.Invoke(condition, stackTrace, (LogType)type);
            }
            catch (Exception e) { Console.Out.WriteLine("Exception in a log callback: " + e); }
            finally { t_InLog = false; }
        }

        internal static void Reset()
        {
            OpenedUrls.Clear();
            logMessageReceived = null;
            targetFrameRate = -1;
        }
    }
}
