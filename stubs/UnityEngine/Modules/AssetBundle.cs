// Stand-in for Unity's asset bundles and their download cache: the bundles' art is not here, so a loaded bundle hands out the placeholders the start registers.
using System;
using System.IO;
using System.Linq;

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

    /// <summary>The bundle download cache, kept in the data folder (files/UnityCache) as on a device, so it outlives the run: a downloaded
    /// bundle is a file named by the url's file name and the version (the cache ignores the url's host, path and query).</summary>
    public static class Caching
    {
        static string Folder => Path.Combine(Application.persistentDataPath, "UnityCache");

        internal static string Key(string url, int version)
        {
            string file = url ?? string.Empty;
            int q = file.IndexOf('?');
            if (q >= 0) file = file.Substring(0, q);
            return file.Substring(file.LastIndexOf('/') + 1) + "#" + version;
        }

        public static bool ready => true;
        public static long maximumAvailableDiskSpace { get; set; } = long.MaxValue;

        public static long spaceOccupied => Directory.Exists(Folder) ? new DirectoryInfo(Folder).GetFiles().Sum(f => f.Length) : 0;

        public static bool IsVersionCached(string url, int version) => File.Exists(Path.Combine(Folder, Key(url, version)));

        internal static void Remember(string url, int version, byte[] data)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllBytes(Path.Combine(Folder, Key(url, version)), data);
        }

        public static bool CleanCache()
        {
            if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
            return true;
        }
    }
}
