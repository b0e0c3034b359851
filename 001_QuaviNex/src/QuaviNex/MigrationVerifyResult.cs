/*
 * Holds the outcome of a migration verification. The string constructor parses a JSON object once,
 * copies migration_token, src_uuid and src_x_uid into fields, and builds a Balance from the same
 * full text; the read-only properties return these values. The parameterless constructor leaves
 * every field null.
 */
using System;
using System.Collections;
using GGLVendor;

namespace QuaviNex
{
	public class MigrationVerifyResult : PluginObjectBase
	{	
		protected string mMigrationToken;
		protected string mSourceUUID;
		protected string mSourceXUID;
		protected Balance mBalance;

		protected static string KEY_MIGRATION_TOKEN     = "migration_token"; 
		protected static string KEY_SOURCE_UUID         = "src_uuid";
		protected static string KEY_SOURCE_XUID		    = "src_x_uid";
	
		public MigrationVerifyResult ()
		{
		}

		public MigrationVerifyResult (string json)
		{
			// Text that does not decode to a Hashtable leaves mJsonData null, and the next lookup
			// throws; a missing key only yields null.
			mJsonData = GGLVendor.MiniJSON.JsonDecode(json) as Hashtable;
			
			// Token
			mMigrationToken = mJsonData[KEY_MIGRATION_TOKEN] as string;

			// UUID
			mSourceUUID = mJsonData[KEY_SOURCE_UUID] as string;

			// X-UID
			mSourceXUID = mJsonData[KEY_SOURCE_XUID] as string;

			// Balance
			mBalance = new Balance(json);
		}

		//--------------------------------------------------------------------------
		//
		// accessor
		//
		//--------------------------------------------------------------------------
		public String migrationToken{
			get{
				return mMigrationToken;
			}
		}

		public string sourceUUID{
			get{
				return mSourceUUID;
			}
		}

		public string sourceXUID{
			get{
				return mSourceXUID;
			}
		}

		public Balance balance{
			get{
				return mBalance;
			}
		}
	}
}
