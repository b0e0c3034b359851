/*
 * Models the gem transaction history. Transaction wraps one entry, reading its fields once from
 * decoded JSON, and converts type and balance changes with convertToInt on each call.
 * TransactionHistory decodes a page with offset, limit, has_next and a transactions array,
 * re-encoding each element so that Transaction(string) can decode it again.
 */
using System.Collections;


namespace QuaviNex
{
    public class Transaction : PluginObjectBase
    {
        // The transaction type constants.
        public const int TYPE_CONSUME_GEM = 1;
        public const int TYPE_PURCHASE_CHARGE_GEM = 2;
        public const int TYPE_ISSUING_FREE_GEM = 3;

        // Json keys
        private const string KEY_TYPE = "transaction_type";
        private const string KEY_DATE = "date";
        private const string KEY_REASON = "reason";
        private const string KEY_CHARGE = "balance_change_charge";
        private const string KEY_FREE = "balance_change_free";
        private const string KEY_PRICE = "price";
        private const string KEY_CHARGE_EXPIRATION = "expire_charge";
        private const string KEY_FREE_EXPIRATION = "expire_free";
        
        private const string KEY_FORMATTED_PRICE = "formatted_price";

        // data
        private string mType;
        private string mDate;
        private string mReason;

        private string mCharge;
        private string mFree;

        private double mPrice;

        private string mChargeExpirationDate;
        private string mFreeExpirationDate;
        
        private string mFormattedPrice;

        /// <summary>
        /// Leaves every string field null and mPrice at 0, so getters on this instance return null,
        /// apart from whatever convertToInt gives for null.
        /// </summary>
        public Transaction()
        {
        }
        

        public Transaction(string json)
        {
            this.mJsonData = GGLVendor.MiniJSON.JsonDecode(json) as Hashtable;

            // The as-string casts give null for missing keys or non-string values, and that null
            // then reaches the getters or convertToInt.
            this.mType = this.mJsonData[KEY_TYPE] as string;
            this.mDate = this.mJsonData[KEY_DATE] as string;
            this.mReason = this.mJsonData[KEY_REASON] as string;

            this.mCharge = this.mJsonData[KEY_CHARGE] as string;
            this.mFree = this.mJsonData[KEY_FREE] as string;

            // Only the price is read numerically at construction. Everything else stays as text.
            this.mPrice = readAsDouble(KEY_PRICE);

            this.mChargeExpirationDate = this.mJsonData[KEY_CHARGE_EXPIRATION] as string;
            this.mFreeExpirationDate = this.mJsonData[KEY_FREE_EXPIRATION] as string;
            
            this.mFormattedPrice = this.mJsonData[KEY_FORMATTED_PRICE] as string;
        }

        public int getType() { return convertToInt(mType); }

        public string getDate() { return mDate; }

        public string getReason() { return mReason; }

        /// <summary>
        /// The charge and free balance changes are parsed from their stored strings on each call.
        /// </summary>
        public int getCharge() { return convertToInt(mCharge); }

        public int getFree() { return convertToInt(mFree); }

        public double getPrice() { return mPrice; }

        /// <summary>
        /// The expiry dates are returned as unparsed strings from expire_charge and expire_free.
        /// </summary>
        public string getExpireChargeDate() { return mChargeExpirationDate; }

        public string getExpireFreeDate() { return mFreeExpirationDate; }

        public string getFormattedPrice() { return mFormattedPrice; }
    }


    public class TransactionHistory : PluginObjectBase
    {
        // Json keys
        private const string KEY_HAS_MORE = "has_next";
        private const string KEY_OFFSET = "offset";
        private const string KEY_LIMIT = "limit";
        private const string KEY_TRANSACTIONS = "transactions";

        // settings
        private Transaction[] mTransactions;
        private string mOffset;
        private string mLimit;
        private bool mHasNext;

        public TransactionHistory()
        {
        }

        /// <summary>
        /// Reads paging data before the entries. If the text is not a JSON object, mJsonData is
        /// null and the first indexer throws.
        /// </summary>
        public TransactionHistory(string json)
		{
	        this.mJsonData = GGLVendor.MiniJSON.JsonDecode(json) as Hashtable;

	        // Offset and limit stay strings until getOffset and getLimit parse them. A null or
	        // non-numeric value makes those calls throw, not this constructor.
	        this.mOffset = this.mJsonData[KEY_OFFSET] as string;
	        this.mLimit = this.mJsonData[KEY_LIMIT] as string;
	        // Unboxing throws NullReferenceException when has_next is missing, and
	        // InvalidCastException when the value is not a boolean.
	        this.mHasNext = (bool)this.mJsonData[KEY_HAS_MORE];
	        
	        var transactionsObject = mJsonData[KEY_TRANSACTIONS] as ArrayList;
	        // Only a missing or non-array value gives null here. An empty array produces a
	        // zero-length array, which differs from ProductList, where an empty array becomes
	        // null.
	        if (transactionsObject == null)
	        {
	            this.mTransactions = null;
	        }
	        else
	        {
				this.mTransactions = new Transaction[transactionsObject.Count];
				for (int i = 0; i < transactionsObject.Count; ++i)
				{
					var transactionJson = GGLVendor.MiniJSON.JsonEncode(transactionsObject[i]);
					this.mTransactions[i] = new Transaction(transactionJson);
				}
	        }
		}

		public bool hasMore() { return mHasNext; }

        /// <summary>
        /// int.Parse runs on each call. For example, "20" gives 20, while a null string throws
        /// ArgumentNullException and non-numeric text throws FormatException.
        /// </summary>
        public int getOffset() { return int.Parse(mOffset); }

		public int getLimit() { return int.Parse(mLimit); }

		/// <summary>
		/// Returns the stored array itself, which can be null, so changes callers make to its slots
		/// affect this history.
		/// </summary>
		public Transaction[] getTransactions() { return mTransactions; }
	}
}
