using System;
using System.IO;
using System.Linq;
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
			string last = "";
			var end = DateTime.UtcNow.AddSeconds(100);
			int n = 0; bool gone = false;
			while (DateTime.UtcNow < end)
			{
				PlayerLoop.Frame();
				System.Threading.Thread.Sleep(15);
				if (++n % 60 == 0) { Input.SimulateTouch(Vector2.zero, TouchPhase.Began); PlayerLoop.Frame(); Input.SimulateTouch(Vector2.zero, TouchPhase.Ended); }
				string now = Application.loadedLevelName + " step " + PlayerPrefs.GetInt("tutorial_start_" + UuIdManager.instance?.uuid, -1)
					+ " tsm " + (UnityEngine.Object.FindObjectOfType<TutorialSceneManager>()?._step.ToString() ?? "-") + " ssm " + (UnityEngine.Object.FindObjectOfType<ScenarioSceneManager>()?._step.ToString() ?? "-")
					+ " fade " + string.Join(",", new[]{"_step","_fadeOutRoutine","_fadeInRoutine","_ColorTarget"}.Select(f => typeof(FadeManager).GetField(f, BindingFlags.NonPublic|BindingFlags.Instance|BindingFlags.Public)?.GetValue(FadeManager.instance)?.ToString() ?? "null")) + " black " + Panel_NowLoading_Anime_Black.isActive
					+ " cmd " + string.Join(",", UnityEngine.Object.FindObjectsOfType<CommandCompornent>().Where(c => c.enabled).Select(c => c.GetType().Name));
				if (now != last) { Console.WriteLine("[dev] " + now); last = now; }
				if (Application.loadedLevelName == "LoginBonusScene" && !gone) { gone = true; for (int k = 0; k < 200; k++) { PlayerLoop.Frame(); System.Threading.Thread.Sleep(10); } LoginBonusNewUI2.GoTownScene(); }
			}
			Console.WriteLine(InputScript.Screen());
		}
		finally { server.Stop(); }
	}
}
