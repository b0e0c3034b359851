/*
 * Represents one balance entry with charged and free amounts and their separate expiry strings,
 * parsed from a JSON object and read through getters that convert with the inherited convertToInt.
 * BalanceList builds one per array element and sums getTotal.
 */
using System.Collections;
using GGLVendor;

/// <summary>
/// 期限付き残高
/// ※ C#3.0以上向け
/// </summary>
namespace QuaviNex
{
    public class FixedTermBalance : PluginObjectBase
    {
        // UnityPlayer生成情報格納情報の中から、Payment情報を取得するためのKEY情報
        private const string KEY_CHARGE = "amount_charge";
        private const string KEY_FREE = "amount_free";
        private const string KEY_CHARGE_EXPIRATION = "expire_charge";
        private const string KEY_FREE_EXPIRATION = "expire_free";

        private string mCharge;
        private string mFree;
        private string mTotal;
        private string mChargeExpirationDate;
        private string mFreeExpirationDate;

        /// <summary>
        /// Leaves every field null, so the amount getters return whatever convertToInt gives for
        /// null and the expiry getters return null.
        /// </summary>
        public FixedTermBalance()
        {
        }

        public FixedTermBalance(string json)
        {
            mJsonData = MiniJSON.JsonDecode(json) as Hashtable;
            mCharge = mJsonData[KEY_CHARGE] as string;
            mFree = mJsonData[KEY_FREE] as string;
            // The total is derived once at construction: amount_charge "30" and amount_free "20"
            // give "50", which is then reconverted on each getTotal call.
            mTotal = (convertToInt(mCharge) + convertToInt(mFree)).ToString();
            mChargeExpirationDate = mJsonData[KEY_CHARGE_EXPIRATION] as string;
            mFreeExpirationDate = mJsonData[KEY_FREE_EXPIRATION] as string;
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

        public string getChargeExpirationDate()
        {
            return mChargeExpirationDate;
        }

        public string getFreeExpirationDate()
        {
            return mFreeExpirationDate;
        }
    }
}
