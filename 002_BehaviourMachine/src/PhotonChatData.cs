/// <summary>
/// Picks the chat application ID for the current BuildEnvironment.buildType. The four develop types
/// share one ID, the stage types map to the stage IDs, and release has its own. Any other build
/// type yields null, so callers must handle a missing ID.
/// </summary>
public class PhotonChatData
{
	private const string DEVELOP_CHAT_APP_ID	= "YOUR_DEVELOP_CHAT_APP_ID";
	private const string STAGE1_CHAT_APP_ID		= "YOUR_STAGE1_CHAT_APP_ID";
	private const string STAGE2_CHAT_APP_ID		= "YOUR_STAGE2_CHAT_APP_ID";
	private const string RELEASE_CHAT_APP_ID	= "YOUR_RELEASE_CHAT_APP_ID";

	public static string ChatAppID {
		get {
			switch(BuildEnvironment.buildType) {
			case BuildType.develop0 :
			case BuildType.develop1 :
			case BuildType.develop2 :
			case BuildType.develop3 :
				return DEVELOP_CHAT_APP_ID;
			case BuildType.stage0 :
			case BuildType.stage1 :
				return STAGE2_CHAT_APP_ID;
			case BuildType.stage2 :
			case BuildType.stage3 :
				return STAGE1_CHAT_APP_ID;
			case BuildType.release :
				return RELEASE_CHAT_APP_ID;
			default :
				return null;
			}
		}
	}
}
