// Stand-in for the Unity engine (a host): game time advanced by the player loop; only the members the project calls.
namespace UnityEngine
{
    /// <summary>
    /// Game time moves only by the frame time the player loop passes to BeginFrame, so
    /// realtimeSinceStartup is a sum of those frames, not wall-clock time. smoothDeltaTime returns
    /// the raw scaled delta with no smoothing, unlike Unity.
    /// </summary>
    public static class Time
    {
        static float s_Time, s_Delta, s_Unscaled, s_UnscaledDelta, s_FixedTime, s_LevelLoad;
        static int s_Frame;
        static bool s_InFixed;

        public static float time => s_InFixed ? s_FixedTime : s_Time;
        public static float deltaTime => s_InFixed ? fixedDeltaTime : s_Delta;
        public static float smoothDeltaTime => s_Delta;
        public static float unscaledDeltaTime => s_UnscaledDelta;
        public static float fixedTime => s_FixedTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount => s_Frame;
        public static float realtimeSinceStartup => s_Unscaled;

        internal static void BeginFrame(float frameTime)
        {
            s_Frame++;
            s_UnscaledDelta = frameTime;
            s_Unscaled += frameTime;
            s_Delta = frameTime * timeScale;
            s_Time += s_Delta;
        }
        internal static bool NextFixedStep()
        {
            if (fixedDeltaTime <= 0f || s_FixedTime + fixedDeltaTime > s_Time + 1e-6f) return false;
            s_FixedTime += fixedDeltaTime;
            s_InFixed = true;
            return true;
        }
        internal static void EndFixed() { s_InFixed = false; }
        internal static void LevelLoaded() { s_LevelLoad = s_Time; }
        internal static void Reset()
        {
            s_Time = s_Delta = s_Unscaled = s_UnscaledDelta = s_FixedTime = s_LevelLoad = 0f;
            s_Frame = 0;
            s_InFixed = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }
}
