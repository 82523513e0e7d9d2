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

	// HM.10 ConnectTypeTreasureHunterCreateToken(0) -> ConnectTypeTreasureHunterSneak on the first floor.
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
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartTxHInfo()));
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
	public void GiveUpLocksTheTowerAndAGemUnlocksIt()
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
		int gems = Go.playerInfo.gem;
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartTreasureHunterUnLock(Tower)));
		Assert.Equal(0, Go.net.ResTreasureHunterUnLock.res);
		Go.ApplyTreasureHunterUnLock(Go.net.ResTreasureHunterUnLock);
		Assert.True(Client.Logged("shop/treasurehunter/recover -> res 0"));
		Assert.Equal(gems - 1, Go.playerInfo.gem);
		Assert.True(Go.GetTxHDungeonOpenNextTime(Tower) <= TimeUtil.GetNowTime());
	}

	[Fact]
	public void SortieOnAFloorNotReachedIsRefused()
	{
		Client.Boot();
		Assert.Equal((int)AppNet.ReturnCode.TreasureSneakLayerError, Sortie(2).res);
		Assert.True(Client.Logged("treasurehunter/sneak -> res 1700"));
		Go.ClearRetryToken();
	}
}
