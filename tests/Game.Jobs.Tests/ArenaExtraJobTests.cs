using Xunit;

// Arena extras: from the home page's arena button to the arena top, its ranking button, then the ranking page's friend
// and record tabs, each through HomeManager.StartConnecting and its connect type's Finished; the footer's Home tab leads
// back to the home page.
//  ranking     OnClickButtonArena -> PageArenaLoading -> scene Arena -> ConnectTypeArenaInfo -> PageArenaTop;
//              OnPressArenaRanking -> arena/ranking/all -> PageArenaRanking; OnPressRankingFriend -> arena/ranking/friend;
//              OnPressRankingHistory -> arena/ranking/record.
public class ArenaExtraJobTests
{
	[Fact]
	public void TheRankingPageShowsTheFriendAndRecordRankings()
	{
		Client.Boot();
		Client.RunUntil(() => Client.Go.transitMode == TransitMode.Home, 6000);
		Assert.Equal(TransitMode.Home, Client.Go.transitMode);

		PlayerTaps.Start("Home:OnClickButtonArena ArenaTop:HomeManagerArena.OnPressArenaRanking"
			+ " ArenaRanking:HomeManagerArena.OnPressRankingFriend ArenaRanking:HomeManagerArena.OnPressRankingHistory");
		Assert.True(Client.RunUntil(() => Client.Logged("arena/ranking/record -> res 0") && Client.Go.net.isDone, 3000));

		Assert.True(Client.Logged("arena/ranking/all -> res 0"));
		Assert.True(Client.Logged("arena/ranking/friend -> res 0"));
		Client.RunUntil(() => false, 30);
		Assert.Equal(TransitMode.ArenaRanking, Client.Go.transitMode);

		PlayerTaps.Start("ArenaRanking:HomeManager.OnPressTab3");
		Assert.True(Client.RunUntil(() => Client.Go.transitMode == TransitMode.Home, 3000));
	}
}
