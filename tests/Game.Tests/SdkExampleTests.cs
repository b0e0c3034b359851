/*
 * Runs the SDK example as a separate dotnet process and passes it DataDir as its one argument. The
 * test waits up to two minutes for the process to exit with code 0. It then checks standard output
 * for one reply line per SDK call: which calls succeed, which fail and with which error codes, and
 * how the text filter rates a polite phrase and an abusive one.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

/// <summary>The SDK's example (001_QuaviNex/Example) run as its own process: each call's reply on the device stand-in.</summary>
public class SdkExampleTests : Host
{
	[Fact]
	public void TheExampleCallsEachSdkCallAndTheStoreRefusesTheOrderAndTheFilterCatchesTheNgText()
	{
		var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
		info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "QuaviNexExample.dll"));
		info.ArgumentList.Add(DataDir);
		string output;
		using (Process process = Process.Start(info))
		{
			// Standard error is drained asynchronously while standard output is read to the end.
			// This matters because if either pipe's buffer filled while nobody read it, the child
			// would block and ReadToEnd would never return.
			var error = process.StandardError.ReadToEndAsync();
			output = process.StandardOutput.ReadToEnd();
			// The timeout is 120000 ms, or two minutes. A false result fails the test instead of
			// hanging it.
			Assert.True(process.WaitForExit(120000));
			// On a non-zero exit, the failure message carries both streams so the example's own
			// log shows why it failed.
			Assert.True(process.ExitCode == 0, output + error.Result);
		}
		Assert.Contains("[example] Payment.authorize -> authorized", output);
		Assert.Contains("[example] Payment.verifyAge -> group 3", output);
		Assert.Contains("[example] Payment.queryOrder(product) -> failed 17100", output);
		Assert.Contains("[example] Payment.submit -> failed 17100", output);
		Assert.Contains("[example] Payment.queryUnfinishedOrder -> failed 17000", output);
		Assert.Contains("[example] Payment.queryBalance -> charge 0, free 0, total 0", output);
		Assert.Contains("[example] Payment.verifyMigrationCode (wrong password) -> failed 7004", output);
		Assert.Contains("[example] Service.Filter(\"よろしくお願いします\") -> OK", output);
		Assert.Contains("[example] Service.Filter(\"死ね\") -> BLACK", output);
		// Guards against any call whose reply never arrived.
		Assert.DoesNotContain("-> no reply", output);
	}
}
