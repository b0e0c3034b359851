/*
 * Wraps one order record parsed from a JSON object. The string constructor reads purchase_id,
 * product_id, need_caution, receipt and signature into fields, and each get method returns its
 * field unchanged. The parameterless constructor leaves the strings null and the flag false.
 */
using System.Collections;
using GGLVendor;

namespace QuaviNex
{
	public class Order : PluginObjectBase
	{
		// キー
		private const string KEY_PURCHSE_ID         = "purchase_id";
		private const string KEY_PRODUCT_ID         = "product_id";
		private const string KEY_NEED_CAUTION		= "need_caution";
		private const string KEY_RECEIPT		    = "receipt";
		private const string KEY_SIGNATURE		    = "signature";
		
		// パース
		private string mPurchaseId;     // 購入ID
		private string mProductId;	    // 商品ID
		private bool mNeedCaution;	    // 警告フラグ
		private string mReceipt;        // レシート
		private string mSignature;      // 署名

		public Order ()
		{
		}

		public Order (string json)
		{
			// Missing string keys become null, but need_caution must be present and boolean: the
			// unboxing cast throws when the key is absent or holds another type. Text that does
			// not decode to a Hashtable leaves mJsonData null, so the first lookup throws.
			mJsonData = GGLVendor.MiniJSON.JsonDecode(json) as Hashtable;
			
			// PurchaseID
			mPurchaseId = mJsonData[KEY_PURCHSE_ID] as string;

			// ProductID
			mProductId = mJsonData[KEY_PRODUCT_ID]  as string;

			// NeedCaution
			mNeedCaution = (bool)mJsonData[KEY_NEED_CAUTION];

			// Receipt
			mReceipt = mJsonData[KEY_RECEIPT] as string;

			// Signature
			mSignature = mJsonData[KEY_SIGNATURE] as string;
		}

		//--------------------------------------------------------------------------
		//
		// Public Method
		//
		//--------------------------------------------------------------------------

		/// <summary>
		/// 購入ID
		/// </summary>
		/// <returns>購入ID</returns>
		public string getPurchaseId(){
			return mPurchaseId;
		}
		
		/// <summary>
		/// 商品ID
		/// </summary>
		/// <returns>商品ID</returns>
		public string getProductId(){
			return mProductId;
		}

		/// <summary>
		/// 警告の要否を返す
		/// </summary>
		/// <returns>警告の要否</returns>
		public bool getNeedCaution(){
			return mNeedCaution;
		}

		/// <summary>
		/// レシートを返す
		/// </summary>
		/// <returns>レシート</returns>
		public string getReceipt(){
			return mReceipt;
		}

		/// <summary>
		/// 署名を返す
		/// </summary>
		/// <returns>署名</returns>
		public string getSignature(){
			return mSignature;
		}
	}
}
