// Stand-in for the device (the Android side of the player): registers the Java classes the scripts reach and answers as the libraries do.
using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace DeviceStandIn
{
    /// <summary>Puts the device's Java side in place; the start (and a test) calls <see cref="Install"/> once before the scripts run.</summary>
    public static class Device
    {
        private static bool installed;

        public static void Install()
        {
            if (installed) return;
            installed = true;
            AndroidJavaClass.Register(PaymentLibrary.ClassName, new PaymentLibrary.Statics());
            AndroidJavaClass.Register(ModerationLibrary.ClassName, new ModerationLibrary.Statics());
            AndroidJavaClass.Register("com.unity3d.player.UnityPlayer", new UnityPlayer());
            AndroidJavaClass.Register("android.os.Environment", new AndroidEnvironment());
            AndroidJavaClass.Register("java.io.File", null, args => new JavaFile(args.Length > 0 ? args[0] as string : null));
            PlayerLoop.OnReset += () =>
            {
                DeviceState.Forget();
                PaymentLibrary.Forget();
                ModerationLibrary.Forget();
                Store.NextReply.Clear();
            };
        }

        /// <summary>What the Java side's UnityPlayer.UnitySendMessage does: the named object gets the reply on the next frame.</summary>
        internal static void Send(string receiver, string replyKey, string resultWord, object data)
        {
            string json;
            if (!Store.NextReply.Remove(replyKey, out json))
                json = JsonSerializer.Serialize(new Dictionary<string, object> { { "RESULT", resultWord }, { "DATA", data ?? new Dictionary<string, object>() } });
            AndroidJavaClass.UnitySendMessage(receiver, replyKey, json);
        }

        /// <summary>The failure DATA both libraries send: the code as a string of digits and a description.</summary>
        internal static Dictionary<string, object> Error(int code, string description)
            => new Dictionary<string, object> { { "code", code.ToString() }, { "description", description } };

        internal static Dictionary<string, object> Data(params object[] pairs)
        {
            Dictionary<string, object> d = new Dictionary<string, object>();
            for (int i = 0; i + 1 < pairs.Length; i += 2) d[(string)pairs[i]] = pairs[i + 1];
            return d;
        }
    }

    /// <summary>
    /// The store's answers are those of a store where nothing is paid. Only a test's own call changes that: a reply put here
    /// under a reply key (e.g. "queryForOrder", "purchase", "keywordfilter_filter") is sent, once, instead of the library's own
    /// answer to the next call that replies under that key. Nothing in the start sets it.
    /// </summary>
    public static class Store
    {
        public static readonly Dictionary<string, string> NextReply = new Dictionary<string, string>();
    }

    /// <summary>com.unity3d.player.UnityPlayer: the current activity.</summary>
    internal sealed class UnityPlayer : IJavaStandIn
    {
        private static readonly Activity activity = new Activity();

        public object Call(string method, object[] args) => null;

        public object Get(string field) => field == "currentActivity" ? activity : null;
        public void Set(string field, object value) { }
    }

    /// <summary>The player's activity, handed to the libraries as their Android context.</summary>
    internal sealed class Activity : IJavaStandIn
    {
        public object Call(string method, object[] args) => null;
        public object Get(string field) => null;
        public void Set(string field, object value) { }
    }

    /// <summary>android.os.Environment: the external storage is a folder "sdcard" beside the player's data.</summary>
    internal sealed class AndroidEnvironment : IJavaStandIn
    {
        public object Call(string method, object[] args)
            => method == "getExternalStorageDirectory" ? new JavaFile(System.IO.Path.Combine(PlayerLoop.DataPath, "sdcard")) : null;
        public object Get(string field) => null;
        public void Set(string field, object value) { }
    }

    /// <summary>java.io.File over the local file system.</summary>
    internal sealed class JavaFile : IJavaStandIn
    {
        private readonly string path;
        public JavaFile(string path) { this.path = path ?? string.Empty; }

        public object Call(string method, object[] args)
        {
            switch (method)
            {
                case "getPath": return path;
                case "exists": return System.IO.File.Exists(path) || System.IO.Directory.Exists(path);
                case "mkdirs":
                    if (System.IO.Directory.Exists(path)) return false;
                    System.IO.Directory.CreateDirectory(path);
                    return true;
                default: return null;
            }
        }

        public object Get(string field) => null;
        public void Set(string field, object value) { }
    }
}
