/*
 * Wraps a JSON object with charged, free and total gem balances. Each value is kept as the raw
 * string and converted to int through the inherited convertToInt on every getter call. The empty
 * constructor stores empty strings, while the JSON constructor stores null for a key that is
 * absent or holds a non-string value.
 */
using System.Collections;
using GGLVendor;

/// <summary>
/// 残高取得
/// ※ C#3.0以上向け
/// </summary>
namespace QuaviNex
{
    public class Balance : PluginObjectBase
    {
        // UnityPlayer生成情報格納情報の中から、Payment情報を取得するためのKEY情報
        private const string KEY_CHARGE = "balance_charge_gem";
        private const string KEY_FREE   = "balance_free_gem";
        private const string KEY_TOTAL  = "balance_total_gem";

        private string mCharge;
        private string mFree;
        private string mTotal;

        public Balance()
        {
            mCharge = string.Empty;
            mFree = string.Empty;
            mTotal = string.Empty;
        }

        public Balance(string json)
        {
            mJsonData = MiniJSON.JsonDecode(json) as Hashtable;
            mCharge = mJsonData[KEY_CHARGE] as string;
            mFree = mJsonData[KEY_FREE] as string;
            mTotal = mJsonData[KEY_TOTAL] as string;
        }

        public int getCharge()
        {
            return convertToInt(mCharge);
        }

        public int getFree()
        {
            return convertToInt(mFree);
        }

        public int getTotal()
        {
            return convertToInt(mTotal);
        }
    }
}
