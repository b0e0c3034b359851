using System;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The start as a whole, run as its own process twice on one data folder: the boot signs the device
/// in through the SDK, reaches the title, and the second run is the same user.
/// </summary>
public class BootTests : Host
{
	string RunStart()
	{
		var info = new ProcessStartInfo("dotnet")
		{
			RedirectStandardOutput = true,
			RedirectStandardError = true,
			WorkingDirectory = DataDir,
		};
		foreach (string arg in new[] { Path.Combine(AppContext.BaseDirectory, "Start.dll"), "--data", DataDir, "--frames", "900" })
			info.ArgumentList.Add(arg);
		using (Process process = Process.Start(info))
		{
			var error = process.StandardError.ReadToEndAsync();
			string output = process.StandardOutput.ReadToEnd();
			Assert.True(process.WaitForExit(120000));
			Assert.Equal(0, process.ExitCode);
			return output + error.Result;
		}
	}

	[Fact]
	public void TheDeviceSignsInReachesTheTitleAndIsTheSameUserOnTheNextRun()
	{
		string first = RunStart();
		string xuid = Regex.Match(first, @"queryXUserId#onSuccess[\s\S]*?>>> Authorize : (\d+)").Groups[1].Value;
		Assert.NotEqual("", xuid);
		Assert.Contains("scene TitleScene", first);

		string second = RunStart();
		Assert.Contains("scene TitleScene; user " + xuid + ",", second);
		Assert.DoesNotContain("Exception", second);
	}
}
