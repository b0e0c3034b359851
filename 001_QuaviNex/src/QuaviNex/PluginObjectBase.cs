/*
 * Holds a decoded JSON object as a Hashtable and gives subclasses typed readers over its keys,
 * plus re-encoding through toJsonString. Numbers are expected boxed as double, as the casts show,
 * so integer reads cast through double first. The readAs* readers fall back to parsing string
 * values and otherwise return 0 or an empty string. The opt* readers return a caller-given default
 * and log failed casts in debug builds.
 */
using System;
using System.Collections;
using UnityEngine;

#pragma warning disable 109
namespace QuaviNex
{
    public class PluginObjectBase
    {
        /// <summary>
        /// Starts empty for the parameterless constructor, and the other constructors replace it.
        /// It becomes null when the JSON does not decode to an object, because of the as cast; the
        /// opt* readers check for that null.
        /// </summary>
        protected Hashtable mJsonData = new Hashtable();

        public PluginObjectBase() { }

        public PluginObjectBase(string json)
        {
            mJsonData = GGLVendor.MiniJSON.JsonDecode(json) as Hashtable;
        }

        public PluginObjectBase(Hashtable jsonData)
        {
            mJsonData = jsonData;
        }

        public string toJsonString()
        {
            return GGLVendor.MiniJSON.JsonEncode(mJsonData);
        }

        protected int readAsInt(string str)
        {
            try {
                // A missing key gives 0 without throwing. A double is truncated toward zero, e.g.
                // 3.9 gives 3. A string such as "42" fails the cast and is parsed in the catch,
                // giving 42, or 0 if it cannot be parsed.
                return mJsonData.Contains(str) ? (int)((double)mJsonData[str]) : 0;
            } catch (InvalidCastException) {
                return (mJsonData[str].GetType() == typeof(string)) ? convertToInt(mJsonData[str] as string) : 0;
            }
        }

        protected double readAsDouble(string str)
        {
            try {
                return mJsonData.Contains(str) ? (double)mJsonData[str] : 0D;
            } catch (InvalidCastException) {
                // String values are parsed with Double.TryParse under the current culture, giving
                // 0 when parsing fails.
                return (mJsonData[str].GetType() == typeof(string)) ? convertToDouble(mJsonData[str] as string) : 0D;
            }
        }

        protected string readAsString(string str)
        {
            try {
                // Numeric values produce text, such as 5.0 giving "5". A string is returned as
                // it is; any other type gives an empty string.
                return mJsonData.Contains(str) ? ((double)mJsonData[str]).ToString() : string.Empty;
            } catch (InvalidCastException) {
                return (mJsonData[str].GetType() == typeof(string)) ? mJsonData[str] as string : string.Empty;
            }
        }

        protected int convertToInt(string str)
        {
            int parsed;
            return Int32.TryParse(str, out parsed) ? parsed : 0;
        }

        protected double convertToDouble(string str)
        {
            double parsed;
            return Double.TryParse(str, out parsed) ? parsed : 0D;
        }

        protected string optString(string key, string defaultValue="")
        {
            if (mJsonData != null && mJsonData.ContainsKey(key))
            {
                try
                {
                    // The as cast does not throw, so a present key holding a non-string, such as a
                    // number, yields null rather than defaultValue.
                    return mJsonData[key] as string;
                }
                catch (Exception)
                {
                }
            }
            return defaultValue;
        }

        protected double optDouble(string key, double defaultValue=0.0)
        {
            if (mJsonData != null && mJsonData.ContainsKey(key))
            {
                try
                {
                    // Only a boxed double unboxes here. A numeric string is not parsed, unlike in
                    // readAsDouble; it falls to defaultValue after the debug log.
                    return (double)mJsonData[key];
                }
                catch (Exception)
                {
                    if (Debug.isDebugBuild) { Debug.Log(String.Format("Cast key={0} to double failed: {1} type={2}", key, mJsonData[key], mJsonData[key].GetType().Name)); }
                }
            }
            return defaultValue;
        }

        protected int optInt(string key, int defaultValue=0)
        {
            if (mJsonData != null && mJsonData.ContainsKey(key))
            {
                try
                {
                    // Unboxes as double, then truncates, so 7.8 gives 7. Strings and other types
                    // fall to defaultValue.
                    return (int)(double)mJsonData[key];
                }
                catch (Exception)
                {
                    if (Debug.isDebugBuild) { Debug.Log(String.Format("Cast key={0} to int failed: {1} type={2}", key, mJsonData[key], mJsonData[key].GetType().Name)); }
                }
            }
            return defaultValue;
        }

        protected bool optBool(string key, bool defaultValue=false)
        {
            if (mJsonData != null && mJsonData.ContainsKey(key))
            {
                try
                {
                    // Only a real JSON boolean passes. The string "true" fails the unbox and
                    // returns defaultValue.
                    return (bool)mJsonData[key];
                }
                catch (Exception)
                {
                    if (Debug.isDebugBuild) { Debug.Log(String.Format("Cast key={0} to bool failed: {1} type={2}", key, mJsonData[key], mJsonData[key].GetType().Name)); }
                }
            }
            return defaultValue;
        }
    }
}
