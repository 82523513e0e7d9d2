using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Arena extras, from the arena top (ArenaJobTests.ArenaTop), each by the tap on its button to HomeManagerArena:
//  rewards     OnPressArenaReward -> PageArenaReward: the floors' rewards of the served arena list.
//  subjects    OnPressSubject -> PageArenaSubject: the subjects of the served arena list and their master data.
//  ranking     OnPressArenaRanking -> arena/ranking/all -> PageArenaRanking; OnPressRankingFriend ->
//              arena/ranking/friend; OnPressRankingHistory -> arena/ranking/record.
//  exhibition  on the ranking page, a row's exhibition button (ArenaRankingItem.OnClickExhibition) ->
//              ConnectTypeArenaExhibition (arena/getdeck) -> PageArenaConfirm as ArenaExhibition; its start ->
//              arena/startexhibition -> Main, fought to its end, back to the arena top.
public class ArenaExtraJobTests
{
	static GlobalObject Go { get { return Client.Go; } }

	static T[] Shown<T>() where T : Component
	{
		return Object.FindObjectsOfType(typeof(T)).Cast<T>().Where(c => c.gameObject.activeInHierarchy && c.transform.localScale == Vector3.one).ToArray();
	}

	[Fact]
	public void TheRewardPageShowsTheFloorsOfTheArenaList()
	{
		Client.Boot();
		ArenaJobTests.ArenaTop();
		Client.Tap<HomeManagerArena>("OnPressArenaReward");
		Client.Shows(TransitMode.ArenaReward);
		Client.RunUntil(() => Client.Home.hma.pageArenaReward.isOn && !Client.Home.hma.pageArenaReward.isOnChanged, 300);

		// the floor list the page scrolls through (its rows' place follows the scene's view height, which the blank scene lacks)
		var page = Client.Home.hma.pageArenaReward;
		var rewards = (ArenaRewardController)typeof(HomeManagerArena.PageArenaReward).GetField("arenaReward", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);
		var floors = (ArenaRewardFloor)rewards.CurrentReward;
		Assert.Equal(new[] { 1, 2, 3 }, floors.Rewards.Select(r => r.floor));
		Assert.Equal(new[] { "Novice", "Fighter", "Champion" }, floors.Rewards.Select(r => r.title));
		Assert.Equal(new[] { 0, 30, 60 }, floors.Points.Select(p => p.apt));
	}

	[Fact]
	public void TheSubjectPageShowsTheSubjectsOfTheArenaList()
	{
		Client.Boot();
		ArenaJobTests.ArenaTop();
		Client.Tap<HomeManagerArena>("OnPressSubject");
		Client.Shows(TransitMode.ArenaSubject);
		Client.RunUntil(() => Client.Home.hma.pageArenaSubject.isOn && !Client.Home.hma.pageArenaSubject.isOnChanged, 300);

		Assert.Equal("0/2", Client.Home.hma.ao.subjectClearLabel.text);
		var texts = Object.FindObjectsOfType(typeof(UILabel)).Cast<UILabel>().Select(l => l.text).ToList();
		Assert.Contains("Win one arena battle.", texts);
		Assert.Contains("Win three arena battles.", texts);
	}

	[Fact]
	public void TheRankingPageShowsTheFriendAndRecordRankings()
	{
		Client.Boot();
		ArenaJobTests.ArenaTop();
		Client.Tap<HomeManagerArena>("OnPressArenaRanking");
		Client.Shows(TransitMode.ArenaRanking);
		Client.Tap<HomeManagerArena>("OnPressRankingFriend");
		Client.Shows(TransitMode.ArenaRanking);
		Client.Tap<HomeManagerArena>("OnPressRankingHistory");
		Client.Shows(TransitMode.ArenaRanking);

		Assert.True(Client.Logged("arena/ranking/friend -> res 0"));
		Assert.True(Client.Logged("arena/ranking/record -> res 0"));
		Assert.Contains(Go.arenaRankingFriend[Go.arenaId], r => r.name == "Mira");
	}

	// The exhibition page shows the row's player with the deck the server holds for them; its start (OnPressArenaStart ->
	// ConnectTypeArenaStartExhibition -> arena/startexhibition) counts down to Main, the battle is fought with auto battle,
	// and the result's tap (ClearArena) takes the client back to the arena top, asked anew, with no result sent.
	[Fact]
	public void AnExhibitionWithARankedPlayersDeckIsFoughtInMain()
	{
		Client.Boot();
		ArenaJobTests.ArenaTop();
		Client.Tap<HomeManagerArena>("OnPressArenaRanking");
		Client.Shows(TransitMode.ArenaRanking);

		ArenaRankingItem row = Shown<ArenaRankingItem>().First(i => i.arenaRank != null && i.arenaRank.uid != Go.playerInfo.userId);
		Client.Tap(row.exhibitionButton.gameObject, "OnClickExhibition", row.gameObject);
		Client.Shows(TransitMode.ArenaExhibition);

		Assert.True(Client.Logged("arena/getdeck -> res 0"));
		Assert.True(Go.IsArenaExhibition());
		ResArenaOpponent opponent = Go.GetSelectedOpponent();
		Assert.Equal(row.arenaRank.oid, opponent.ouid);
		int units = Setup.Account(opponent.ouid).arenaDecks[Setup.Account(opponent.ouid).arenaCurDeck].Count(no => no != 0);
		Assert.Equal(units, opponent.units.Length);

		int tickets = Go.playerInfo.arenaTicket, sent = Client.ServerLog.Count;
		Client.Tap<HomeManagerArena>("OnPressArenaStart");
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Deploy", 3000), Go.transitMode + " " + QuestJobTests.Phase());
		Assert.True(Client.Logged("arena/startexhibition -> res 0"));
		Manager m = Manager.inctance;
		Assert.True(m.isArena);
		BattleKindJobTests.AutoBattle(m);
		Client.Tap(m.gameObject, "OnPressStartButton");
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "ArenaResult" && m.pressFullscreenTap.enabled, 6000), QuestJobTests.Phase());
		Client.Tap(m.gameObject, "OnPressFullscreenTap");
		Client.Shows(TransitMode.ArenaTop);
		lock (Client.ServerLog)
		{
			Assert.DoesNotContain(Client.ServerLog.Skip(sent), l => l.Contains("arena/endbattle") || l.Contains("arena/startbattle"));
			Assert.Contains(Client.ServerLog.Skip(sent), l => l.Contains("arena/info -> res 0"));
		}
		Assert.Equal(tickets, Go.playerInfo.arenaTicket);
	}
}
