/*
 * Pairs an x_uid with an x_app_id. The values can be set directly, in which case the constructor
 * also mirrors them into mJsonData. They can also be decoded from JSON, or left as empty strings
 * by the parameterless constructor.
 */
using System.Collections;


namespace QuaviNex
{
	public class Xuid : PluginObjectBase
	{
		// xuid key
        private const string KEY_XUID = "x_uid";

        // xAppId key
        private const string KEY_XAPPID = "x_app_id";


		// param
        private string mXuid;

        private string mXAppId;

        /// <summary>
        /// Sets only the two fields to empty strings and does not create mJsonData.
        /// </summary>
        public Xuid()
        {
        	this.mXuid = string.Empty;
        	this.mXAppId = string.Empty;
        }
        /// <summary>
        /// Adding both keys keeps the JSON table consistent with the fields. A null argument is
        /// stored as a null value in both places.
        /// </summary>
        public Xuid(string xuid, string xappid)
        {
			this.mXuid = xuid;
			this.mXAppId = xappid;

			this.mJsonData = new Hashtable();
			this.mJsonData.Add(KEY_XUID, xuid);
			this.mJsonData.Add(KEY_XAPPID, xappid);
        }
        /// <summary>
        /// Missing or non-string keys give null fields. Text that is not a JSON object makes the
        /// indexer throw NullReferenceException.
        /// </summary>
        public Xuid(string json)
        {
	        this.mJsonData = GGLVendor.MiniJSON.JsonDecode(json) as Hashtable;
	        this.mXuid = this.mJsonData[KEY_XUID] as string;
	        this.mXAppId = this.mJsonData[KEY_XAPPID] as string;
        }

        public string getXuid() { return this.mXuid; }
        public string getXAppId() { return this.mXAppId; }
	}
}
