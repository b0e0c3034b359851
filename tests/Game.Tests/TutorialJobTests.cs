using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

/// <summary>
/// The tutorial as a user runs it after making the character: the start's scenes and the game's own managers,
/// against the game-server stand-in.
/// </summary>
public class TutorialJobTests : Host
{
	readonly ITestOutputHelper _out;
	public TutorialJobTests(ITestOutputHelper output) { _out = output; }

	GameServer.Server StartWorld(int tutorial)
	{
		var server = new GameServer.Server(Path.Combine(DataDir, "server")) { NewUserTutorial = tutorial };
		server.UserIdOf = uuid => int.Parse(DeviceStandIn.DeviceState.XuidOf(uuid));
		server.Start();
		Environment.SetEnvironmentVariable("BUNDLE_PACKAGE_URL", server.BaseUrl);
		_Debug.IsEnable = true;
		Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		PlayerPrefs.SetInt("agreement_confirm", 1);
		Boot.Register(server.BaseUrl);
		PlayerLoop.LoadFirstScene("InitScene");
		return server;
	}

	static void TapTitle()
	{
		var step = typeof(Title).GetField("_step", BindingFlags.NonPublic | BindingFlags.Instance);
		RunUntilReal(() => UnityEngine.Object.FindObjectOfType<Title>() is Title t && UserDataManager.ready && step.GetValue(t).ToString() == "start_active", 60);
		UnityEngine.Object.FindObjectOfType<Title>().PushScreen();
	}

	[Fact]
	public void Dev()
	{
		var server = StartWorld(1);
		try
		{
			TapTitle();
			RunUntilReal(() => false, 40);
		}
		finally { server.Stop(); }
	}
}
