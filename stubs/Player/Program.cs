// The start: does the Unity player's part. It sets the run-time settings, brings up the server stand-in on
// 127.0.0.1 (unless GAME_BASE_URL names a server), registers the scenes with their root components, loads
// "Boot" and runs the frame loop until Application.Quit, Ctrl-C or the frame limit given as the first argument; each
// ends as the Unity player's quit does (OnApplicationQuit, PlayerPrefs written).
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

	// The taps of a first start, each on its screen: agree to the terms, press start on the title, enter the name
	// (setting GAME_PLAYER_NAME), close the notice page and the login bonus.
	public const string NewPlayerTaps = "ConfirmEula:OnButtonConfirmEulaAgree Title:OnButtonTitleStart EnterName:={0}"
		+ " EnterName:OnButtonEnterNameApply Information:WebViewWindow.CloseURL LoginBonus:SceneConnect.OnButtonLoginBonus";

	// Then each footer tab and the menu once: Unit, Gacha, Shop, Friend, back Home, and the menu of the home page.
	public const string HomeTaps = "Home:OnPressTab1 Unit:OnPressTab2 Gacha:OnPressTab4 Shop:OnPressTab5 Friend:OnPressTab3"
		+ " Home:OnClickButtonMenu";

	public static void Configure()
	{
		for (int i = 0; i < TestSettings.GetLength(0); i++)
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable(TestSettings[i, 0])))
				Environment.SetEnvironmentVariable(TestSettings[i, 0], TestSettings[i, 1]);
		// The game's built-in resources (the Resources folders of the build) ship with the player.
		if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR")))
			Environment.SetEnvironmentVariable("GAME_RESOURCES_DIR", System.IO.Path.Combine(AppContext.BaseDirectory, "Resources"));
		EngineJson.Register();
	}

	// Scene name -> its manager, the target of the player's taps.
	public static readonly System.Collections.Generic.Dictionary<string, Type> Managers = new System.Collections.Generic.Dictionary<string, Type>();

	// Every scene also holds its NGUI camera.
	static void RegisterScene(string name, Type loader, params Type[] roots)
	{
		Managers[name] = roots[0];
		var all = new Type[roots.Length + 2];
		all[0] = loader;
		roots.CopyTo(all, 1);
		all[roots.Length + 1] = typeof(UICamera);
		PlayerLoop.RegisterScene(name, all);
	}

	public static void RegisterScenes()
	{
		Type loader = typeof(GlobalObjectLoader);
		RegisterScene("Boot", loader, typeof(BootManager), typeof(BannerManager), typeof(LoadingPanel));
		RegisterScene("VersionCheck", loader, typeof(SceneConnect), typeof(WebViewPrefabLoader), typeof(WebViewWindow));
		RegisterScene("SceneConnector", loader, typeof(SceneConnectManager));
		RegisterScene("NetSwitcher", loader, typeof(NetSwitcher));
		RegisterScene("Home", loader, typeof(HomeManager), typeof(MissionUIManager), typeof(ReferenceCountManager), typeof(HomeGachaResultIsNewChecker), typeof(EvoDetail), typeof(WebViewPrefabLoader), typeof(WebViewWindow), typeof(EulaManager));
		RegisterScene("Arena", loader, typeof(SceneManagerArena), typeof(HomeManagerArena));
		RegisterScene("HunterMission", loader, typeof(SceneHunterMission), typeof(HomeManagerHunterMission));
		RegisterScene("TreasureHunter", loader, typeof(SceneManagerTreasureHunter), typeof(HomeManagerTreasureHunter));
		RegisterScene("Gacha", loader, typeof(GachaScene));
		RegisterScene("Training", loader, typeof(SceneTraining));
		RegisterScene("Awakening", loader, typeof(SceneAwakening));
		RegisterScene("StoryEvent", loader, typeof(StoryEventPlayer));
		RegisterScene("Main", loader, typeof(Manager), typeof(EulaManager));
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
		PlayerLoop.SceneLoaded = (name, additive) => Console.WriteLine("[Player] scene " + name + (additive ? " loaded additively" : " loaded"));
		PlayerLoop.Paced = Environment.GetEnvironmentVariable("GAME_UNPACED") != "1";
		Console.CancelKeyPress += (s, e) => { e.Cancel = true; Application.Quit(); };
		Application.LoadLevel("Boot");
		PlayerTaps.Start(Environment.GetEnvironmentVariable("GAME_TAPS") ?? string.Format(NewPlayerTaps + " " + HomeTaps, Environment.GetEnvironmentVariable("GAME_PLAYER_NAME") ?? "Hunter"));
		int ran = PlayerLoop.Run(frames);
		Console.WriteLine("[Player] stopped after " + ran + " frames");
		if (server != null)
			server.Stop();
		return 0;
	}
}
