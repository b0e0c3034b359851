// Stand-in for Unity's asset bundles and their download cache: the bundles' art is not here, so a loaded bundle hands out the placeholders the start registers.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        internal static AssetBundle FromDownload(string url, byte[] data)
        {
            string file = url ?? string.Empty;
            int q = file.IndexOf('?');
            if (q >= 0) file = file.Substring(0, q);
            return new AssetBundle { name = file.Substring(file.LastIndexOf('/') + 1) };
        }

        public bool Contains(string name) => false;

        public Object LoadAsset(string name) => LoadAsset(name, typeof(Object));

        /// <summary>The bundle's contents did not ship: an asset is the placeholder the start registers under its path (Resources.RegisterPrefab),
        /// art a blank placeholder, anything else null (as Unity answers for a missing asset).</summary>
        public Object LoadAsset(string name, Type type) => Resources.Load(name, type);

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;

        public AssetBundleRequest LoadAssetAsync(string name) => LoadAssetAsync(name, typeof(Object));

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            AssetBundleRequest r = new AssetBundleRequest { m_Asset = LoadAsset(name, type) };
            r.Complete();
            return r;
        }

        public void Unload(bool unloadAllLoadedObjects) => DestroyImmediate(this);
    }

    public class AssetBundleRequest : AsyncOperation
    {
        internal Object m_Asset;
        public Object asset => m_Asset;
    }

    /// <summary>The bundle download cache: which url/version pairs were downloaded and how much space they take.</summary>
    public static class Caching
    {
        private static readonly Dictionary<string, long> cached = new Dictionary<string, long>();

        static Caching()
        {
            PlayerLoop.OnReset += () => CleanCache();
        }

        public static bool ready => true;
        public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;

        public static long spaceOccupied
        {
            get
            {
                lock (cached)
                {
                    long total = 0;
                    foreach (long size in cached.Values) total += size;
                    return total;
                }
            }
        }

        public static bool IsVersionCached(string url, int version)
        {
            lock (cached) return cached.ContainsKey(url + "#" + version);
        }

        internal static void Remember(string url, int version, long size)
        {
            lock (cached) cached.TryAdd(url + "#" + version, size);
        }

        public static bool CleanCache()
        {
            lock (cached) cached.Clear();
            return true;
        }
    }
}
