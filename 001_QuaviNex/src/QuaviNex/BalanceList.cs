/*
 * Builds a page of fixed-term balances from a JSON object: offset and limit strings, a has_next
 * flag, and an array whose elements each become a FixedTermBalance. The total is not read from the
 * JSON but summed from the parsed entries. Numeric getters convert through the inherited
 * convertToInt.
 */
using System.Collections;
using GGLVendor;

/// <summary>
/// 残高リスト取得
/// ※ C#3.0以上向け
/// </summary>
namespace QuaviNex
{
    public class BalanceList : PluginObjectBase
    {
        // UnityPlayer生成情報格納情報の中から、Payment情報を取得するためのKEY情報
        private const string KEY_TOTAL_BALANCES = "totalBalance";
        private const string KEY_HAS_MORE = "has_next";
        private const string KEY_OFFSET = "offset";
        private const string KEY_LIMIT = "limit";
        private const string KEY_BALANCES = "balances";

        private string mTotalBalance;
        private bool mHasMore;
        private string mOffset;
        private string mLimit;
        private FixedTermBalance[] mBalances;

        public BalanceList()
        {
        }

        public BalanceList(string json)
        {
            int totalBalance = 0;
            mJsonData = MiniJSON.JsonDecode(json) as Hashtable;
            mOffset = mJsonData[KEY_OFFSET] as string;
            mLimit = mJsonData[KEY_LIMIT] as string;
            // The unboxing cast needs has_next present as a JSON boolean; a missing key yields
            // null and the cast throws.
            mHasMore = (bool)mJsonData[KEY_HAS_MORE];
            ArrayList balances = mJsonData[KEY_BALANCES] as ArrayList;
            if (balances == null)
            {
                mBalances = null;
            }
            else
            {
                mBalances = new FixedTermBalance[balances.Count];
                for (int index = 0; index < balances.Count; ++index)
                {
                    // Each element is encoded back to JSON text because FixedTermBalance only
                    // parses from a string. With entry totals 100 and 50, mTotalBalance ends as
                    // "150"; with no array it stays "0" while getBalances returns null.
                    string balanceJson = MiniJSON.JsonEncode(balances[index]);
                    mBalances[index] = new FixedTermBalance(balanceJson);
                    totalBalance += mBalances[index].getTotal();
                }
            }
            mTotalBalance = totalBalance.ToString();
        }

        public int getTotalBalance()
        {
            return convertToInt(mTotalBalance);
        }

        public bool hasMore()
        {
            return mHasMore;
        }

        public int getOffset()
        {
            return convertToInt(mOffset);
        }

        public int getLimit()
        {
            return convertToInt(mLimit);
        }

        public FixedTermBalance[] getBalances()
        {
            return mBalances;
        }
    }
}
