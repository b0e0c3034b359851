/*
 * Holds one store product decoded from a JSON object. The string constructor decodes the text with
 * MiniJSON into the inherited mJsonData table, then copies every known key into a typed field
 * once. Strings are taken by an as-string cast, and numbers go through the base class's readAsInt
 * and readAsDouble. The gem counts and campaign type are kept as raw strings and converted on each
 * getter call with convertToInt. The parameterless constructor gives empty strings and zeros
 * instead. The public constants are the integer codes that getCampaignType and getProductType are
 * compared against.
 */
using UnityEngine;
using System.Collections;


/// <summary>
/// product data.
/// </summary>
namespace QuaviNex
{
	public class Product : PluginObjectBase
	{
		// campaign type
		public const int CAMPAIGN_TYPE_NOT_CAMPAIGN     = 0;
		/// <summary>
		/// getCampaignType returns one of these codes after converting the stored campaign_type
		/// string, so compare its result with these constants, not with strings.
		/// </summary>
		public const int CAMPAIGN_TYPE_APPLYING_CAMPAIGN = 1;
		public const int CAMPAIGN_TYPE_CAMPAIGN_ONLY     = 2;
		
		// product type
		public const int PRODUCT_TYPE_GEM   = 0;
		/// <summary>
		/// getProductType reads product_type with readAsInt at construction and returns the number
		/// unchanged, to be matched against these two values.
		/// </summary>
		public const int PRODUCT_TYPE_TICKET= 1;

		// Json keys
		private const string KEY_PRODUCTID = "product_id";
		private const string KEY_NAME = "name";
		private const string KEY_TIER = "price_tier";
		private const string KEY_PRICE = "price";
		private const string KEY_DESCRIPTION = "description";
		private const string KEY_THUMBNAIL = "thumbnail_url";

		/// <summary>
		/// The values under these four keys are read with as-string casts, not readAsInt. A JSON
		/// value that was decoded as anything other than a string leaves the field null.
		/// </summary>
		private const string KEY_CHARGE = "charge_gem";
		private const string KEY_FREE = "free_gem";
		private const string KEY_BONUS = "bonus_gem";
		private const string KEY_TOTAL = "total_gem";

		// campaign key
		// 0 is not campaign.
		// 1 is applying campaign ( campaign or normal depend on user status. )
		// 2 is campaign only.
		private const string KEY_CAMPAIGN_TYPE = "campaign_type";
		private const string KEY_DEFAULT_PRODUCTID = "default_product_id";
		private const string KEY_DEFAULT_TIER = "default_price_tier";
		private const string KEY_DEFAULT_PRICE = "default_price";
		private const string KEY_INCREASE_GEM = "increase_gem";

		// GAE に問い合わせ中の Product でのみ使える campaign_mode key
		// 0: 従来のキャンペーン情報の取得なし
		// 1: キャンペーンのプロダクト情報を取得
		// 2: 同じ Tier の通常プロダクト情報を取得
		private const string KEY_CAMPAIGN_MODE = "campaign_mode";

		/// <summary>
		/// These keys are read as integers at construction, except the two datetime keys, which are
		/// kept as unparsed text.
		/// </summary>
		private const string KEY_PRIORITY = "priority";
		private const string KEY_CONSUMABLE = "consumable";
		private const string KEY_START_DATETIME = "start_datetime";
		private const string KEY_END_DATETIME = "end_datetime";

		/// <summary>
		/// The localized price, country and currency strings are copied as given. Nothing here
		/// formats or checks them against mPrice.
		/// </summary>
		private const string KEY_FORMATTED_PRICE = "formatted_price";
		private const string KEY_COUNTRY_CODE = "country_code";
		private const string KEY_CURRENCY_CODE = "currency_code";

		// limited product 用キー
		private const string KEY_LIMITED_DATETIME = "limited_datetime";
		private const string KEY_LIMITED_COUNT = "limited_count";
		
		// ProductType
		private const string KEY_PRODUCT_TYPE = "product_type";	// 0: Gems, 1: Ticket
		
		// Ticket
		private const string KEY_TICKET_VALID_DAYS = "ticket_valid_days";
		
		private const string KEY_TICKET_ISSUING_GEM = "ticket_issuing_gem";
		
		private const string KEY_AMENITY_LABEL = "amenity_label";
		
		// data
		private string mProductId;
		private string mName;
		private int mTier;
		private double mPrice;
		private string mDescription;
		private string mThumbnail;

		private string mCharge;
		private string mFree;
		private string mBonus;
		private string mTotal;

		// campaign data
		private string mCampaignType;
		private string mDefaultProductId;
		private int mDefaultTier;
		private double mDefaultPrice;
		private int mIncreaseGem;
		private int mCampaignMode;
		private int mPriority;
		private int mConsumable;
		private string mStartDatetime;
		private string mEndDatetime;

		private string mFormattedPrice;
		private string mCountryCode;
		private string mCurrencyCode;

		// limited data
		private string mLimitedDatetime;
		private int mLimitedCount;

		// ProductType
		private int mProductType;

		// Ticket
		private int mTicketValidDays;

		private int mTicketIssuingGem;

		private string mAmenityLabel;

		/// <summary>
		/// Gives a product with no JSON behind it. Every string field is set to an empty string and
		/// every number to zero, so getters on this path return "" or 0, never null. mJsonData is
		/// left as the base class sets it.
		/// </summary>
		public Product()
		{
			this.mProductId = string.Empty;
			this.mName = string.Empty;
			this.mPrice = 0.0;
			this.mTier = 0;
			this.mDescription = string.Empty;
			this.mThumbnail = string.Empty;

			this.mCharge = string.Empty;
			this.mFree = string.Empty;
			this.mBonus = string.Empty;
			this.mTotal = string.Empty;

			this.mCampaignType = string.Empty;
			this.mDefaultProductId = string.Empty;
			this.mDefaultTier = 0;
			this.mDefaultPrice = 0.0;
			this.mIncreaseGem = 0;
			this.mCampaignMode = 0;
			this.mPriority = 0;
			this.mConsumable = 0;
			this.mStartDatetime = string.Empty;
			this.mEndDatetime = string.Empty;

			this.mFormattedPrice = string.Empty;
			this.mCountryCode = string.Empty;
			this.mCurrencyCode = string.Empty;

			this.mLimitedDatetime = string.Empty;
			this.mLimitedCount = 0;

			this.mProductType = 0;
			this.mTicketValidDays = 0;
			this.mTicketIssuingGem = 0;
			this.mAmenityLabel = string.Empty;
		}

		/// <summary>
		/// Reads each field from the decoded table in a fixed pass. The numeric reads depend on
		/// mJsonData being assigned first, because readAsInt and readAsDouble take only a key.
		/// </summary>
		public Product(string json)
		{
			// If the text does not decode to a JSON object, the cast gives null and the indexer on
			// the next line throws NullReferenceException.
			this.mJsonData = GGLVendor.MiniJSON.JsonDecode(json) as Hashtable;
			
			// A Hashtable indexer returns null for a missing key, and the as cast also gives null
			// for a non-string value. So string getters can return null for products built from
			// JSON, unlike the parameterless constructor.
			this.mProductId = this.mJsonData[KEY_PRODUCTID] as string;
			this.mName = this.mJsonData[KEY_NAME] as string;
			// Charge, free, bonus and total are kept as text here. getCharge and the others
			// convert them each time they are called.
			this.mCharge = this.mJsonData[KEY_CHARGE] as string;
			this.mFree = this.mJsonData[KEY_FREE] as string;
			this.mBonus = this.mJsonData[KEY_BONUS] as string;
			this.mTotal = this.mJsonData[KEY_TOTAL] as string;
			
			// Campaign type is also stored as a string. Its numeric meaning (0, 1 or 2, per the
			// key's comment) is recovered only in getCampaignType.
			this.mCampaignType	= this.mJsonData[KEY_CAMPAIGN_TYPE] as string;

			// The price goes through readAsDouble, whereas the tier on the next line goes through
			// readAsInt. The default price and default tier below are read the same way.
			this.mPrice = readAsDouble(KEY_PRICE);

			this.mTier = readAsInt(KEY_TIER);
			this.mDescription 	= this.mJsonData [KEY_DESCRIPTION] as string;
			this.mThumbnail	= this.mJsonData[KEY_THUMBNAIL] as string;
			
			this.mDefaultProductId 	= this.mJsonData[KEY_DEFAULT_PRODUCTID] as string;

			this.mDefaultPrice = readAsDouble(KEY_DEFAULT_PRICE);
			this.mDefaultTier	= readAsInt(KEY_DEFAULT_TIER);
			this.mIncreaseGem 	= readAsInt(KEY_INCREASE_GEM);
			// campaign_mode is read like the other integers. Its meaning is documented at
			// KEY_CAMPAIGN_MODE.
			this.mCampaignMode	= readAsInt(KEY_CAMPAIGN_MODE);
			this.mPriority	= readAsInt(KEY_PRIORITY);
			this.mConsumable	= readAsInt(KEY_CONSUMABLE);
			this.mStartDatetime	= this.mJsonData[KEY_START_DATETIME] as string;
			this.mEndDatetime	= this.mJsonData[KEY_END_DATETIME] as string;
			
			this.mFormattedPrice = this.mJsonData[KEY_FORMATTED_PRICE] as string;
			this.mCountryCode 	= this.mJsonData[KEY_COUNTRY_CODE] as string;
			this.mCurrencyCode 	= this.mJsonData[KEY_CURRENCY_CODE] as string;
			
			this.mLimitedDatetime	= this.mJsonData[KEY_LIMITED_DATETIME] as string;
			// limited_count holds the consumable flag documented on getLimitedCount and is read as
			// an integer like product_type.
			this.mLimitedCount	= readAsInt(KEY_LIMITED_COUNT);
			
			this.mProductType = readAsInt(KEY_PRODUCT_TYPE);
			this.mTicketValidDays = readAsInt(KEY_TICKET_VALID_DAYS);
			this.mTicketIssuingGem = readAsInt(KEY_TICKET_ISSUING_GEM);
			
			// amenity_label is taken as text with the same null rule as the other string keys.
			this.mAmenityLabel = this.mJsonData[KEY_AMENITY_LABEL] as string;
		}

		public string getProductId() { return mProductId; }

		public string getName() { return mName; }

		public int getTier() { return mTier; }

		public double getPrice() { return mPrice; }

		public string getDescription() { return mDescription; }

		public string getThumbnail() { return mThumbnail; }

		/// <summary>
		/// Converts the stored string on every call, so repeated calls repeat the conversion. The
		/// result depends entirely on convertToInt's handling of null or non-numeric text.
		/// </summary>
		public int getCharge() { return convertToInt(mCharge); }

		public int getFree() { return convertToInt(mFree); }

		public int getBonus() { return convertToInt(mBonus); }

		public int getTotal() { return convertToInt(mTotal); }

		/// <summary>
		/// Converts mCampaignType with convertToInt on each call. For example, a stored "2" yields
		/// 2, which equals CAMPAIGN_TYPE_CAMPAIGN_ONLY.
		/// </summary>
		public int getCampaignType()	{ return convertToInt(mCampaignType); }

		/// <summary>
		/// The default_* getters return values read once at construction.
		/// </summary>
		public string getDefaultProductId()	{ return mDefaultProductId; }

		public int getDefaultTier()			{ return mDefaultTier; }

		public double getDefaultPrice()			{ return mDefaultPrice; }

		public int getIncreaseGem()			{ return mIncreaseGem; }

		public int getCampaignMode()		{ return mCampaignMode; }

		public int getPriority()	{ return mPriority; }

		public int getConsumable()	{ return mConsumable; }

		/// <summary>
		/// The start and end datetimes are returned as raw JSON strings, and nothing here parses or
		/// compares them.
		/// </summary>
		public string getStartDatetime()	{ return mStartDatetime; }

		public string getEndDatetime()		{ return mEndDatetime; }
		
		/// <summary>
		/// ユーザーの居住国・通貨単位にあったローカライズ済みの金額を文字列で返す。
		/// </summary>
		/// <returns>ローカライズ済みの金額文字列</returns>
		public string getFormattedPrice() { return mFormattedPrice; }
		
		/// <summary>
		/// ユーザーの契約国家的な国のコードを ISO3166-1 で返す。
		/// </summary>
		public string getCountryCode() { return mCountryCode; }
		
		/// <summary>
		/// ユーザーの通貨単位を ISO 4217 の通貨コードで返す。
		/// </summary>
		public string getCurrencyCode() { return mCurrencyCode; }

		/// <summary>
		/// 優待付きプロダクトの有効期限を "yyyy-MM-dd HH:mm:ss" 形式で与える。
		/// </summary>
		/// <returns>有効期限の文字列</returns>
		public string getLimitedDatetime()	{ return mLimitedDatetime; }

		/// <summary>
		/// 消費型アイテムならば、が返す。
		/// 非消費型アイテムならば非 0 の数（通常は 1）が返る。
		/// 消費型アイテムのユーザーの未決済数のトラックは SDK 側にお任せあれ、Unity 側でケアしない。
		/// </summary>
		/// <returns> 消費型アイテムならば 0、非消費型アイテムならば非 0 の数（通常は 1）</returns>
		public int getLimitedCount()		{ return mLimitedCount; }

		/// <summary>
		/// 商品がジェムなのかチケットなのかを返す。
		/// </summary>
		/// <returns> 商品種別 </returns>
		public int getProductType() { return mProductType; }

		/// <summary>
		/// チケットが何日間有効かを返す。
		/// getProductType() が PRODUCT_TYPE_TICKET でなければ無効。
		/// </summary>
		/// <returns> 期限 </returns>
		public int getTicketValidDays() { return mTicketValidDays; }

		/// <summary>
		/// チケット発券により何ジェム返ってくるかを返す。
		/// getProductType() が PRODUCT_TYPE_TICKET でなければ無効。
		/// </summary>
		/// <returns> ジェム数 </returns>
		public int getTicketIssuingGem() { return mTicketIssuingGem; }
		
		
		/// <summary>
		/// 商品名を返す
		/// </summary>
		/// <returns> 商品名 </returns>
		public string getAmenityLabel() { return mAmenityLabel; }
	}
}
