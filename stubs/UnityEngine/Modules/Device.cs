// Stand-in for Unity's device-facing classes (Screen, SystemInfo, Handheld, layers, legacy Network and Ping, log types): values of a landscape Android phone.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, Landscape = 3, LandscapeRight = 4, AutoRotation = 5 }

    public enum FullScreenMovieControlMode { Full = 0, Minimal = 1, CancelOnInput = 2, Hidden = 3 }

    public enum FullScreenMovieScalingMode { None = 0, AspectFit = 1, AspectFill = 2, Fill = 3 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>A 1280x720 landscape screen.</summary>
    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static bool fullScreen { get; set; } = true;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;

    }

    public static class SystemInfo
    {

        public static string deviceModel => "Stand-in Android Phone";
        public static string operatingSystem => "Android OS 8.0.0 / API-26";
        public static bool supportsImageEffects => true;
    }

    /// <summary>Phone features: a movie "plays" and returns at once; nothing vibrates or spins.</summary>
    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) => true;
    }

    /// <summary>
    /// Layers by name. Unity's built-in layers have their usual numbers; the project's own layer settings did not ship, so each
    /// other name the code asks for takes the next free user layer (8 upwards) and keeps it.
    /// </summary>
    public struct LayerMask
    {
        private static readonly string[] names = new string[32];
        private int mask;

        static LayerMask()
        {
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        public int value { get => mask; set => mask = value; }

        public static implicit operator int(LayerMask mask) => mask.mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { mask = intVal };

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            lock (names)
            {
                for (int i = 0; i < 32; i++) if (names[i] == layerName) return i;
                for (int i = 8; i < 32; i++)
                    if (names[i] == null) { names[i] = layerName; return i; }
                return -1;
            }
        }

    }

    public struct NetworkPlayer
    {
        public string ipAddress => System.Net.IPAddress.Loopback.ToString();
    }

    /// <summary>The legacy networking class: only the local player's address.</summary>
    public static class Network
    {
        public static NetworkPlayer player => new NetworkPlayer();
    }

    /// <summary>An ICMP ping: done at once, with no reply time (0).</summary>
    public sealed class Ping
    {
        public Ping(string address) { }

        public bool isDone => true;
        public int time => 0;
        public void DestroyPing() { }
    }
}
