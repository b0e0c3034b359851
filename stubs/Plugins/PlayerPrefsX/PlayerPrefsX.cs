// Stand-in for PlayerPrefsX (outside code): Vector3 values kept in PlayerPrefs; only the members the project calls.
using System.Globalization;
using UnityEngine;

public static class PlayerPrefsX
{
    /// <summary>Stores the vector as the text "x,y,z" under the key.</summary>
    public static bool SetVector3(string key, Vector3 vector)
    {
        PlayerPrefs.SetString(key, vector.x.ToString("R", CultureInfo.InvariantCulture) + ","
            + vector.y.ToString("R", CultureInfo.InvariantCulture) + ","
            + vector.z.ToString("R", CultureInfo.InvariantCulture));
        return true;
    }

    /// <summary>The stored vector, or defaultValue when the key is missing or holds something else.</summary>
    public static Vector3 GetVector3(string key, Vector3 defaultValue)
    {
        if (!PlayerPrefs.HasKey(key))
            return defaultValue;
        string[] parts = PlayerPrefs.GetString(key).Split(',');
        if (parts.Length != 3
            || !float.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out float x)
            || !float.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float y)
            || !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out float z))
            return defaultValue;
        return new Vector3(x, y, z);
    }
}
