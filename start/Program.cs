// The start: launches the game-server stand-in, points the client at it and runs the player loop.
// Its own switches are --data DIR, --frames N, --input FILE and --scene NAME; the other arguments
// are the game's command line (Environment.GetCommandLineArgs).
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string data = Path.Combine(Environment.CurrentDirectory, "data");
		int frames = -1;
		string input = null;
		string scene = "InitScene";
		for (int i = 0; i + 1 < args.Length; i++)
		{
			if (args[i] == "--data") data = Path.GetFullPath(args[++i]);
			else if (args[i] == "--frames") frames = int.Parse(args[++i]);
			else if (args[i] == "--input") input = Path.GetFullPath(args[++i]);
			else if (args[i] == "--scene") scene = args[++i];
		}
		Directory.CreateDirectory(data);
		PlayerLoop.DataPath = data;
		Resources.Root = Path.Combine(AppContext.BaseDirectory, "Resources");
		_Debug.IsEnable = true; // the game's own log on standard output

		var server = new GameServer.Server(Path.Combine(data, "server"));
		// The payment service issues the user id (X-UID) that the game server knows the device by.
		server.UserIdOf = uuid => int.Parse(DeviceStandIn.DeviceState.XuidOf(uuid));
		server.Start();
		Environment.SetEnvironmentVariable("BUNDLE_PACKAGE_URL", server.BaseUrl);
		UnityEngine.Debug.Log("[start] game server at " + server.BaseUrl + ", data in " + data);

		DeviceStandIn.Device.Install();
		Boot.Register(server.BaseUrl);
		PlayerLoop.LoadFirstScene(scene);
		int exit = 0;
		int ran;
		if (input != null)
		{
			var script = new InputScript(File.ReadAllLines(input), frames);
			exit = script.Run();
			ran = script.Frames;
		}
		else ran = PlayerLoop.Run(frames);
		// The player closes: the scripts hear OnApplicationQuit and PlayerPrefs are written, as when the app quits.
		Application.Quit();
		PlayerLoop.Run(0);
		TUser user = UserDataManager.instance != null ? UserDataManagerBase.t_user : null;
		UnityEngine.Debug.Log("[start] ran " + ran + " frames; scene " + Application.loadedLevelName
			+ (user != null ? "; user " + user.id + ", tutorial " + user.tutorial : ""));
		server.Stop();
		return exit;
	}
}
