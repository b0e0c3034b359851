/*
 * Maps asset paths to bundle file names and computes MD5 hex digests. GetBundleName tests a path
 * against the prefab folder table first, then the sound subfolders, then a textures folder, and
 * returns null when nothing matches. The getters return the shared static collections themselves,
 * so changes made through them alter every later lookup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BundleResource
{	
    /// <summary>
    /// Keys are bundle names, and each value lists source folders whose last segment decides which
    /// paths belong to that bundle.
    /// </summary>
    static Dictionary< string /* AssetBundle Name */, string[]> prefab_sub_dir_list = new Dictionary<string, string[]>()
    {
		{ "Atlas_General", new string[]{ "/AssetBundle/Resources/Atlas","/AssetBundle/Resources/Prefabs","/AssetBundle/Resources/Shaders","/AssetBundle/Resources/Capitals" , "/AssetBundle/Resources/CapitalCollider" , "/AssetBundle/Resources/Effects", "/AssetBundle/Resources/MasterData" } },
		{ "Ship", new string[] { "/AssetBundle/Resources/Ships", "/AssetBundle/Resources/ShipCollider" } },
		{ "Parts", new string[] { "/AssetBundle/Resources/Parts" } },
		{ "Sky", new string[] { "/AssetBundle/Resources/Sky"} }
    };
	static List<string> sound_sub_dir_list = new List<string>(){ "bgm", "se" };
    public static void UnloadUnusedAssets()
    {
        Resources.UnloadUnusedAssets();
    }

    public static Dictionary<string, string[]> GetPrefabSubDirList()
    {
        return prefab_sub_dir_list;
    }
	
	public static List<string> GetSoundSubDirList()
	{
		return sound_sub_dir_list;
	}

    private static string GetBundleName( string path )
    {
        foreach (KeyValuePair<string, string[]> element in prefab_sub_dir_list)
        {
            string key = element.Key;
            foreach (string dir in element.Value)
            {
                // Only the last folder segment is used, matched as a substring:
                // "/AssetBundle/Resources/Ships" gives "Ships/", so any path containing "Ships/"
                // yields "Prefab_Ship.unity3d".
                string[] dir_list = dir.Split('/');
                string dir_name = dir_list[dir_list.Length-1] + "/";
                if (path.Contains( dir_name ))
                {
                    return "Prefab_" + key + ".unity3d";
                }
            }
        }
        if (path.Contains("Sound/"))
        {
            foreach (string dir in sound_sub_dir_list)
            { 
                // For example, "x/Sound/se/hit.wav" contains "Sound/se/" and gives
                // "Sound_se.unity3d".
                string check_path = "Sound/" + dir + "/";
                if (path.Contains( check_path))
                {
                    return "Sound_"+dir+".unity3d";
                }
            }
        }
        if (path.Contains("Textures/"))
        {
            return "Texture.unity3d";
        }
        return null;
    }

    ////// ハッシュの計算
    public static string Md5Sum(byte[] bytes)
    {
        System.Security.Cryptography.MD5CryptoServiceProvider md5Hasher = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] hash = md5Hasher.ComputeHash(bytes);
        string md5 = String.Empty;

        for (int i = 0; i < hash.Length; i++)
        {
            // Each byte becomes two lowercase hex digits, so 10 becomes "0a", and the 16 digest
            // bytes give 32 characters.
            md5 += Convert.ToString(hash[i], 16).PadLeft(2, '0');
        }
        return md5.PadLeft(32, '0');
    }
}
