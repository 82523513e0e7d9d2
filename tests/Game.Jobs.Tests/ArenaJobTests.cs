using System.Linq;
using Xunit;

// Arena: the top, matching and the battle start (a ticket spent), the battle end (points applied) and the ranking.
// Each starts with the Home category button OnClickButtonArena -> PageArenaLoading -> the Arena scene, whose
// HomeManagerArena.StartArenaTop sends ConnectTypeArenaInfo -> Finished -> PageArenaTop; then the top's buttons, sent to
// HomeManagerArena:
//  matching    OnPressArenaOk -> ConnectTypeArenaMatching -> Finished -> PageArenaConfirm (no ticket: the ticket shop);
//              OnPressArenaStart -> ConnectTypeArenaStartBattle -> Finished -> the battle start, then Main. The battle
//              and its end (PageArenaResult -> ConnectTypeArenaEndBattle) are played in Main.
//  ranking     OnPressArenaRanking -> ArenaApi -> ConnectTypeArenaRankingAll -> Finished -> PageArenaRanking.
public class ArenaJobTests
{
	static GlobalObject Go { get { return Client.Go; } }

	// The ticket shop (HM.9), used to refill after a test spends tickets.
	static void RefillTickets()
	{
		Client.Connect(() => Go.net.StartShop(AppNet.ShopType.recoverBattleTicket));
		if (Go.net.resShop.res == 0)
		{
			Go.playerInfo.gem = Go.net.resShop.jewel;
			Go.playerInfo.arenaTicket = Go.net.resShop.bt;
		}
	}

	// arena/info, then HM.10 ConnectTypeArenaMatching and ConnectTypeArenaStartBattle on the first opponent.
	// As ConnectTypeArenaMatching.Finished does on success, the opponents are put in place with GlobalObject.ApplyArenaMatching.
	static ResArenaStartBattle StartBattle()
	{
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartArenaInfo()));
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartArenaMatching()));
		Assert.Equal(0, Go.net.resArenaMatching.res);
		Go.ApplyArenaMatching(Go.net.resArenaMatching);
		Assert.NotEmpty(Go.arenaOpponents);
		int ouid = Go.GetSelectedOpponent().ouid;
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartArenaStartBattle(Go.arenaId, ouid)));
		ResArenaStartBattle res = Go.net.resArenaStartBattle;
		if (res.res == 0)
			Go.ApplyArenaStartBattle(res);
		return res;
	}

	[Fact]
	public void TopShowsTheArenaFloorPointsAndTickets()
	{
		Client.Boot();
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartArenaInfo()));
		Assert.True(Client.Logged("arena/info -> res 0"));
		Assert.Equal(1, Go.arenaId);
		Assert.Equal(Go.net.resArenaInfo.bt, Go.playerInfo.arenaTicket);
		Assert.Equal(Go.net.resArenaInfo.apt, Go.arenaPoint);
		Assert.True(Go.arenaRank > 0);
	}

	[Fact]
	public void MatchingAndStartBattleSpendATicket()
	{
		Client.Boot();
		RefillTickets();
		int tickets = Go.playerInfo.arenaTicket;
		Assert.Equal(0, StartBattle().res);
		Assert.True(Client.Logged("arena/matching -> res 0"));
		Assert.True(Client.Logged("arena/startbattle -> res 0"));
		Assert.Equal(tickets - 1, Go.playerInfo.arenaTicket);
		Assert.False(string.IsNullOrEmpty(Go.playerInfo.arenaHash));
	}

	[Fact]
	public void EndBattleAppliesThePointsOnce()
	{
		Client.Boot();
		RefillTickets();
		Assert.Equal(0, StartBattle().res);
		int points = Go.arenaPoint, wins = Go.arenaWinNum;
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartArenaEndBattle(Go.arenaId, Go.playerInfo.arenaHash)));
		Assert.Equal(0, Go.net.resArenaEndBattle.res);
		Go.ApplyArenaEndBatle(Go.net.resArenaEndBattle);
		Go.ResetArenaMatching();
		Go.ResetArenaInfoUpdateTimer();
		Assert.True(Client.Logged("arena/endbattle -> res 0"));
		Assert.Equal(points + 10, Go.arenaPoint);
		Assert.Equal(points, Go.arenaOldPoint);
		Assert.Equal(wins + 1, Go.arenaWinNum);
		// the same battle posted again is refused as already cleared
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartArenaEndBattle(Go.arenaId, Go.playerInfo.arenaHash)));
		Assert.Equal((int)AppNet.ReturnCode.ArenaAlreadyClear, Go.net.resArenaEndBattle.res);
	}

	[Fact]
	public void RankingListsAllPlayersByPoints()
	{
		Client.Boot();
		Client.Connect(() => Go.net.StartArenaInfo());
		int aid = Go.arenaId;
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartArenaRankingAll(aid)));
		Go.ApplyArenaRankingAll(Go.net.resArenaRankingAll, aid);
		Assert.True(Client.Logged("arena/ranking/all -> res 0"));
		var ranking = Go.arenaRankingAll[aid];
		Assert.Contains(ranking, r => r.name == "Mira");
		Assert.Equal(ranking.OrderByDescending(r => r.apt).Select(r => r.apt), ranking.Select(r => r.apt));
	}

	[Fact]
	public void StartBattleWithoutATicketIsRefused()
	{
		Client.Boot();
		RefillTickets();
		while (Go.playerInfo.arenaTicket > 0)
			Assert.Equal(0, StartBattle().res);
		Assert.Equal((int)AppNet.ReturnCode.ArenaTicketError, StartBattle().res);
		Assert.True(Client.Logged("arena/startbattle -> res 1400"));
		RefillTickets();
		Assert.True(Go.playerInfo.arenaTicket > 0);
	}
}
