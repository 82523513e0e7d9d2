using System;
using System.Collections.Generic;
using System.IO;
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
