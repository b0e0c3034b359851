/*
 * Holds the purchase-alert flag and threshold amount. It is built from JSON, with no data, or from
 * two values. Getters read mJsonData through the base opt helpers, and setters write the same keys
 * back into it.
 */
using System.Collections;

namespace QuaviNex
{
	public class PurchaseAlertSetting : PluginObjectBase
	{
		private const string PURCHASE_ALERT_KEY   = "purchaseAlert";
		private const string THRESHOLD_AMOUNT_KEY = "thresholdAmount";

		public PurchaseAlertSetting() : base (){}
		public PurchaseAlertSetting( string json ) : base (json){}
		public PurchaseAlertSetting( bool alertPurchase, double thresholdAmount )
		{
			// The constructor writes under the same key constants the properties use, so
			// AlertPurchase and ThresholdAmount read back exactly these values.
			this.mJsonData = new Hashtable();
			mJsonData[PURCHASE_ALERT_KEY]   = alertPurchase;
			mJsonData[THRESHOLD_AMOUNT_KEY] = thresholdAmount;
		}

		public bool AlertPurchase {
			get                   { return optBool(PURCHASE_ALERT_KEY, false); }
			// When mJsonData is null, the assignment is skipped and the value is dropped without
			// notice. The getter then keeps returning whatever optBool yields.
			set { if(mJsonData!=null) mJsonData[PURCHASE_ALERT_KEY]   = value; }
		}

		public double ThresholdAmount {
			get                      { return optDouble(THRESHOLD_AMOUNT_KEY, 0.0); }
			set { if ( mJsonData != null ) mJsonData[THRESHOLD_AMOUNT_KEY] = value; }
		}
	}
}
