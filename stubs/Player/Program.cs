// The start: does the Unity player's part. It sets the run-time settings, brings up the server stand-in on
// 127.0.0.1 (unless GAME_BASE_URL names a server), registers the scenes with their root components, loads
// "Boot" and runs the frame loop until Application.Quit or the frame limit given as the first argument.
using System;
using UnityEngine;

public static class Program
{
	// One test value of the right size for each key the client and the server stand-in share.
	public static readonly string[,] TestSettings =
	{
		{ "GAME_CRYPT_KEY", "TestCryptKey0016" },
		{ "GAME_CRYPT_IV", "TestCryptIv00016" },
		{ "GAME_PLAYER_INFO_KEY", "TestPlayerKey016" },
		{ "GAME_PLAYER_INFO_IV", "TestPlayerIv0016" },
	};

	public static void Configure()
	{
		for (int i = 0; i < TestSettings.GetLength(0); i++)
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(TestSettings[i, 0])))
				Environment.SetEnvironmentVariable(TestSettings[i, 0], TestSettings[i, 1]);
	}

	public static void RegisterScenes()
	{
		Type loader = typeof(GlobalObjectLoader);
		PlayerLoop.RegisterScene("Boot", loader, typeof(BootManager));
		PlayerLoop.RegisterScene("VersionCheck", loader, typeof(SceneConnect));
		PlayerLoop.RegisterScene("SceneConnector", loader, typeof(SceneConnectManager));
		PlayerLoop.RegisterScene("NetSwitcher", loader, typeof(NetSwitcher));
		PlayerLoop.RegisterScene("Home", loader, typeof(HomeManager));
		PlayerLoop.RegisterScene("Arena", loader, typeof(SceneManagerArena), typeof(HomeManagerArena));
		PlayerLoop.RegisterScene("HunterMission", loader, typeof(SceneHunterMission), typeof(HomeManagerHunterMission));
		PlayerLoop.RegisterScene("TreasureHunter", loader, typeof(SceneManagerTreasureHunter), typeof(HomeManagerTreasureHunter));
		PlayerLoop.RegisterScene("Gacha", loader, typeof(GachaScene));
		PlayerLoop.RegisterScene("Training", loader, typeof(SceneTraining));
		PlayerLoop.RegisterScene("Awakening", loader, typeof(SceneAwakening));
		PlayerLoop.RegisterScene("StoryEvent", loader, typeof(StoryEventPlayer));
		PlayerLoop.RegisterScene("Main", loader, typeof(Manager));
	}

	public static int Main(string[] args)
	{
		int frames = args.Length > 0 ? int.Parse(args[0]) : 0;
		Configure();
		GameServer.Server server = null;
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_BASE_URL")))
		{
			server = new GameServer.Server();
			server.Start(0);
			Environment.SetEnvironmentVariable("GAME_BASE_URL", server.ApiUrl);
			Console.WriteLine("[Player] server stand-in at " + server.ApiUrl);
		}
		RegisterScenes();
		Application.LoadLevel("Boot");
		int ran = PlayerLoop.Run(frames);
		Console.WriteLine("[Player] stopped after " + ran + " frames");
		if (server != null)
			server.Stop();
		return 0;
	}
}
