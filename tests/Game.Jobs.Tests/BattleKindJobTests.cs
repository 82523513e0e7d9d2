using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// The arena match in Main, started by its sortie's own connect types and fought with auto battle until its result
// reaches the server (a hunter mission's is fought in HunterMissionJobTests).
public class BattleKindJobTests
{
	static GlobalObject Go { get { return Client.Go; } }

	// Where the client stands, for a wait that runs out: the page, the battle phase and the last requests.
	static string Where()
	{
		lock (Client.ServerLog)
			return Go.transitMode + " " + QuestJobTests.Phase() + ": " + string.Join(" | ", Client.ServerLog.GetRange(Math.Max(0, Client.ServerLog.Count - 6), Math.Min(6, Client.ServerLog.Count)));
	}

	// The arena tab (OnClickButtonArena loads the arena and its top), its start tap (matching) and the confirm page's start tap
	// (ConnectTypeArenaStartBattle), the countdown to Main, auto battle, and the result's tap back to Home, whose arena result
	// page sends the end battle (ConnectTypeArenaEndBattle), counts the points up and, tapped through, returns to the top.
	[Fact]
	public void ArenaMatchInMainSendsTheResult()
	{
		Client.Boot();
		Setup.Server(a => a.bt = 5);
		Setup.Sync();
		ArenaJobTests.ArenaTop();
		Client.Tap<HomeManagerArena>("OnPressArenaOk");
		Client.Shows(TransitMode.ArenaConfirm);
		Client.Tap<HomeManagerArena>("OnPressArenaStart");
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Deploy", 3000), Where());
		Assert.True(Client.Logged("arena/startbattle -> res 0"));
		Manager m = Manager.inctance;
		Assert.True(m.isArena);
		AutoBattle(m);
		Client.Tap(m.gameObject, "OnPressStartButton");
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "ArenaResult" && m.pressFullscreenTap.enabled, 6000), Where());
		// The opponent's AI used its skill once its gauge was full, and the skill's attack hit one of the player's units.
		var opponents = (System.Collections.Generic.List<Defender>)typeof(Manager).GetField("opponents", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m);
		Assert.Contains(opponents, o => o.skillExecCount == 1 && o.attackList.IsAnySkill());
		Client.Tap(m.gameObject, "OnPressFullscreenTap");
		Assert.True(Client.RunUntil(() => Client.Logged("arena/endbattle"), 3000), Where());
		Assert.True(Client.Logged("arena/endbattle -> res 0"));
		Assert.True(Client.Logged("arena/endbattle " + (Go.arenaIsWin ? "win" : "loss")));
		Assert.True(Client.RunUntil(() =>
		{
			if (PlayerTaps.Idle() && Go.transitMode == TransitMode.ArenaResult)
				Client.Tap<HomeManagerArena>("OnPressArenaResultOk");
			return Go.transitMode == TransitMode.ArenaTop;
		}, 3000), Where());
		Client.Shows(TransitMode.ArenaTop);
		Setup.Server(a => Assert.Equal(a.apt, Go.arenaPoint));
	}

	// The auto battle tap, unless auto battle is already on from an earlier battle.
	internal static void AutoBattle(Manager m)
	{
		if (!(bool)typeof(Manager).GetField("isAutoBattle", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m))
			m.SendMessage("OnPressAutoBattle");
	}
}
