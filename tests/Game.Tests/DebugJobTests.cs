using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using Kayac.Lobi.SDK;
using UnityEngine;
using Xunit;

/// <summary>
/// The development build's debug screens, the autoplay bot's switches, and the ad, analytics and recording SDK calls
/// the game makes, each run from the start as a user runs it (or through the game's own screen script).
/// </summary>
public class DebugJobTests : ServerHost
{
	/// <summary>A user past the tutorial (who skipped it: StartProcess.Skipped) with equipment and no core stones, whose last
	/// play was on an earlier day (the next start gives the day's login bonus), the day's news read; its data folder.</summary>
	string PastTheTutorial()
	{
		string dir = Path.Combine(DataDir, "start");
		StartProcess.Skipped(dir, user =>
		{
			EquipmentJobTests.GiveHoldings(user);
			user["Dia"] = 0;
			user["LastLogin"] = "2000-01-01T00:00:00";
		});
		string prefs = Path.Combine(dir, "playerprefs.txt");
		File.WriteAllLines(prefs, File.ReadAllLines(prefs).Where(l => !l.Contains("\tLastLoginBonus\t") && !l.Contains("\tDAYLY_NEWS\t")));
		File.AppendAllText(prefs, "i\tDAYLY_NEWS\t" + DateTime.Now.ToString("yyyyMMdd") + "\n");
		return dir;
	}

	[Fact]
	public void DebugSceneSavesItsChoicesLoadsTheSceneOfEachButtonAndTheDebugButtonComesBack()
	{
		string dir = PastTheTutorial();
		string log = StartProcess.Run(dir, "debug-scene.txt", 0, "--scene", "DebugScene").Replace("\r", "");
		Assert.Contains("[screen] DebugScene\nDebugPanel", log);
		// The scene button named InitScene boots the game to the title; the persistent "debug" button returns; then
		// the title's and the town's buttons (the boot's managers up).
		Assert.Matches(new Regex(@"tap InitScene[\s\S]*\[screen\] TitleScene[\s\S]*gui ""debug"" \[tap\][\s\S]*tap debug[\s\S]*\[screen\] DebugScene\n[\s\S]*DebugPanel\n  CharaType popup=""hammer"" \[tap\]\n  Invincible toggle=on"), log);
		Assert.Matches(new Regex(@"tap TitleScene\n[\s\S]*\[screen\] TitleScene\n[\s\S]*tap TownScene\n[\s\S]*\[screen\] TownScene\n[\s\S]*Panel_TownMenu\n    btn_equip \[tap\]"), log);
		// Each test scene with its root controller.
		Assert.Matches(new Regex(@"\[screen\] ResolutionScene[\s\S]*ResolutionSceneManager\n  _backBtn \[tap\]"), log);
		Assert.Matches(new Regex(@"tap BattleSceneTest[\s\S]*\[screen\] BattleSceneTest"), log);
		Assert.Matches(new Regex(@"tap _showBtn[\s\S]*\[screen\] GachaScene[\s\S]*ShowGachaScene\n  _showBtn \[tap\]"), log);
		// The prototype menu opens test_option_menu under the header; its button opens the area page in its place; back shows
		// test_option_menu again.
		string[] menu = log.Split("[screen] MenuScene");
		Assert.Contains("baseUIRoot\n    header_panel\n      btn_back [tap]\n    test_option_menu\n      btn_next [tap]\n", menu[1]);
		Assert.Contains("header_panel\n      btn_back [tap]\n    aria_select_panel\n      btn_next [tap]\n", menu[2]);
		Assert.DoesNotContain("aria_select_panel", menu[3].Substring(0, menu[3].IndexOf("gui ")));
		Assert.Contains("header_panel\n      btn_back [tap]\n    test_option_menu\n      btn_next [tap]\n", menu[3]);
		// The skill-effect test's attack throws in its script: logged once, the loop and the input go on, and a release
		// build's exception callback opens no debug dialog.
		string effect = log.Substring(log.IndexOf("[input] tap EffectTestButton"));
		Assert.Single(Regex.Matches(effect, @"Exception: System.NullReferenceException[^\n]*\n   at EffectTestScene\."));
		Assert.Matches(new Regex(@"\[screen\] EffectTestScene[\s\S]*tap debug[\s\S]*\[screen\] DebugScene"), effect);
		Assert.DoesNotContain("Dialog_DebugMessage", effect);
		Assert.DoesNotContain("[bot]", log);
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
	public void TheBotStartedByItsSwitchesPlaysFromTheTitleIntoTheBattle()
	{
		string dir = PastTheTutorial();
		string prefs = Path.Combine(dir, "playerprefs.txt");
		string device = Regex.Match(File.ReadAllText(prefs), @"uuid_rel_0\t(\S+)").Groups[1].Value;
		// The bot goes back to the title whenever the Unix second is a multiple of 600: the run (about 90 s) starts clear
		// of that mark.
		long left = 600 - DateTimeOffset.UtcNow.ToUnixTimeSeconds() % 600;
		if (left < 150) Thread.Sleep(TimeSpan.FromSeconds(left + 1));

		string log = StartProcess.Run(dir, "debug-bot.txt", 0, "-uuid=bot-0001", "-battle=true");
		// The switches are read before the device signs in; the signed-in device keeps the payment SDK's uuid.
		Assert.True(log.IndexOf("[bot] on=True battle=True uuid=bot-0001") < log.IndexOf(">>>> [C# layer] initialize"), log);
		Assert.Matches(@"uuid_rel_0\t" + device + "\r?\n", File.ReadAllText(prefs));
		// The title's tap, the town, the map, and (no core stones, yet no warning for the bot) its battle.
		Assert.Matches(new Regex(@"tap TouchStart[\s\S]*\[bot\] playing in TownScene[\s\S]*\[bot\] playing in BattleMapScene[\s\S]*drag VirtualPad[\s\S]*\[bot\] playing in BattleScene[\s\S]*\[screen\] BattleScene"), log);
		// Walked into the enemy's sight, the player is met by it, and the bot (finding it by its tag) beats it with its own
		// attacks: the symbol's battle cleared, and the map again.
		Assert.StartsWith("BattleMapScene", log.Split("[screen] ")[^1]);
		Assert.Equal(1, (int)StartProcess.Skipper(dir)["SymbolClears"]["1001:1"]);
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
