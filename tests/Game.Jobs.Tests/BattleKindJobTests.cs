using System;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The other battle kinds in Main: an arena match and a hunter mission, each started by its sortie's own
// connect types and fought with auto battle until its result reaches the server.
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

	// The first subdue mission's sortie from its confirm page (HomeManager.ConnectTypeHxMCreateToken(0), whose Finished starts
	// ConnectTypeHxMDungeonSneak) with the first helper, the battle won with auto battle, and the win's tap that sends
	// huntermission/clear.
	[Fact]
	public void HunterMissionWinInMainSendsTheClear()
	{
		Client.Boot();
		Client.Connect(() => Go.net.StartShop(AppNet.ShopType.Recover));
		Setup.Sync();
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartHelpers(Go.GetStageId(0, 0, 0, 0))));
		Go.ApplyHelpers(Go.net.resHelpers);
		Go.playerInfo.friend = new MemberInfo(Go.newUserList[0]);
		Go.playerInfo.friendInfo = Go.newUserList[0];
		Go.playerInfo.SetBattleType(BattleType.HxM);
		Go.dungeonTypeIndex = (int)HunterMissionType.Subdue;
		Go.dungeonIndex = 0;
		Go.stageIndex = 0;
		Start("ConnectTypeHxMCreateToken", 0);
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Deploy", 3000), Where());
		Assert.True(Client.Logged("huntermission/sneak/subdue -> res 0"));
		Manager m = Manager.inctance;
		AutoBattle(m);
		Client.RunUntil(() => false, 70);
		m.SendMessage("OnPressStartButton", m.gameObject);
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Resurrected", 6000), Where());
		Client.RunUntil(() => false, 100);
		m.SendMessage("OnPressNextButton");
		Assert.True(Client.RunUntil(() => Client.Logged("huntermission/clear"), 3000), Where());
		Assert.True(Client.Logged("huntermission/clear -> res 0"));
		Assert.True(Client.RunUntil(() => Home != null && Go.net.isDone, 3000), Where());
	}

	// The auto battle tap, unless auto battle is already on from an earlier battle.
	internal static void AutoBattle(Manager m)
	{
		if (!(bool)typeof(Manager).GetField("isAutoBattle", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(m))
			m.SendMessage("OnPressAutoBattle");
	}

	// HomeManager's own connect type, as the confirm page starts it.
	static void Start(string connectType, int arg)
	{
		Type type = typeof(HomeManager).GetNestedType(connectType, BindingFlags.NonPublic);
		Home.StartConnecting((HomeManager.ConnectTypeBase)Activator.CreateInstance(type, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { arg }, null));
	}
}
