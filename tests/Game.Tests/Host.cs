using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps one world per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh world for each test: an empty data folder, the player loop reset, the device stand-in
/// installed. Tests derive from it.
/// </summary>
public abstract class Host : IDisposable
{
	protected readonly string DataDir;

	protected Host()
	{
		DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(DataDir);
		PlayerLoop.Reset();
		PlayerLoop.DataPath = DataDir;
		DeviceStandIn.Device.Install();
		// The game's local SQLite files (the NG list) stay open on their first folder for the life of the process.
		typeof(SQLiteController).GetField("sc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
	}

	/// <summary>Runs frames until the condition holds; fails after the given number of frames.</summary>
	protected static void RunUntil(Func<bool> condition, int maxFrames = 600)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (condition()) return;
			PlayerLoop.Frame();
		}
		Assert.True(condition(), "condition not reached in " + maxFrames + " frames");
	}

	/// <summary>Runs frames until the condition holds, waiting in real time too (HTTP replies come from another thread).</summary>
	protected static void RunUntilReal(Func<bool> condition, int seconds = 20)
	{
		DateTime end = DateTime.UtcNow.AddSeconds(seconds);
		while (!condition() && DateTime.UtcNow < end)
		{
			PlayerLoop.Frame();
			System.Threading.Thread.Sleep(2);
		}
		Assert.True(condition(), "condition not reached in " + seconds + " s");
	}

	public virtual void Dispose()
	{
		PlayerLoop.Reset();
		try { Directory.Delete(DataDir, true); } catch (IOException) { }
	}
}
