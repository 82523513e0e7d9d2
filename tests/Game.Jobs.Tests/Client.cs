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
// The classes run in the order of their names, so that each run goes the same way.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("ClassesByName", "Game.Jobs.Tests")]

public class ClassesByName : ITestCollectionOrderer
{
	public IEnumerable<Xunit.Abstractions.ITestCollection> OrderTestCollections(IEnumerable<Xunit.Abstractions.ITestCollection> collections)
	{
		return collections.OrderBy(c => c.DisplayName, StringComparer.Ordinal);
	}
}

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
		FullInstall();
		Server = new GameServer.Server();
		Server.Log = line => { lock (ServerLog) ServerLog.Add(line); };
		Server.Start(0);
		Environment.SetEnvironmentVariable("GAME_BASE_URL", Server.ApiUrl);
		Program.RegisterScenes();
		Application.LoadLevel("Boot");
		PlayerTaps.Start(string.Format(Program.NewPlayerTaps, "Mira"));
		Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(HomeManager)) != null, 3000), "no Home after\n" + LastRequests());
		// Gems come only from clears and purchases; the jobs that spend them (continue, refills, unlocks) share one stock.
		Setup.Server(a => a.jewel = 1000);
		Setup.Sync();
	}

	// A start takes the bundle cache for lost when it holds under 10 MB with space free (LocalFile.Version.IntegrityCheck),
	// and then drops its version record and a battle's milestone. A full install holds the game's art bundles, well over
	// that; the served data are a few kB and the art is blank, so the device's cache is given a full install's size
	// (again after a test cleaned the cache, as the user delete does).
	public static void FullInstall()
	{
		string art = Path.Combine(Environment.GetEnvironmentVariable("GAME_DATA_DIR"), "Caching", "art");
		Directory.CreateDirectory(art);
		using (var file = File.Create(Path.Combine(art, "bundles")))
			file.SetLength(16 * 1024 * 1024);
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

	public static bool Logged(string text)
	{
		lock (ServerLog) return ServerLog.Exists(l => l.Contains(text));
	}

	// The last requests the server stand-in answered, for a failure's message.
	static string LastRequests()
	{
		lock (ServerLog) return string.Join("\n", ServerLog.Where(l => !l.Contains(" GET ")).Skip(Math.Max(0, ServerLog.Count(l => !l.Contains(" GET ")) - 6)));
	}

	public static HomeManager Home { get { return CYSAREX.Singleton<HomeManager>.Instance; } }

	// The user's tap on a button: the click reaches the button, whose UIButtonMessage sends its message to its target (the
	// button itself unless named) with the button, as NGUI does. The scene's button messages are not in the repo, so the
	// message and target are given here as the scene would hold them. A button is tapped once it is shown, and a frame
	// after the last tap at the soonest, as the player's touches reach the screen once a frame.
	public static void Tap(GameObject button, string message, GameObject target = null)
	{
		PlayerLoop.Tick();
		Assert.True(RunUntil(() => PlayerTaps.Idle() && button.activeInHierarchy, 1500), "the screen takes no tap at " + Go.transitMode + ", after\n" + LastRequests());
		UIButtonMessage send = button.AddComponent<UIButtonMessage>();
		send.target = target != null ? target : button;
		send.functionName = message;
		button.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		UnityEngine.Object.Destroy(send);
	}

	// A tap on a button of Home, whose message goes to HomeManager.
	public static void Tap(string message)
	{
		var button = new GameObject("Button");
		Tap(button, message, Home.gameObject);
		UnityEngine.Object.Destroy(button);
	}

	// A tap on a button of a sub-screen (the arena, hunter mission or treasure hunter scene) whose message goes to its manager.
	public static void Tap<T>(string message) where T : Component
	{
		var button = new GameObject("Button");
		Tap(button, message, ((T)UnityEngine.Object.FindObjectOfType(typeof(T))).gameObject);
		UnityEngine.Object.Destroy(button);
	}

	// Runs frames until the page of that mode is shown and the screen takes a tap again.
	public static void Shows(TransitMode mode)
	{
		RunUntil(() => PlayerTaps.Shown(mode.ToString()) && PlayerTaps.Idle(), 1500);
		Assert.True(Go.transitMode == mode && PlayerTaps.Idle(), "shown " + Go.transitMode + " for " + mode + ", after\n" + LastRequests());
	}
}

// Test setup: arranges the player's state on the server stand-in (what only battles or the store would give, units
// included), and reloads the player data as ConnectTypeGetPlayerData does.
static class Setup
{
	static GameServer.State State
	{
		get
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
			object api = typeof(GameServer.Server).GetField("api", flags).GetValue(Client.Server);
			return (GameServer.State)api.GetType().GetField("st", flags).GetValue(api);
		}
	}

	// The master data the server stand-in serves from, as a test changes it for one battle (e.g. a floor's enemy set).
	public static GameServer.Master Master
	{
		get
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
			object api = typeof(GameServer.Server).GetField("api", flags).GetValue(Client.Server);
			return (GameServer.Master)api.GetType().GetField("m", flags).GetValue(api);
		}
	}

	public static void Server(Action<GameServer.Account> change)
	{
		change(State.accounts[Client.Go.net.userId]);
	}

	// Another account on the server stand-in.
	public static GameServer.Account Account(int uid)
	{
		return State.ByUid(uid);
	}

	// Home's own reload: HomeManager fetches the player data again (ConnectTypeGetPlayerData) at the next page it
	// opens while it waits for it; here the footer's Home tab.
	public static void Sync()
	{
		Client.Home.SetConnectWaitStatus(HomeManager.ConnectWaitStatus.PlayerInfo);
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
		Assert.False(Client.Home.IsConnectWaitStatus(HomeManager.ConnectWaitStatus.PlayerInfo));
	}

	// Adds count new units of a kind on the server and returns their numbers.
	public static List<int> Units(int unitId, int count)
	{
		var added = new List<int>();
		Server(a => { for (int i = 0; i < count; i++) added.Add(a.AddUnit(unitId, 1).no); });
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

// The effect scenes (Gacha, Training, Awakening) play over Home once a draw or a mix is answered; the page waits for the
// scene to hand back. The user's tap on the scene's skip button sends its message to the scene's manager, once the page
// has started the effect (given it the callback that hands back).
static class Effects
{
	public static void Skip<T>(string message) where T : EffectSceneBase<T>
	{
		FieldInfo callback = typeof(EffectSceneBase<T>).GetField("m_callback", BindingFlags.Instance | BindingFlags.NonPublic);
		Assert.True(Client.RunUntil(() => CYSAREX.Singleton<T>.IsExist() && callback.GetValue(CYSAREX.Singleton<T>.Instance) != null, 1500),
			typeof(T).Name + " did not start its effect");
		Client.Tap<T>(message);
	}
}
