/*
 * A read-only view of a purchase-alert JSON object. Each property looks up its key on every access
 * through the base optDouble or optBool, passing 0.0 or false as the default.
 */
namespace QuaviNex
{
	public class PurchaseAlert : PluginObjectBase
	{
		public PurchaseAlert( string json ) : base (json){}

		public double TotalAmount {
			get { return optDouble("totalAmount", 0.0); }
		}

		public double ThresholdAmount {
			get { return optDouble("thresholdAmount", 0.0); }
		}

		public double Price {
			get { return optDouble("price", 0.0); }
		}

		public bool AlertPurchase {
			get { return optBool("purchaseAlert", false); }
		}

		public bool DisplayAlert {
			get { return optBool("displayAlert", false); }
		}
	}
}
