/*
 * Turns objects into JSON strings with MiniJSON and parses JSON text back into a dictionary.
 * Dictionaries and lists are serialized as they are. Any other object becomes a dictionary of its
 * public property values keyed by property name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using MiniJSON;


/// <summary>
/// Data serializer.
/// </summary>
public class DataSerializer
{
    public DataSerializer()
    {
    }

    public static object Serialize(object data)
    {
        Type type = data.GetType();
        if (typeof(IDictionary).IsAssignableFrom(type) || typeof(IList).IsAssignableFrom(type))
        {
            return Json.Serialize(data);
        }
        PropertyInfo[] properties = type.GetProperties();
        Dictionary<string, object> d = new Dictionary<string, object>();
        foreach (PropertyInfo pi in properties)
        {
            int indexLen = pi.GetIndexParameters().Length;
            if (indexLen > 0)
            {
                // Indexed properties have no single value to write.
                continue;
            }
            // Only properties without index parameters get here, so GetValue is always called with
            // null index arguments.
            object[] indexVals = new object[] { indexLen };
            if (indexLen == 0)
            {
                indexVals = null;
            }
            d[pi.Name] = pi.GetValue(data, indexVals);
        }
        return Json.Serialize(d);
    }

    public static Dictionary<string, object> Deserialize(object data)
    {
        // The input's ToString text is parsed. A JSON object is returned directly. For a JSON
        // array, the first element that is an object, or a string holding a JSON object, is
        // returned. Anything else yields null.
        object id = Json.Deserialize(data.ToString());
        if (id == null)
        {
            return null;
        }
        Type type = id.GetType();
        if (typeof(IDictionary).IsAssignableFrom(type))
        {
            return (Dictionary<string, object>)id;
        }
        if (typeof(IList).IsAssignableFrom(type))
        {
            foreach (object d in (List<object>)id)
            {
                if (typeof(IDictionary).IsAssignableFrom(d.GetType()))
                {
                    return (Dictionary<string, object>)d;
                }
                if (d.GetType().Equals(typeof(string)))
                {
                    object e = Json.Deserialize(d.ToString());
                    if (e != null && typeof(IDictionary).IsAssignableFrom(e.GetType()))
                    {
                        return (Dictionary<string, object>)e;
                    }
                }
            }
        }
        return null;
    }

    public static T Deserialize<T>(object data)
    {
        object id = Json.Deserialize(data.ToString());
        // The parsed value is cast directly, so T must match MiniJSON's output type, such as
        // Dictionary<string, object>, List<object>, long or double, or the cast throws.
        return (T)id;
    }
}
