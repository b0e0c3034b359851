using System;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Kayac.Lobi.SDK;
using UnityEngine;
using Xunit;

/// <summary>
/// The development build's debug screens, the autoplay bot's switches, and the ad, analytics and recording SDK calls
/// the game makes, each run from the start as a user runs it (or through the game's own screen script).
/// </summary>
public class DebugJobTests : ServerHost
{
	[Fact]
	public void DebugSceneSavesItsChoicesLoadsTheSceneOfAButtonAndTheDebugButtonComesBack()
	{
		string dir = Path.Combine(DataDir, "start");
		Directory.CreateDirectory(dir);
		string log = StartProcess.Run(dir, "debug-scene.txt", 0, "--scene", "DebugScene");
		Assert.Contains("[screen] DebugScene\nDebugPanel", log.Replace("\r", ""));
		// The scene button named InitScene boots the game to the title; the persistent "debug" button returns.
		Assert.Matches(new Regex(@"tap InitScene[\s\S]*\[screen\] TitleScene[\s\S]*gui ""debug"" \[tap\][\s\S]*tap debug[\s\S]*\[screen\] DebugScene[\s\S]*Invincible toggle=on"), log);
		Assert.Matches(new Regex(@"\[screen\] ResolutionScene[\s\S]*ResolutionSceneManager\n  _backBtn \[tap\]"), log.Replace("\r", ""));
		Assert.Matches(new Regex(@"tap BattleSceneTest[\s\S]*\[screen\] BattleSceneTest[\s\S]*scene DebugScene"), log);
		string prefs = File.ReadAllText(Path.Combine(dir, "playerprefs.txt"));
		Assert.Contains("CHARA_TYPE\t" + Array.IndexOf(Enum.GetNames(typeof(TestBattleScene.WeaponType)), "hammer"), prefs);
		Assert.Contains("INVINCIBLE_MODE\t1", prefs);
	}

	[Fact]
	public void TheGameTellsTapjoyAndAdjustAtFinalGoToGameWithItsValues()
	{
		string dir = Path.Combine(DataDir, "start");
		Directory.CreateDirectory(dir);
		string log = StartProcess.Run(dir, "debug-sdk-calls.txt");
		Assert.Contains("[HockeyApp] start appID=" + BuildEnvironment.HockeyAppAppID + " packageID=" + BuildEnvironment.HockeyAppPackageID + " serverURL= exceptionLogging=False", log);
		Assert.Contains("[Adjust] start appToken=YOUR_ADJUST_APP_TOKEN environment=Production attributionDelegate=True", log);
		string afterTap = log.Substring(log.IndexOf("[input] tap TouchStart", StringComparison.Ordinal));
		Assert.Contains("[Tapjoy] Connect " + BuildEnvironment.tapJoyKeyAndroid, afterTap);
		Assert.Contains("[Adjust] trackEvent ADJUST_EVENT_TOKEN", afterTap);
		// The cohort: the signed-in user's id and level once Tapjoy is connected.
		string user = Regex.Match(log, @"\[start\] ran \d+ frames; scene \w+; user (\d+)").Groups[1].Value;
		Assert.Contains("[Tapjoy] SetUserID " + user + "\n", log.Replace("\r", ""));
		Assert.Contains("[Tapjoy] SetUserLevel 1", log);
	}

	[Fact]
	public void TheBotIsTurnedOnByItsCommandLineSwitches()
	{
		string dir = Path.Combine(DataDir, "start");
		Directory.CreateDirectory(dir);
		string log = StartProcess.Run(dir, null, 0, "--frames", "300", "-uuid=bot-0001", "-battle=true", "-chatoff=true");
		Assert.Contains("[bot] on=True battle=True uuid=bot-0001", log);
		Assert.DoesNotContain("[bot]", StartProcess.Run(dir, null, 0, "--frames", "120", "-battle=true"));
	}

	[Fact]
	public void TheRecordingShareSignsUpWithTheServersEncryptedIdAndLogsThePlay()
	{
		// The town menu's community button (OnClickCommunity): no one is signed in to the recording service, so the play
		// log and the encrypted external id are fetched and sign-up is asked with them and the player's name.
		var menu = new GameObject("Panel_TownMenu");
		menu.SetActive(false);
		var panel = menu.AddComponent<Panel_TownMenu>();
		typeof(Panel_TownMenu).GetMethod("OnClickCommunity", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, null);
		RunUntilReal(() => LobiCoreBridge.calls.Exists(c => c.StartsWith("SignupWithBaseName")));
		string first = UserDataManager.encryptedExternalID, firstIv = UserDataManager.IV;
		Assert.Equal(16, Convert.FromBase64String(firstIv).Length);
		Assert.Contains("SignupWithBaseName Panel_TownMenu.OnCompleteSignupWithBaseName baseName=" + UserDataManagerBase.t_user.name
			+ " encryptedExternalId=" + first + " iv=" + firstIv, LobiCoreBridge.calls);
		Assert.Equal("IsSignedIn", LobiCoreBridge.calls[0]);
		Settle();

		// A second share: a fresh IV, so the id is encrypted anew; the sign-up's error reply binds nothing.
		LobiCoreBridge.calls.Clear();
		typeof(Panel_TownMenu).GetMethod("OnClickCommunity", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(panel, null);
		RunUntilReal(() => LobiCoreBridge.calls.Exists(c => c.StartsWith("SignupWithBaseName")));
		Assert.NotEqual(firstIv, UserDataManager.IV);
		Assert.NotEqual(first, UserDataManager.encryptedExternalID);
		for (int i = 0; i < 10; i++) PlayerLoop.Frame();
		Assert.DoesNotContain("IsBoundWithLobiAccount", LobiCoreBridge.calls);
	}
}
