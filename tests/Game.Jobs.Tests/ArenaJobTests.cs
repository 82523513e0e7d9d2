using System.Linq;
using Xunit;

// Arena: the top, the ranking, and the start without a ticket. Each starts with the Home category button
// OnClickButtonArena -> PageArenaLoading -> the Arena scene, whose HomeManagerArena.StartArenaTop sends
// ConnectTypeArenaInfo -> Finished -> PageArenaTop; then the top's buttons, sent to HomeManagerArena:
//  ranking     OnPressArenaRanking -> ArenaApi -> ConnectTypeArenaRankingAll -> Finished -> PageArenaRanking.
//  no ticket   OnPressArenaOk -> the ticket shop (no matching is sent); its OnPressArenaTicketShopOk ->
//              OnPressGenericConfirmDialogYes -> ConnectTypeShop(recoverBattleTicket) -> Finished -> the shop dialog.
// With a ticket, OnPressArenaOk (matching), the confirm page's OnPressArenaStart (the battle start, a ticket spent),
// the battle in Main and its end are played in BattleKindJobTests.ArenaMatchInMainSendsTheResult.
public class ArenaJobTests
{
	static GlobalObject Go { get { return Client.Go; } }

	internal static void ArenaTop()
	{
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
		Client.Tap("OnClickButtonArena");
		Client.Shows(TransitMode.ArenaTop);
	}

	// The top asks for arena/info once in ten minutes; the server's arena state is what it last answered.
	[Fact]
	public void TopShowsTheArenaFloorPointsAndTickets()
	{
		Client.Boot();
		ArenaTop();
		int floor = 0, points = 0, tickets = 0;
		Setup.Server(a => { floor = System.Math.Min(a.floor, 3); points = a.apt; tickets = a.bt; });

		Assert.True(Client.Logged("arena/info -> res 0"));
		var ao = Client.Home.hma.ao;
		Assert.Equal(tickets, Go.playerInfo.arenaTicket);
		Assert.Equal(floor, ao.topFloorSpriteNumber.number);
		Assert.Contains(points + "[ffffff] P", ao.topArenaPointLabel.text);
		// the points still needed for the next floor, from the served arena list's three floors at 0, 30 and 60
		Assert.Equal(System.Math.Max(0, new[] { 30, 60, 60 }[floor - 1] - points) + "P", ao.topArenaPointNextLabel.text);
	}

	[Fact]
	public void RankingListsAllPlayersByPoints()
	{
		Client.Boot();
		ArenaTop();
		Client.Tap<HomeManagerArena>("OnPressArenaRanking");
		Client.Shows(TransitMode.ArenaRanking);

		Assert.True(Client.Logged("arena/ranking/all -> res 0"));
		var ranking = Go.arenaRankingAll[Go.arenaId];
		Assert.Contains(ranking, r => r.name == "Mira");
		Assert.Equal(ranking.OrderByDescending(r => r.apt).Select(r => r.apt), ranking.Select(r => r.apt));
	}

	[Fact]
	public void StartWithoutATicketOpensTheTicketShop()
	{
		Client.Boot();
		Setup.Server(a => { a.bt = 0; a.jewel = System.Math.Max(a.jewel, 1); });
		Setup.Sync();
		ArenaTop();
		int gem = Go.playerInfo.gem, sent = Client.ServerLog.Count;

		Client.Tap<HomeManagerArena>("OnPressArenaOk");
		Client.Shows(TransitMode.ArenaTicketShop);
		lock (Client.ServerLog) Assert.DoesNotContain(Client.ServerLog.Skip(sent), l => l.Contains("arena/matching"));
		Client.Tap("OnPressArenaTicketShopOk");
		Client.Shows(TransitMode.GenericConfirmDialog);
		Client.Tap("OnPressGenericConfirmDialogYes");
		Client.Shows(TransitMode.ShopDialog);

		Assert.True(Client.Logged("shop/recoverBattleTicket -> res 0"));
		Assert.Equal(gem - 1, Go.playerInfo.gem);
		Assert.True(Go.playerInfo.arenaTicket > 0);
	}
}
