using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>The start run as its own process, as a user runs it: on a data folder, with an input script from Inputs/.</summary>
public static class StartProcess
{
	/// <summary>Runs the start and returns its output; fails unless it exits with the expected code.</summary>
	public static string Run(string dataDir, string input, int expectedExit = 0, params string[] args) => Run(dataDir, input, expectedExit, 300, args);

	/// <summary>Runs the start as above, waiting up to timeoutSeconds for it to exit (a run longer than the usual 300 s).</summary>
	public static string Run(string dataDir, string input, int expectedExit, int timeoutSeconds, params string[] args)
	{
		var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = dataDir };
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Start.dll"));
		info.ArgumentList.Add("--data");
		info.ArgumentList.Add(dataDir);
		if (input != null)
		{
			info.ArgumentList.Add("--input");
			info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Inputs", input));
		}
		foreach (string arg in args) info.ArgumentList.Add(arg);
		using (Process process = Process.Start(info))
		{
			var error = process.StandardError.ReadToEndAsync();
			string output = process.StandardOutput.ReadToEnd();
			Assert.True(process.WaitForExit(timeoutSeconds * 1000));
			string all = output + error.Result;
			Assert.True(expectedExit == process.ExitCode, "exit " + process.ExitCode + "\n" + all);
			return all;
		}
	}

	/// <summary>The skipped user's record as the server keeps it now (users.json in dataDir).</summary>
	public static JsonNode Skipper(string dataDir) => JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, "server", "users.json"))).AsObject()
		.Select(p => p.Value).Single(u => (string)u["Name"] == "Skipper");

	static string s_skippedDir;
	static DateTime s_skippedDay;

	/// <summary>The folder of the skip run, made again once the server's day (UTC) has changed since: a copy of another
	/// day's user would get the new day's login bonus and news first.</summary>
	static string SkippedUser()
	{
		lock (typeof(StartProcess))
		{
			while (s_skippedDir == null || s_skippedDay != DateTime.UtcNow.Date)
			{
				DateTime day = DateTime.UtcNow.Date;
				string dir = Path.Combine(Path.GetTempPath(), "game-tests-skipped-" + Guid.NewGuid().ToString("N"));
				TitleJobTests.InstalledBefore(dir);
				AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { Directory.Delete(dir, true); } catch (IOException) { } };
				Assert.Contains("tutorial 999", Run(dir, "new-user-skip.txt"));
				(s_skippedDir, s_skippedDay) = (dir, day);
			}
			return s_skippedDir;
		}
	}

	/// <summary>A user past the tutorial in dataDir: the new user who skipped it on a device the game was installed on
	/// before (new-user-skip.txt, run once a day and copied), then changed as given in the server's users.json (a test's setup
	/// between two runs). Returns the users.json path.</summary>
	public static string Skipped(string dataDir, Action<JsonObject> edit = null)
	{
		string skipped = SkippedUser();
		foreach (string file in Directory.GetFiles(skipped, "*", SearchOption.AllDirectories))
		{
			string to = Path.Combine(dataDir, Path.GetRelativePath(skipped, file));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(file, to, true);
		}
		string users = Path.Combine(dataDir, "server", "users.json");
		if (edit != null)
		{
			var record = JsonNode.Parse(File.ReadAllText(users)).AsObject();
			foreach (var user in record) edit(user.Value.AsObject());
			File.WriteAllText(users, record.ToJsonString());
		}
		return users;
	}
}
