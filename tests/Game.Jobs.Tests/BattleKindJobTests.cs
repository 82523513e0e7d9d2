using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The arena match in Main, started by its sortie's own connect types and fought with auto battle until its result
// reaches the server (a hunter mission's is fought in HunterMissionJobTests).
public class BattleKindJobTests
{
	static GlobalObject Go { get { return Client.Go; } }

	static HomeManager Home { get { return (HomeManager)Object.FindObjectOfType(typeof(HomeManager)); } }

	// Where the client stands, for a wait that runs out: the page, the battle phase and the last requests.
	static string Where()
	{
		lock (Client.ServerLog)
			return Go.transitMode + " " + QuestJobTests.Phase() + ": " + string.Join(" | ", Client.ServerLog.GetRange(Math.Max(0, Client.ServerLog.Count - 6), Math.Min(6, Client.ServerLog.Count)));
	}

	// The arena tab (OnClickButtonArena loads the arena and its top), its start tap (matching) and the confirm page's start tap
	// (ConnectTypeArenaStartBattle), the countdown to Main, auto battle, and the result page's end battle.
	[Fact]
	public void ArenaMatchInMainSendsTheResult()
	{
		Client.Boot();
		Setup.Server(a => a.bt = 5);
		Setup.Sync();
		HomeManager hm = Home;
		hm.SendMessage("OnClickButtonArena");
		Assert.True(Client.RunUntil(() => Go.transitMode == TransitMode.ArenaTop, 1200), Where());
		hm.hma.SendMessage("OnPressArenaOk", hm.hma.gameObject);
		Assert.True(Client.RunUntil(() => Go.transitMode == TransitMode.ArenaConfirm, 600), Where());
		hm.hma.SendMessage("OnPressArenaStart", hm.hma.gameObject);
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Deploy", 3000), Where());
		Assert.True(Client.Logged("arena/startbattle -> res 0"));
		Manager m = Manager.inctance;
		Assert.True(m.isArena);
		AutoBattle(m);
		Client.RunUntil(() => false, 70);
		m.SendMessage("OnPressStartButton", m.gameObject);
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "ArenaResult", 6000), Where());
		Client.RunUntil(() => false, 100);
		m.SendMessage("OnPressFullscreenTap");
		Assert.True(Client.RunUntil(() => Client.Logged("arena/endbattle"), 3000), Where());
		Assert.True(Client.Logged("arena/endbattle -> res 0"));
		Assert.True(Client.Logged("arena/endbattle win") || Client.Logged("arena/endbattle loss"));
		Assert.True(Client.RunUntil(() => Home != null && Go.net.isDone, 3000), Where());
	}

	// The auto battle tap, unless auto battle is already on from an earlier battle.
	internal static void AutoBattle(Manager m)
	{
		if (!(bool)typeof(Manager).GetField("isAutoBattle", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m))
			m.SendMessage("OnPressAutoBattle");
	}
}
