/*
 * Adds nothing to MigrationVerifyResult; both constructors pass straight through to it.
 */
using GGLVendor;

namespace QuaviNex
{
	public class MigrationCodeVerifyResult : MigrationVerifyResult
	{	
		public MigrationCodeVerifyResult():base()
		{
		}
		
		public MigrationCodeVerifyResult(string json):base(json)
		{
		}
	}	
}
