using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

// One client for the whole run, as the Player starts it: the server stand-in in-process, the scenes registered,
// "Boot" loaded and the first-start taps, run at 30 frames a second until Home is loaded. The engine's statics are
// shared, so the job tests run one at a time, each going on from where the client stands.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Client
{
	public static readonly List<string> ServerLog = new List<string>();
	public static GameServer.Server Server;
	static bool started;

	public static GlobalObject Go { get { return GlobalObject.instance; } }

	public static void Boot()
	{
		if (started)
			return;
		started = true;
		string dir = Path.Combine(Path.GetTempPath(), "game-jobs-" + Environment.ProcessId);
		Directory.CreateDirectory(dir);
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
		Program.Configure();
		Server = new GameServer.Server();
		Server.Log = line => { lock (ServerLog) ServerLog.Add(line); };
		Server.Start(0);
		Environment.SetEnvironmentVariable("GAME_BASE_URL", Server.ApiUrl);
		Program.RegisterScenes();
		Application.LoadLevel("Boot");
		PlayerTaps.Start(string.Format(Program.NewPlayerTaps, "Mira"));
		RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(HomeManager)) != null, 1500, true);
		// Gems come only from clears and purchases; the jobs that spend them (continue, refills, unlocks) share one stock.
		Setup.Server(a => a.jewel = 1000);
		Setup.Sync();
	}

	// Runs frames until done() holds or maxFrames have passed; paced frames keep the 30 a second the taps count on.
	public static bool RunUntil(Func<bool> done, int maxFrames, bool paced = false)
	{
		for (int i = 0; i < maxFrames; i++)
		{
			if (done())
				return true;
			PlayerLoop.Tick();
			Thread.Sleep(paced ? (int)(PlayerLoop.FrameTime * 1000) : 1);
		}
		return done();
	}

	// Sends a request the way a page's connect type does and runs frames until the answer is handled.
	public static AppNet.Phase Connect(Action start)
	{
		start();
		RunUntil(() => Go.net.isDone && (Go.net.phase == AppNet.Phase.Finished || Go.net.phase == AppNet.Phase.Error), 3000);
		return Go.net.phase;
	}

	public static bool Logged(string text)
	{
		lock (ServerLog) return ServerLog.Exists(l => l.Contains(text));
	}
}

// Test setup: arranges the player's state on the server stand-in (what only battles or the store would give), adds units
// through the game's own debug path, and reloads the player data as ConnectTypeGetPlayerData does.
static class Setup
{
	public static void Server(Action<GameServer.Account> change)
	{
		const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
		object api = typeof(GameServer.Server).GetField("api", flags).GetValue(Client.Server);
		var state = (GameServer.State)api.GetType().GetField("st", flags).GetValue(api);
		change(state.accounts[Client.Go.net.userId]);
	}

	public static void Sync()
	{
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartGetPlayerData()));
		Client.Go.ApplyPlayerData(Client.Go.net.resGetPlayerData);
	}

	// Adds count new units of a kind and returns their numbers.
	public static List<int> Units(int unitId, int count)
	{
		var added = new List<int>();
		for (int i = 0; i < count; i++)
		{
			int last = 0;
			Server(a => last = a.units.Count == 0 ? 0 : a.units.Max(u => u.no));
			Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Client.Go.net.StartDebug("addUnit",
				new Dictionary<string, string> { { "unitId", unitId.ToString() } })));
			Server(a => added.Add(a.units.Where(u => u.no > last && u.uid == unitId).Max(u => u.no)));
		}
		return added;
	}

	// The number of a unit of that kind the player holds.
	public static int Unit(int unitId)
	{
		int no = 0;
		Server(a => no = a.units.First(u => u.uid == unitId).no);
		return no;
	}
}
