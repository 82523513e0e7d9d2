using Xunit;

// Treasure Hunter: the top, the sortie on a floor (token + sneak), the clear that goes on to the next floor,
// and the unlock with a gem after a give-up.
// Each starts with the Home category button OnClickButtonTreasure -> PageTreasureHunterLoading -> the TreasureHunter scene,
// whose HomeManagerTreasureHunter.StartTreasureHunterTop sends ConnectTypeTreasureHunterInfo -> Finished ->
// PageTreasureHunterTop; then the page's buttons, sent to HomeManagerTreasureHunter:
//  unlock      OnPressUnLockDungeon -> OnPressUnLockOK -> OnPressGenericConfirmDialogYes (HomeManager) ->
//              ConnectTypeTreasureUnLock -> Finished -> Home.
//  sortie      OnPressTreasureMissionEnter -> TreasureHunterConfirm; OnPressProgress (HomeManager) ->
//              ConnectTypeTreasureHunterCreateToken(0) -> ConnectTypeTreasureHunterSneak -> Finished -> Main. The floor
//              clear and the give-up are sent from Main.
public class TreasureJobTests
{
	const int Tower = 1;

	static GlobalObject Go { get { return Client.Go; } }

	static void Top()
	{
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
		Client.Tap("OnClickButtonTreasure");
		Client.Shows(TransitMode.TreasureHunterTop);
	}

	// The sortie and the floor's clear and give-up go through Main, which is not run: HM.10
	// ConnectTypeTreasureHunterCreateToken(0) -> ConnectTypeTreasureHunterSneak on the first floor.
	static ResTreasureHunterSneak Sortie(int stageIndex = 0)
	{
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartTxHInfo()));
		Go.playerInfo.SetBattleType(BattleType.Treasure);
		Go.dungeonIndex = Tower;
		Go.stageIndex = stageIndex;
		MultiDeck deck = Go.playerInfo.GetTreasureDeck(Go.dungeonIndex);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartTreasureHunterToken(0)));
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartTreasureHunterSneak(Go.dungeonIndex, Go.floorIndex, deck.selectionDeckUnits, deck.waitDeckUnits)));
		ResTreasureHunterSneak res = Go.net.resTreasureHunterSneak;
		if (res.res == 0)
		{
			Go.CreateTreasureBox(res.treasure);
			Go.ApplyTreasureSneakFloor(Go.dungeonIndex, Go.floorIndex);
			Go.ClearRetryToken();
		}
		return res;
	}

	[Fact]
	public void TopShowsTheOpenTower()
	{
		Client.Boot();
		Top();
		Assert.True(Client.Logged("treasurehunter/info -> res 0"));
		Assert.True(Go.IsOpenTreasureHunter);
		Assert.Equal(new[] { Tower }, Go.GetOpenTxHDungeonIds);
	}

	[Fact]
	public void SortieEntersTheFirstFloor()
	{
		Client.Boot();
		Assert.Equal(0, Sortie().res);
		Assert.True(Client.Logged("treasurehunter/sneak -> res 0"));
		Assert.False(string.IsNullOrEmpty(Go.net.hash));
		Assert.Equal(1, Go.GetTreasureDeepSneakFloor(Tower));
	}

	[Fact]
	public void ClearGoesOnToTheNextFloor()
	{
		Client.Boot();
		Assert.Equal(0, Sortie().res);
		string hash = Go.net.hash;
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartTreasureHunterToken(3)));
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartTreasureHunterClear(Go.dungeonIndex, Go.floorIndex, new int[0], new int[0], new int[0], new int[0])));
		// M.29 ConnectTypeTreasureHunterClear.Finished, then Manager.ClearTreasureHunter
		Assert.Equal(0, Go.net.resTreasureHunterClear.res);
		Go.ClearRetryToken();
		Go.ApplyTreasureHunterClear(Go.net.resTreasureHunterClear);
		Assert.True(Client.Logged("treasurehunter/clear -> res 0"));
		Assert.False(string.IsNullOrEmpty(Go.net.hash));
		Assert.NotEqual(hash, Go.net.hash);
	}

	[Fact]
	public void GiveUpLocksTheTower()
	{
		Client.Boot();
		Assert.Equal(0, Sortie().res);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartTreasureHunterToken(2)));
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartTreasureHunterGiveUp(Go.dungeonIndex, Go.floorIndex)));
		Assert.Equal(0, Go.net.resTreasureHunterGiveUp.res);
		Go.ClearRetryToken();
		Go.ClearHash();
		Client.Connect(() => Go.net.StartTxHInfo());
		Assert.True(Go.GetTxHDungeonOpenNextTime(Tower) > TimeUtil.GetNowTime());
	}

	[Fact]
	public void AGemUnlocksTheLockedTower()
	{
		Client.Boot();
		// the tower locked until an hour from now, as a give-up leaves it
		Setup.Server(a => a.treasure[Tower] = new[] { GameServer.Api.Now() + 3600, 0, 1 });
		Top();
		Assert.True(Go.GetTxHDungeonOpenNextTime(Tower) > TimeUtil.GetNowTime());
		int gems = Go.playerInfo.gem;

		Client.Tap<HomeManagerTreasureHunter>("OnPressUnLockDungeon");
		Client.Tap<HomeManagerTreasureHunter>("OnPressUnLockOK");
		Client.Shows(TransitMode.GenericConfirmDialog);
		Client.Tap("OnPressGenericConfirmDialogYes");
		Client.RunUntil(() => Client.Logged("shop/treasurehunter/recover") && PlayerTaps.Idle(), 900);

		Assert.True(Client.Logged("shop/treasurehunter/recover -> res 0"));
		Assert.Equal(gems - 1, Go.playerInfo.gem);
		Assert.True(Go.GetTxHDungeonOpenNextTime(Tower) <= TimeUtil.GetNowTime());
	}
}
