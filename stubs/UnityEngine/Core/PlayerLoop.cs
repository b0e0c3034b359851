// Stand-in for the Unity engine (a host): the player loop that the start and the tests drive (frames, scenes, time, quitting).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    /// <summary>Drives the engine: one call to <see cref="Frame"/> is one frame. Time advances by <see cref="FrameTime"/> per frame, without sleeping.</summary>
    public static class PlayerLoop
    {
        static string s_DataPath = Path.Combine(Path.GetTempPath(), "unity-player-data");
        static readonly ConcurrentQueue<Action> s_Posted = new ConcurrentQueue<Action>();

        /// <summary>The folder under which persistentDataPath, temporaryCachePath, dataPath and the PlayerPrefs file live.</summary>
        public static string DataPath { get => s_DataPath; set => s_DataPath = value; }
        /// <summary>Seconds of game time per frame (default 1/60).</summary>
        public static float FrameTime { get; set; } = 1f / 60f;
        /// <summary>Set by Application.Quit; ends <see cref="Run"/>.</summary>
        public static bool Quit { get; set; }
        /// <summary>Raised once per frame after Update and the invokes, before the coroutines (for engine modules and plug-ins).</summary>
        public static event Action OnFrame;
        /// <summary>Raised by <see cref="Reset"/> so modules and plug-ins can clear their own static state.</summary>
        public static event Action OnReset;
        /// <summary>Counts the resets: work started before a reset (a worker thread's reply) checks it to drop itself.</summary>
        public static int Generation { get; private set; }

        public static void RegisterScene(string name, Action build) => SceneManager.Register(name, build);
        /// <summary>The root objects of every loaded scene, DontDestroyOnLoad ones included (for the start's screen read-out).</summary>
        public static GameObject[] Roots() => Lifecycle.Roots();
        public static void LoadFirstScene(string name) => SceneManager.LoadNow(name, false, null);

        /// <summary>Runs an action on the main thread at the start of the next frame (thread-safe).</summary>
        public static void Post(Action action) { if (action != null) s_Posted.Enqueue(action); }

        /// <summary>Runs <paramref name="frames"/> frames (until Application.Quit when negative); returns the number of frames run.</summary>
        public static int Run(int frames)
        {
            int n = 0;
            while ((frames < 0 || n < frames) && !Quit)
            {
                Frame();
                n++;
            }
            if (Quit) SendQuit();
            return n;
        }

        public static void Frame()
        {
            while (s_Posted.TryDequeue(out var a))
                try { a(); } catch (Exception e) { Debug.LogException(e); }
            SceneManager.ProcessPending();

            Time.BeginFrame(FrameTime);
            var behaviours = Lifecycle.Behaviours();
            foreach (var b in behaviours)
                if (b.m_On && !b.m_Started && !b.m_Destroyed) { b.m_Started = true; Messages.Call(b, "Start"); }

            while (Time.NextFixedStep())
            {
                foreach (var b in Lifecycle.Behaviours()) if (b.m_On && b.m_Started && !b.m_Destroyed) Messages.Call(b, "FixedUpdate");
                Coroutines.Run(Coroutines.Phase.Fixed);
            }
            Time.EndFixed();

            foreach (var b in behaviours) if (b.m_On && b.m_Started && !b.m_Destroyed) Messages.Call(b, "Update");
            Invokes.Run();
            try { OnFrame?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            Coroutines.Run(Coroutines.Phase.Update);
            foreach (var b in Lifecycle.Behaviours()) if (b.m_On && b.m_Started && !b.m_Destroyed) Messages.Call(b, "LateUpdate");
            GUI.BeginFrame();
            foreach (var b in Lifecycle.Behaviours()) if (b.m_On && b.m_Started && !b.m_Destroyed) Messages.Call(b, "OnGUI");
            Coroutines.Run(Coroutines.Phase.EndOfFrame);
            Lifecycle.ProcessDestroys();
            SceneManager.ProcessPending();

            if (Quit) SendQuit();
        }

        static bool s_QuitSent;
        static void SendQuit()
        {
            if (s_QuitSent) return;
            s_QuitSent = true;
            SendToAll("OnApplicationQuit", null, false);
            PlayerPrefs.Save();
        }

        internal static void SendToAll(string message, object arg, bool hasArg, Func<GameObject, bool> where = null)
        {
            foreach (var b in Lifecycle.Behaviours())
                if (!b.m_Destroyed && b.m_GameObject.activeInHierarchy && (where == null || where(b.m_GameObject))) Messages.Call(b, message, arg, hasArg);
        }

        /// <summary>Destroys every object and clears all static engine state (for tests).</summary>
        public static void Reset()
        {
            Lifecycle.Reset();
            Coroutines.Reset();
            Invokes.Reset();
            SceneManager.Reset();
            Resources.Reset();
            PlayerPrefs.Reset();
            Time.Reset();
            Application.Reset();
            while (s_Posted.TryDequeue(out _)) { }
            Quit = false;
            s_QuitSent = false;
            Generation++;
            try { OnReset?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
        }
    }
}
