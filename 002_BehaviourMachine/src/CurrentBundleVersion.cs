/*
 * Holds fixed app identity strings and formats the mutable appVersion for the server.
 */
using UnityEngine;
using System;

public class CurrentBundleVersion
{
	/// <summary>
	/// UnityPackageで使われるバージョン.
	/// バンドルIDと上記のバージョンから最低限のバージョン確認を行う.
	/// </summary>
	public static readonly string bundleIdentifier = "com.example.game";

	/// <summary>
	/// 管理用のバージョン.
	/// </summary>
	public static readonly string version = "1.0.20";

	public static readonly string bundleVersionCode = "8";


    public static string appVersion = CurrentBundleVersion.version;

    /// <summary>
    /// Keeps the first dotted part, appends each later numeric part as four zero-padded digits and
    /// skips parts that are not numbers: "1.0.20" gives "1" + "0000" + "0020" = "100000020".
    /// </summary>
    public static string GetAppVersionForServer()
    {
        string ret = String.Empty;
        string[] vers = CurrentBundleVersion.appVersion.Split('.');
        if (vers != null)
        {
            ret = vers[0];
            for (int i = 1; i < vers.Length; ++i)
            {
                int number;
                if (Int32.TryParse(vers[i], out number))
                {
                    ret += string.Format("{0:D4}", number);
                }
            }
        }
        return ret;
    }
}
