// Stand-in for the engine's per-frame update of its own modules (animation, audio, particles, navigation): ticks what is playing.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A thing the engine advances each frame; Tick returns false once it no longer needs ticking.</summary>
    internal interface IFrameTicked
    {
        bool Tick(float deltaTime);
    }

    /// <summary>Hooks PlayerLoop.OnFrame once and ticks the registered things until they report they are done.</summary>
    internal static class FrameTicker
    {
        private static readonly List<IFrameTicked> live = new List<IFrameTicked>();
        private static readonly HashSet<IFrameTicked> known = new HashSet<IFrameTicked>();
        private static bool hooked;

        public static void Add(IFrameTicked item)
        {
            if (!hooked)
            {
                hooked = true;
                PlayerLoop.OnFrame += Step;
                PlayerLoop.OnReset += () => { live.Clear(); known.Clear(); };
            }
            if (known.Add(item)) live.Add(item);
        }

        private static void Step()
        {
            float dt = Time.deltaTime;
            for (int i = live.Count - 1; i >= 0; i--)
            {
                IFrameTicked item = live[i];
                bool keep;
                try { keep = item.Tick(dt); }
                catch (System.Exception e) { Debug.LogException(e); keep = false; }
                if (!keep)
                {
                    live.RemoveAt(i);
                    known.Remove(item);
                }
            }
        }
    }
}
