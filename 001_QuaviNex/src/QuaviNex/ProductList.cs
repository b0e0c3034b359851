/*
 * Decodes a product-list JSON object holding a welcome number and a products array. The
 * constructor reads welcome, then re-encodes each array element to JSON text and hands it to
 * Product(string), which decodes it again. An empty array is stored as null. getProductCount then
 * reports 0, and getProduct returns null for any index.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Product list.
/// </summary>
namespace QuaviNex
{
	public class ProductList : PluginObjectBase
	{
		// Json keys
		private const string KEY_PRODUCTS = "products";
		private const string KEY_WELCOME = "welcome";


		// settings
		private Product[] mProducts;

		private int mWelcome;

		/// <summary>
		/// Debug.isDebugBuild is read once when the class is first used. The flag gates only the
		/// diagnostic logging.
		/// </summary>
		static bool IS_DEBUG = Debug.isDebugBuild;
		string mStr;
		
		public ProductList()
		{
		}
		
		public ProductList(string json)
		{
			mStr = string.Copy(json);
			
			if(IS_DEBUG){
				Debug.Log(">>>> [C# layer] ProductList str[" + mStr + "]");
			}
			
	        this.mJsonData = GGLVendor.MiniJSON.JsonDecode(mStr) as Hashtable;
			this.mWelcome = readAsInt(KEY_WELCOME);

			// A missing or non-array products value gives null here, and the Count access that
			// follows then throws NullReferenceException.
			var productsObject = mJsonData[KEY_PRODUCTS] as ArrayList;
			if(IS_DEBUG) {Debug.Log(">>>> [C# layer] ProductList str2[" + productsObject.Count + "]");}
			
			if (productsObject.Count == 0)
			{
				this.mProducts = null;
			}
			else
			{
				this.mProducts = new Product[productsObject.Count];
				for (int i = 0; i < productsObject.Count; ++i)
				{
					// Each element is serialized back to a string because Product only accepts
					// JSON text.
					var productJson = GGLVendor.MiniJSON.JsonEncode(productsObject[i]);
					
					if(IS_DEBUG){
						Debug.Log(">>>> [C# layer] ProductList 2[" + productJson + "]");
					}
					
					this.mProducts[i] = new Product(productJson);
					if(IS_DEBUG){
						Debug.Log(">>>> [C# layer] ProductList 3");
					}
				}
			}
		}

		
		/// <summary>
		/// ProductList から Product を探して返す
		/// </summary>
		/// <returns> product. </returns>
		public Product getProduct(int index)
		{
			if (this.mProducts == null)
			{
				return null;
			}
			// Bounds check: with 3 products, indexes 0 to 2 return a product, and -1 or 3 return
			// null instead of throwing.
			if (index < 0 || mProducts.Length <= index) {
				return null;
			}
			return this.mProducts[index];
		}
	

		/// <summary>
		/// ProductList から該当する Product が何個あるか
		/// </summary>
		/// <returns> count </returns>
		public int getProductCount()
		{
			if (this.mProducts == null)
			{
				return 0;
			}
			return this.mProducts.Length;
		}

		public int getWelcome() { return mWelcome; }

	}
}
