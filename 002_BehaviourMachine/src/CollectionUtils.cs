/*
 * Extension methods that serialize any object to JSON and read typed values out of untyped
 * dictionaries, such as those MiniJSON produces. Each getter returns a default for a null
 * dictionary and converts the stored value by its runtime type.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// 自作コレクション群
/// </summary>
public static class CollectionUtils
{
    public static string ToJson(this object obj)
    {
        return MiniJSON.Json.Serialize(obj);
    }

    /// <summary>
    /// Copies every entry of other into dict, replacing the values of keys both hold. A null other
    /// changes nothing.
    /// </summary>
    public static void Merge(this IDictionary dict, IDictionary other)
    {
        if (other == null)
        {
            return;
        }
        foreach (DictionaryEntry entry in other)
        {
            dict[entry.Key] = entry.Value;
        }
    }

    public static object GetObject(this IDictionary dict, object key)
    {
        if (dict == null)
        {
            return null;
        }
        return dict[key];
    }

    public static string GetString(this IDictionary dict, object key)
    {
        // Returns null for an absent key; otherwise it returns the value's ToString text, so a
        // stored number 5 becomes "5".
        if (dict == null || !dict.Contains(key))
        {
            return null;
        }
        return dict[key].ToString();
    }

    public static byte GetByte(this IDictionary dict, object key)
    {
        if (dict == null)
        {
            return 0;
        }
        // A boxed value unboxes only to its exact type, so each known type is checked first. The
        // final cast throws InvalidCastException for any other type.
        var value = dict[key];
        if (value == null)
        {
            return 0;
        }
        if (value is byte)
        {
            return (byte)value;
        }
        if (value is string)
        {
            return System.Byte.Parse((string)value);
        }
        if (value is long)
        {
            // The long cast keeps only the low byte, so 300 becomes 44.
            return (byte)(long)value;
        }
        return (byte)value;
    }

    public static int GetInt(this IDictionary dict, object key)
    {
        if (dict == null)
        {
            return 0;
        }
        // MiniJSON yields whole numbers as long and decimals as double, which is why those types
        // are handled.
        var value = dict[key];
        if (value == null)
        {
            return 0;
        }
        if (value is string)
        {
            return System.Int32.Parse((string)value);
        }
        if (value is long)
        {
            // Longs outside the int range wrap, since the cast is unchecked by default.
            return (int)(long)value;
        }
        if (value is byte)
        {
            return (byte)value;
        }
        return (int)value;
    }

    public static float GetFloat(this IDictionary dict, object key)
    {
        if (dict == null)
        {
            return 0f;
        }
        var value = dict[key];
        if (value == null)
        {
            return 0f;
        }
        if (value is string)
        {
            // Parsed with the invariant culture, so "1.5" reads the same on every device locale.
            return float.Parse((string)value, System.Globalization.CultureInfo.InvariantCulture);
        }
        if (value is long)
        {
            return (long)value;
        }
        if (value is double)
        {
            return (float)((double)value);
        }
        if (value is byte)
        {
            return (byte)value;
        }
        return (float)value;
    }

    public static bool GetBool(this IDictionary dict, object key)
    {
        if (dict == null)
        {
            return false;
        }
        // Only a stored bool is read as itself; any other value, null included, returns true.
        var value = dict[key];
        if (value is bool)
        {
            return (bool)value;
        }
        return true;
    }

    public static IDictionary GetDictionary(this IDictionary dict, object key)
    {
        return (IDictionary)dict[key];
    }

    public static IList GetList(this IDictionary dict, object key)
    {
        return (IList)dict[key];
    }
}
