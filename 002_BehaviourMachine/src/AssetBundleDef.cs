/*
 * Builds asset bundle download URLs and converts times to Unix seconds. RootURL is the base server
 * URL plus fixed package and Android path segments, and GetDownloadURL appends the bundle version
 * folder and the prefixed file name to it.
 */
using UnityEngine;
using System;

public class AssetBundleDef : MonoBehaviour{

    public static readonly	string BundlePackageURL = Environment.GetEnvironmentVariable("BUNDLE_PACKAGE_URL") ?? "http://bundle-server.example";
    static string SERVER_PATH = BundlePackageURL + "/BundlePackage";
    static string PLATFORM_PATH = "/Android";
    public static readonly string RootURL = SERVER_PATH + PLATFORM_PATH;

    /// <summary>
    /// 現在日時をUTC 1970/1/1からの経過秒数で返す
    /// </summary>
    /// <param name="dt"> 変換するDateTime</param>
    /// <returns> 経過秒数</returns>
    public static Int64 GetEpochTime(DateTime dt)
    {
        DateTime basetime = new DateTime(1970, 1, 1, 0, 0, 0, 0);
        DateTime dt2 = dt;
        dt2 = dt2.ToUniversalTime();
        TimeSpan span = (dt2 - basetime);
        // The cast drops the fraction, so 90.9 seconds after the epoch gives 90.
        return (Int64)span.TotalSeconds;
    }

    public static string GetDownloadURL( string fileName , string verParam = null )
    {
        String url = RootURL + "/" + BuildEnvironment.BUNDLE_VERSION + "/" + BuildEnvironment.AssetBundlePrefix + fileName;
        // A non-null verParam becomes a query string; for example, "7" gives "...name?rnd=7".
        if (verParam != null)
        {
            url += "?rnd=" + verParam;
        }
        return url;
    }
}
