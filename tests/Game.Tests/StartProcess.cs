using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>The start run as its own process, as a user runs it: on a data folder, with an input script from Inputs/.</summary>
public static class StartProcess
{
	/// <summary>Runs the start and returns its output; fails unless it exits with the expected code.</summary>
	public static string Run(string dataDir, string input, int expectedExit = 0, params string[] args)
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
			Assert.True(process.WaitForExit(300000));
			string all = output + error.Result;
			Assert.True(expectedExit == process.ExitCode, "exit " + process.ExitCode + "\n" + all);
			return all;
		}
	}
}
