/*
 * Maps one build type to per-build settings: the app display name, the bundle identifier, the
 * define symbol, a build label, and the IDs and keys for the push, ad, game-platform and
 * crash-report services. Every switch-based property keys off buildType, which is fixed to release
 * here, so only the release branch of each switch runs. The same fixed value makes isDevelopBuild
 * and isStageBuild always false. When the singleton starts, it also reads build-time and revision
 * text from resources and shows it on the debug label overlay.
 */
using UnityEngine;

public class BuildEnvironment : SingletonExecInEditNoLateUpdate<BuildEnvironment>
{
	/// <summary>
	/// These are public static fields, not constants, so any code can reassign them at runtime;
	/// nothing in this class reads them.
	/// </summary>
	public static string	BUNDLE_VERSION		= "1.8.1";
	public static int		BUNDLE_VERSION_CODE	= 103;
	public static string	BUILD_NO			= "151";

	/// <summary>
	/// Joined into every Buildname after the database version, so changing it changes the label of
	/// every build type at once.
	/// </summary>
	private const string SIGNAL_VERSION = "58";

	private BuildType _BuildTypeLast;

	/// <summary>
	/// Hardwired to release, so every switch below resolves to its release case. Changing this one
	/// return value moves productName, bundleIdentifier, build_define, Buildname and all the
	/// service keys together.
	/// </summary>
	public static BuildType buildType { get{ return BuildType.release; }}

	public static bool isReleaseBuild { //本番ビルドか
		get{ return buildType==BuildType.release; }
	}

	/// <summary>
	/// True only for develop0 to develop3; with buildType fixed to release this is always false.
	/// </summary>
	public static bool isDevelopBuild { //開発用ビルドか
		get{ return
				buildType == BuildType.develop1
				|| buildType == BuildType.develop2
				|| buildType == BuildType.develop3
				|| buildType == BuildType.develop0;
		}
	}

	/// <summary>
	/// True only for stage0 to stage3; like isDevelopBuild, always false while buildType returns
	/// release.
	/// </summary>
	public static bool isStageBuild { //ステージングビルドか
		get{ return
				buildType == BuildType.stage1
				|| buildType == BuildType.stage2
				|| buildType == BuildType.stage3
				|| buildType == BuildType.stage0; }
	}

	/// <summary>
	/// Runs in a fixed order: build time first, then revision. The build_time label is added only
	/// when the resource loads, because a missing UnityEngine.Object converts to false. The
	/// revision label is added on every start.
	/// </summary>
	protected override void StartRun () {
		TextAsset timeText = (TextAsset)Resources.Load ( "build_time" );
		if (timeText) {
			DebFuncManager.instance.GUILabelAdd ("BuildTime = " + timeText.text );
		}

		DebFuncManager.instance.GUILabelAdd ("Rivision = " + GetRivisionTxt() );

	}

	/// <summary>
	/// Uses an as-cast, so a resource of another type gives null rather than throwing an
	/// InvalidCastException at the cast; StartRun calls this for its second label.
	/// </summary>
	string GetRivisionTxt() {
		TextAsset txtAsset = Resources.Load( "revision" ) as TextAsset;
		return txtAsset.text;
	}

	/// <summary>
	/// Empty override: the base class requires this hook, but the class has no per-frame work in
	/// edit mode.
	/// </summary>
	protected override void UpdateEdit () {
	}

	/// <summary>
	/// GameLiftライブラリ有効
	/// </summary>
	public static bool GameLibEnable{ get{ return true; } }

	// アプリ名
	public static string productName { //アプリ名
		get{
			// Each develop and stage type gets its own prefixed display name and release gets the
			// bare name; any value outside the nine cases returns null.
			switch( buildType ){
			case BuildType.develop0:	return "(開発0)Soul Arms";//ただ消して入れ直してもデータ引き継ぎできる用に当面維持
			case BuildType.develop1:	return "(青)Soul Arms";
			case BuildType.develop2:	return "(紫)Soul Arms";
			case BuildType.develop3:	return "(開発3)Soul Arms";
			case BuildType.stage0:		return "(黄緑)Soul Arms";
			case BuildType.stage1:		return "(白)Soul Arms";
			case BuildType.stage2:		return "(黄色)Soul Arms";
			case BuildType.stage3:		return "(水色)Soul Arms";
			case BuildType.release:		return "Soul Arms";
			default:
				return null;
			}
		}
	}


	//以下ビルドバージョンに合わせたキーマップ

	public static string bundleIdentifier {
		get{
			// All four stage types share one identifier, while each develop type has its own.
			// Because the platform treats one identifier as one app, installing any stage build
			// replaces another stage build on the same device. Only release uses a different
			// domain.
			switch( buildType ){
			case BuildType.develop0:	return "jp.sydabex.wm.dev0";//バンドルID
			case BuildType.develop1:	return "jp.sydabex.wm.dev1";
			case BuildType.develop2:	return "jp.sydabex.wm.dev2";
			case BuildType.develop3:	return "jp.sydabex.wm.dev3";
			case BuildType.stage0:
			case BuildType.stage1:
			case BuildType.stage2:
			case BuildType.stage3:		return "jp.sydabex.wm.stg";
			case BuildType.release:		return "net.obtebex.soularms";
			default:
				return null;
			}
		}
	}

	public static string Buildname {//ビルド名
		get{
			// Built from a type prefix, the database version and SIGNAL_VERSION. The develop types
			// all use plain "d", and the stage types add their digit. For example, stage1 with
			// database version 12 gives "s112-58". Only release appends
			// DownloadManager.distributionVersion.
			switch( buildType ){
			case BuildType.develop0:		return("d" + DatabaseHelper.GetDatabaseVersion () + "-"+SIGNAL_VERSION);
			case BuildType.develop1:		return("d" + DatabaseHelper.GetDatabaseVersion () + "-"+SIGNAL_VERSION);
			case BuildType.develop2:		return("d" + DatabaseHelper.GetDatabaseVersion () + "-"+SIGNAL_VERSION);
			case BuildType.develop3:		return("d" + DatabaseHelper.GetDatabaseVersion () + "-"+SIGNAL_VERSION);
			case BuildType.stage0:			return("s0" + DatabaseHelper.GetDatabaseVersion () + "-"+SIGNAL_VERSION);
			case BuildType.stage1:			return("s1" + DatabaseHelper.GetDatabaseVersion () + "-"+SIGNAL_VERSION);
			case BuildType.stage2:			return("s2" + DatabaseHelper.GetDatabaseVersion () + "-"+SIGNAL_VERSION);
			case BuildType.stage3:			return("s3" + DatabaseHelper.GetDatabaseVersion () + "-"+SIGNAL_VERSION);
			// The "\r\n" pair is removed before bare "\n". For example, with database version 12
			// and a distribution version of "3\r\n", the result is "r12-58-3". A lone "\r" with no
			// "\n" after it is left in place.
			case BuildType.release:			return ("r" + DatabaseHelper.GetDatabaseVersion () + "-"+SIGNAL_VERSION + "-" + DownloadManager.distributionVersion).Replace("\r\n",string.Empty).Replace("\n",string.Empty);
			default:
				return null;
			}
		}
	}

	// アセットバンドル名のプロフィックス

	public static string AssetBundlePrefix { //アセットバンドルプレフィックス
		// Returns the same prefix for every build type and does not consult buildType.
		get{
			return "rel/";
		}
	}

	public static string build_define{
		get{
			// Each of the nine types has its own symbol name, one-to-one; any other value gives
			// null.
			switch( buildType ){
			case BuildType.develop0:	return "BUILD_DEVELOP0";//ビルドサーバー
			case BuildType.develop1:	return "BUILD_DEVELOP1";//ビルドサーバー
			case BuildType.develop2:	return "BUILD_DEVELOP2";//ビルドサーバー
			case BuildType.develop3:	return "BUILD_DEVELOP3";//ビルドサーバー
			case BuildType.stage0:		return "BUILD_STAGE0";//ビルドサーバー
			case BuildType.stage1:		return "BUILD_STAGE1";//ビルドサーバー
			case BuildType.stage2:		return "BUILD_STAGE2";//ビルドサーバー
			case BuildType.stage3:		return "BUILD_STAGE3";//ビルドサーバー
			case BuildType.release:		return "BUILD_RELEASE";//ビルドサーバー
			default:
				return null;
			}
		}
	}

	/// <summary>
	/// プロジェクトナンバー
	/// </summary>
	public static string senderId { //プロジェクトナンバー
		get{
			// Stage0 and stage1 get the stage value, but stage2 and stage3 get the develop value.
			// GGSApplicationID below instead gives the stage value to all four stage types.
			switch( buildType ){
			case BuildType.develop0:	return "YOUR_SENDER_ID_DEV";
			case BuildType.develop1:	return "YOUR_SENDER_ID_DEV";
			case BuildType.develop2:	return "YOUR_SENDER_ID_DEV";
			case BuildType.develop3:	return "YOUR_SENDER_ID_DEV";
			case BuildType.stage0:		return "YOUR_SENDER_ID_STAGE";
			case BuildType.stage1:		return "YOUR_SENDER_ID_STAGE";
			case BuildType.stage2:		return "YOUR_SENDER_ID_DEV";
			case BuildType.stage3:		return "YOUR_SENDER_ID_DEV";
			case BuildType.release:		return "YOUR_SENDER_ID_RELEASE";
			default:
				return null;
			}
		}
	}

	/// <summary>
	/// TapJoy ID
	/// </summary>
	public static string tapJoyIdAndroid {
		get{
			// Stage types are split into two pairs: stage2 and stage3 use the A value, and stage0
			// and stage1 use the B value. The four TapJoy getters and both HockeyApp switches
			// repeat this split, so a given type reads matching IDs and keys.
			switch( buildType ){
			case BuildType.develop0:	return "YOUR_TAPJOY_ANDROID_ID_DEV";
			case BuildType.develop1:	return "YOUR_TAPJOY_ANDROID_ID_DEV";
			case BuildType.develop2:	return "YOUR_TAPJOY_ANDROID_ID_DEV";
			case BuildType.develop3:	return "YOUR_TAPJOY_ANDROID_ID_DEV";
			case BuildType.stage2:		return "YOUR_TAPJOY_ANDROID_ID_STAGE_A";
			case BuildType.stage3:		return "YOUR_TAPJOY_ANDROID_ID_STAGE_A";
			case BuildType.stage0:		return "YOUR_TAPJOY_ANDROID_ID_STAGE_B";
			case BuildType.stage1:		return "YOUR_TAPJOY_ANDROID_ID_STAGE_B";
			case BuildType.release:		return "YOUR_TAPJOY_ANDROID_ID_RELEASE";
			default:
				return null;
			}
		}
	}

	/// <summary>
	/// TapJoy Key
	/// </summary>
	public static string tapJoyKeyAndroid {
		get{
			// Pairs with tapJoyIdAndroid; both use the same A/B grouping, so each type gets the
			// key that matches its ID.
			switch( buildType ){
			case BuildType.develop0:	return "YOUR_TAPJOY_ANDROID_KEY_DEV";
			case BuildType.develop1:	return "YOUR_TAPJOY_ANDROID_KEY_DEV";
			case BuildType.develop2:	return "YOUR_TAPJOY_ANDROID_KEY_DEV";
			case BuildType.develop3:	return "YOUR_TAPJOY_ANDROID_KEY_DEV";
			case BuildType.stage2:		return "YOUR_TAPJOY_ANDROID_KEY_STAGE_A";
			case BuildType.stage3:		return "YOUR_TAPJOY_ANDROID_KEY_STAGE_A";
			case BuildType.stage0:		return "YOUR_TAPJOY_ANDROID_KEY_STAGE_B";
			case BuildType.stage1:		return "YOUR_TAPJOY_ANDROID_KEY_STAGE_B";
			case BuildType.release:		return "YOUR_TAPJOY_ANDROID_KEY_RELEASE";
			default:
				return null;
			}
		}
	}

	/// <summary>
	/// TapJoy ID
	/// </summary>
	public static string tapJoyIdIOS {
		get{
			// Same grouping as the Android ID switch, but it returns the iOS values.
			switch( buildType ){
			case BuildType.develop0:	return "YOUR_TAPJOY_IOS_ID_DEV";
			case BuildType.develop1:	return "YOUR_TAPJOY_IOS_ID_DEV";
			case BuildType.develop2:	return "YOUR_TAPJOY_IOS_ID_DEV";
			case BuildType.develop3:	return "YOUR_TAPJOY_IOS_ID_DEV";
			case BuildType.stage2:		return "YOUR_TAPJOY_IOS_ID_STAGE_A";
			case BuildType.stage3:		return "YOUR_TAPJOY_IOS_ID_STAGE_A";
			case BuildType.stage0:		return "YOUR_TAPJOY_IOS_ID_STAGE_B";
			case BuildType.stage1:		return "YOUR_TAPJOY_IOS_ID_STAGE_B";
			case BuildType.release:		return "YOUR_TAPJOY_IOS_ID_RELEASE";
			default:
				return null;
			}
		}
	}

	/// <summary>
	/// TapJoy Key
	/// </summary>
	public static string tapJoyKeyIOS {
		get{
			// Pairs with tapJoyIdIOS case by case, like the Android key and ID.
			switch( buildType ){
			case BuildType.develop0:	return "YOUR_TAPJOY_IOS_KEY_DEV";
			case BuildType.develop1:	return "YOUR_TAPJOY_IOS_KEY_DEV";
			case BuildType.develop2:	return "YOUR_TAPJOY_IOS_KEY_DEV";
			case BuildType.develop3:	return "YOUR_TAPJOY_IOS_KEY_DEV";
			case BuildType.stage2:		return "YOUR_TAPJOY_IOS_KEY_STAGE_A";
			case BuildType.stage3:		return "YOUR_TAPJOY_IOS_KEY_STAGE_A";
			case BuildType.stage0:		return "YOUR_TAPJOY_IOS_KEY_STAGE_B";
			case BuildType.stage1:		return "YOUR_TAPJOY_IOS_KEY_STAGE_B";
			case BuildType.release:		return "YOUR_TAPJOY_IOS_KEY_RELEASE";
			default:
				return null;
			}
		}
	}

	/// <summary>
	/// GREE GameLift App Id
	/// </summary>
	public static string GGLPApplicationId {
		get{
			// The develop types return "0". Stage2 and stage3 each have their own value, while
			// stage0 and stage1 share one.
			switch( buildType ){
			case BuildType.develop0:	return "0";
			case BuildType.develop1:	return "0";
			case BuildType.develop2:	return "0";
			case BuildType.develop3:	return "0";
			case BuildType.stage2:		return "YOUR_GGLP_APP_ID_STAGE2";
			case BuildType.stage3:		return "YOUR_GGLP_APP_ID_STAGE3";
			case BuildType.stage0:		return "YOUR_GGLP_APP_ID_STAGE";
			case BuildType.stage1:		return "YOUR_GGLP_APP_ID_STAGE";
			case BuildType.release:		return "YOUR_GGLP_APP_ID_RELEASE";
				
			default:
				return null;
			}
		}
	}
	
	/// <summary>
	/// GReeGameLift Application Secret
	/// </summary>
	public static string GGLPapplicationSecret {
		get{
			// Follows the same grouping as GGLPApplicationId, so each secret lines up with the
			// application ID returned for that type.
			switch( buildType ){
			case BuildType.develop0:	return "unused";
			case BuildType.develop1:	return "unused";
			case BuildType.develop2:	return "unused";
			case BuildType.develop3:	return "unused";
			case BuildType.stage2:		return "YOUR_GGLP_APP_SECRET_STAGE2";
			case BuildType.stage3:		return "YOUR_GGLP_APP_SECRET_STAGE3";
			case BuildType.stage0:		return "YOUR_GGLP_APP_SECRET_STAGE";
			case BuildType.stage1:		return "YOUR_GGLP_APP_SECRET_STAGE";
			case BuildType.release:		return "YOUR_GGLP_APP_SECRET_RELEASE";
			default:
				return null;
			}
		}
	}

	//要らなくなった
	public static string GGLXAppId {
		get{
			// Unlike the other switches, the default case here returns the stage value rather than
			// null, so an unlisted type still yields a string.
			switch( buildType ){
			case BuildType.develop0:	return "INVALID_X_APP_ID";
			case BuildType.develop1:	return "INVALID_X_APP_ID";
			case BuildType.develop2:	return "INVALID_X_APP_ID";
			case BuildType.develop3:	return "INVALID_X_APP_ID";
			case BuildType.stage0:		return "x-gree-game";
			case BuildType.stage1:		return "x-gree-game";
			case BuildType.stage2:		return "x-gree-game";//stageだけ前と同じのを利用させていただいている
			case BuildType.stage3:		return "x-gree-game";
			case BuildType.release:		return "YOUR_GGLX_APP_ID";
			default:
				return "x-gree-game";
			}
		}
	}

	/// <summary>
	/// GREE GameLift App Id
	/// </summary>
	public static string GGLMApplicationId {
		get{
			// Same case layout as GGLPApplicationId, but it returns the GGLM values.
			switch( buildType ){
			case BuildType.develop0:	return "0";
			case BuildType.develop1:	return "0";
			case BuildType.develop2:	return "0";
			case BuildType.develop3:	return "0";
			case BuildType.stage2:		return "YOUR_GGLM_APP_ID_STAGE2";
			case BuildType.stage3:		return "YOUR_GGLM_APP_ID_STAGE3";
			case BuildType.stage0:		return "YOUR_GGLM_APP_ID_STAGE";
			case BuildType.stage1:		return "YOUR_GGLM_APP_ID_STAGE";
			case BuildType.release:		return "YOUR_GGLM_APP_ID_RELEASE";
				
			default:
				return null;
			}
		}
	}
	
	/// <summary>
	/// GReeGameLift Application Secret
	/// </summary>
	public static string GGLMapplicationSecret {
		get{
			// Aligned with GGLMApplicationId case by case, the same way GGLPapplicationSecret
			// pairs with its ID.
			switch( buildType ){
			case BuildType.develop0:	return "unused";
			case BuildType.develop1:	return "unused";
			case BuildType.develop2:	return "unused";
			case BuildType.develop3:	return "unused";
			case BuildType.stage2:		return "YOUR_GGLM_APP_SECRET_STAGE2";
			case BuildType.stage3:		return "YOUR_GGLM_APP_SECRET_STAGE3";
			case BuildType.stage0:		return "YOUR_GGLM_APP_SECRET_STAGE";
			case BuildType.stage1:		return "YOUR_GGLM_APP_SECRET_STAGE";
			case BuildType.release:		return "YOUR_GGLM_APP_SECRET_RELEASE";
			default:
				return null;
			}
		}
	}

	/// <summary>
	/// GREE GamesPush有効
	/// </summary>
	public static bool GGSEnable{ get{ return true; } }
	/// <summary>
	/// 旧GamesPush有効
	/// </summary>
	public static bool GSEnable{ get{ return true; } }

	/// <summary>
	/// プロジェクトナンバー
	/// </summary>
	public static string GGSApplicationID {
		get{
			// All four stage types return the stage value here, unlike senderId, where stage2 and
			// stage3 fall back to the develop value.
			switch( buildType ){
			case BuildType.develop0:	return "YOUR_SENDER_ID_DEV";
			case BuildType.develop1:	return "YOUR_SENDER_ID_DEV";
			case BuildType.develop2:	return "YOUR_SENDER_ID_DEV";
			case BuildType.develop3:	return "YOUR_SENDER_ID_DEV";
			case BuildType.stage0:		return "YOUR_SENDER_ID_STAGE";
			case BuildType.stage1:		return "YOUR_SENDER_ID_STAGE";
			case BuildType.stage2:		return "YOUR_SENDER_ID_STAGE";//stageだけ前と同じのを利用させていただいている
			case BuildType.stage3:		return "YOUR_SENDER_ID_STAGE";
			case BuildType.release:		return "YOUR_SENDER_ID_RELEASE";
			default:
				return null;
			}
		}
	}

	public static string GGSClientID { //こちらはビルドバージョンに対してではなくて個人毎に変わるキー
		get{
			// The develop and release types return "0", and the four stage types return the fixed
			// token string "__CLIENTID__"; nothing in this class replaces that token.
			switch( buildType ){
			case BuildType.develop0:	return "0";
			case BuildType.develop1:	return "0";
			case BuildType.develop2:	return "0";
			case BuildType.develop3:	return "0";
			case BuildType.stage0:		return "__CLIENTID__";
			case BuildType.stage1:		return "__CLIENTID__";
			case BuildType.stage2:		return "__CLIENTID__";
			case BuildType.stage3:		return "__CLIENTID__";
			case BuildType.release:		return "0";
			default:
				return null;
			}
		}
	}

	/// <summary>
	/// HockeyAppのアプリID
	/// </summary>
	public static string HockeyAppAppID { get{
		// Uses the same A/B split of the stage types as the TapJoy getters, with one shared value
		// for all develop types.
		switch( buildType ){
			case BuildType.develop0:	return "YOUR_HOCKEYAPP_APP_ID_DEV";
			case BuildType.develop1:	return "YOUR_HOCKEYAPP_APP_ID_DEV";
			case BuildType.develop2:	return "YOUR_HOCKEYAPP_APP_ID_DEV";
			case BuildType.develop3:	return "YOUR_HOCKEYAPP_APP_ID_DEV";
			case BuildType.stage2:		return "YOUR_HOCKEYAPP_APP_ID_STAGE_A";
			case BuildType.stage3:		return "YOUR_HOCKEYAPP_APP_ID_STAGE_A";
			case BuildType.stage0:		return "YOUR_HOCKEYAPP_APP_ID_STAGE_B";
			case BuildType.stage1:		return "YOUR_HOCKEYAPP_APP_ID_STAGE_B";
			case BuildType.release:		return "YOUR_HOCKEYAPP_APP_ID_RELEASE";
			default:
				return null;
			}
		}
	}

	/// <summary>
	/// HockeyAppのパッケージID
	/// </summary>
	public static string HockeyAppPackageID {
		get {
			// Taken from CurrentBundleVersion rather than from this class's bundleIdentifier
			// switch, so it does not go through buildType here.
			return CurrentBundleVersion.bundleIdentifier;
		}
	}

	/// <summary>
	/// HockeyAppのシークレットキー
	/// </summary>
	public static string HockeyAppSecret { get{
		// Matches HockeyAppAppID case by case, so the app ID and the secret for each build type
		// stay paired.
		switch( buildType ){
			case BuildType.develop0:	return "YOUR_HOCKEYAPP_SECRET_DEV";
			case BuildType.develop1:	return "YOUR_HOCKEYAPP_SECRET_DEV";
			case BuildType.develop2:	return "YOUR_HOCKEYAPP_SECRET_DEV";
			case BuildType.develop3:	return "YOUR_HOCKEYAPP_SECRET_DEV";
			case BuildType.stage2:		return "YOUR_HOCKEYAPP_SECRET_STAGE_A";
			case BuildType.stage3:		return "YOUR_HOCKEYAPP_SECRET_STAGE_A";
			case BuildType.stage0:		return "YOUR_HOCKEYAPP_SECRET_STAGE_B";
			case BuildType.stage1:		return "YOUR_HOCKEYAPP_SECRET_STAGE_B";
			case BuildType.release:		return "YOUR_HOCKEYAPP_SECRET_RELEASE";
			default:
				return null;
			}
		}

	}
}
