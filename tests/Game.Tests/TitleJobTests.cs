using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The title, character creation, the tutorial skip and the login bonus, each run from the start as its own process
/// with an input script (Inputs/title-*.txt, new-user-skip.txt), as a user taps them.
/// </summary>
public class TitleJobTests : Host
{
	/// <summary>The last screen read-out of a run.</summary>
	static string LastScreen(string output) => output.Substring(output.LastIndexOf("[screen] "));

	/// <summary>The server's record of the one user of this data folder.</summary>
	JsonElement ServerUser()
	{
		using var doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(DataDir, "server", "users.json")));
		foreach (JsonProperty user in doc.RootElement.EnumerateObject()) return user.Value.Clone();
		throw new Xunit.Sdk.XunitException("no user on the server");
	}

	[Fact]
	public void TheTermsComeOnTheFirstRunOnlyAndTheTapGoesThroughTheDownloadToCharacterCreation()
	{
		string first = StartProcess.Run(DataDir, "title-first-run.txt");
		string terms = first.Substring(first.IndexOf("[screen] TitleScene"));
		Assert.Contains("dialog_body_agreement_confirm", terms.Substring(0, terms.IndexOf("[input] tap btn_agree")));
		// Once agreed, the Wi-Fi note (a picture and its OK).
		string wifi = terms.Substring(terms.IndexOf("[input] tap btn_agree"));
		Assert.Contains("lbl_btn_yes \"OK\"", wifi.Substring(wifi.IndexOf("dialogs:"), wifi.IndexOf("[input] tap btn_yes") - wifi.IndexOf("dialogs:")));
		Assert.Contains("_ProgressMsgLbl \"ファイルチェック中…\"", terms);
		Assert.Contains("_lbl_version \"Version: 1.8.1 (151)\"", terms);
		// The Wi-Fi note's timer closes the note alone, not the blank name's dialog opened after it.
		string blank = first.Substring(first.IndexOf("[input] tap btn_decide"));
		Assert.Contains("lbl_body \"名前を入力して下さい\\n\\n\"", blank.Substring(0, blank.IndexOf("[input] tap btn_yes")));
		Assert.StartsWith("[screen] CharaMakeScene", LastScreen(first));

		string next = StartProcess.Run(DataDir, "title-next-run.txt");
		Assert.DoesNotContain("dialog_body_agreement_confirm", next);
		string title = next.Substring(next.IndexOf("[screen] TitleScene"));
		Assert.DoesNotContain("dialogs:", title.Substring(0, title.IndexOf("[input] tap TouchStart")));
		int id = ServerUser().GetProperty("Id").GetInt32();
		Assert.Contains("_lbl_version \"Version: 1.8.1 (151)\\nUserID: " + id + "\"", next);
		Assert.StartsWith("[screen] CharaMakeScene", LastScreen(next));
	}

	[Fact]
	public void CharacterCreationRefusesABlankNameAndAnNgWordThenMakesTheCharacterAsChosen()
	{
		string output = StartProcess.Run(DataDir, "title-chara-make.txt");
		// After btn_female the preview loads the woman's atlases, with the chosen hair and face.
		string female = output.Substring(output.IndexOf("[input] tap btn_female"));
		female = female.Substring(0, female.IndexOf("[input] type input_name"));
		Assert.Contains("PlayerAtlas/hair/woman/h02/h02_Atlas", female);
		Assert.Contains("PlayerAtlas/face/woman/f03/f03_Atlas", female);
		Assert.DoesNotContain("/man/", female);
		// Spaces alone are no name: the game's own dialog, before any keyword check.
		string blank = output.Substring(output.IndexOf("[input] type input_name    "));
		blank = blank.Substring(0, blank.IndexOf("[input] type input_name Badshit"));
		Assert.Contains("lbl_body \"名前を入力して下さい\\n\\n\"", blank);
		Assert.DoesNotContain(">>> Filter", blank);
		string refused = output.Substring(output.IndexOf("[input] type input_name Badshit"));
		refused = refused.Substring(0, refused.IndexOf("[input] type input_name Alice"));
		Assert.Contains("lbl_title \"使用できない文字が含まれています\"", refused);
		string confirm = output.Substring(output.IndexOf("[input] type input_name Alice"));
		Assert.Matches(new Regex("lbl_Name \"Alice\"\\s+lbl_Sex \"女\"\\s+lbl_Face \"タイプ3\"\\s+lbl_Hair \"タイプ2\"\\s+lbl_Voice \"タイプ4\""), confirm);
		Assert.Contains("scene TutorialBattleScene", output);

		JsonElement user = ServerUser();
		Assert.Equal("Alice", user.GetProperty("Name").GetString());
		Assert.Equal((2, 2, 3, 4, 1, 0), (user.GetProperty("Gender").GetInt32(), user.GetProperty("Hair").GetInt32(), user.GetProperty("Face").GetInt32(),
			user.GetProperty("Voice").GetInt32(), user.GetProperty("Tutorial").GetInt32(), user.GetProperty("Skip").GetInt32()));
	}

	/// <summary>A device the game was installed on before: the game's marker folder on its external storage (where the
	/// tutorial skip is offered). Other jobs' tests call it before running new-user-skip.txt.</summary>
	public static void InstalledBefore(string dataDir) => Directory.CreateDirectory(Path.Combine(dataDir, "sdcard", BuildEnvironment.bundleIdentifier, "cache"));

	[Fact]
	public void ANewUserWhoSkipsTheTutorialGetsTheLoginBonusAndReachesTheTown()
	{
		InstalledBefore(DataDir);
		string output = StartProcess.Run(DataDir, "new-user-skip.txt");
		Assert.Contains("lbl_title \"チュートリアルのスキップ\"", output);
		string bonus = output.Substring(output.IndexOf("[screen] LoginBonusScene"));
		Assert.Matches(new Regex("itemName \"ゴールド\"\\s+itemNum \"x1000\""), bonus);
		// The first day's stamp pressed now, no other.
		Assert.Matches(new Regex("Stamp_Root_1\\s+Stamp_Anime sprite="), bonus);
		Assert.DoesNotContain("Stamp_Root_2", bonus);
		// The three-years story's end keeps the skipped status; the town's menu is shown.
		Assert.StartsWith("[screen] TownScene", LastScreen(output));
		Assert.Contains("Panel_TownMenu", LastScreen(output));
		Assert.DoesNotContain("dialogs:", LastScreen(output));

		JsonElement user = ServerUser();
		Assert.Equal((999, 1, 1), (user.GetProperty("Tutorial").GetInt32(), user.GetProperty("Skip").GetInt32(), user.GetProperty("LoginTimes").GetInt32()));
		Assert.Equal(1, user.GetProperty("Presents").GetArrayLength());
	}

	[Fact]
	public void ASecondRunTheSameDayGoesToTheTownWithNoStampAndALaterDayStampsTheSecondDay()
	{
		InstalledBefore(DataDir);
		StartProcess.Run(DataDir, "new-user-skip.txt");
		string again = StartProcess.Run(DataDir, "title-login-bonus-again.txt");
		Assert.DoesNotContain("LoginBonusScene", again);
		Assert.StartsWith("[screen] TownScene", LastScreen(again));
		Assert.DoesNotContain("dialogs:", LastScreen(again));
		JsonElement user = ServerUser();
		Assert.Equal(1, user.GetProperty("LoginTimes").GetInt32());
		Assert.Equal(1, user.GetProperty("Presents").GetArrayLength());

		// A later day (the server's last login and the device's last bonus day set back): the first day's stamp shown as
		// pressed before, the second day's pressed now.
		string users = Path.Combine(DataDir, "server", "users.json");
		File.WriteAllText(users, File.ReadAllText(users).Replace(user.GetProperty("LastLogin").GetRawText(), "\"2000-01-01T00:00:00\""));
		string prefs = Path.Combine(DataDir, "playerprefs.txt");
		File.WriteAllLines(prefs, File.ReadAllLines(prefs).Where(l => !l.Contains("\tLastLoginBonus\t")));
		string later = LastScreen(StartProcess.Run(DataDir, "title-login-bonus-next-day.txt"));
		Assert.StartsWith("[screen] LoginBonusScene", later);
		Assert.Matches(new Regex("Stamp_Root_1\\s+Stamp_Obj sprite=\\s+Stamp_Root_2\\s+Stamp_Anime sprite="), later);
		Assert.DoesNotContain("Stamp_Root_3", later);
		Assert.Equal(2, ServerUser().GetProperty("LoginTimes").GetInt32());
	}
}
