using System;
using Xunit;

// Hunter Mission: the mission list, the sortie (token + sneak) and the clear with its progress and rewards.
// Each starts with the Home category button OnClickButtonHunter -> PageHunterMissionLoading -> the HunterMission scene,
// whose HomeManagerHunterMission.StartHxMTop sends ConnectTypeHunterMissionInfo -> Finished -> PageHunterMissionTop; then
// the page's buttons, sent to HomeManagerHunterMission:
//  list        OnPressSelectDungeon (a HunterMissionDungeonCategoryButton) -> PageHunterMissionSelect.
//  sortie      OnPressMissionDecide (a mission button) -> HomeManager.StartConnectingHelpers -> ConnectTypeHelpers ->
//              PageFriendList(Select) -> PageMissionConfirm; OnPressProgress -> ConnectTypeHxMCreateToken(0) ->
//              ConnectTypeHxMDungeonSneak -> Finished -> Main. The clear is sent from Main.
public class HunterMissionJobTests
{
	static GlobalObject Go { get { return Client.Go; } }

	static void RefillStamina()
	{
		Setup.Server(a => a.sta = Math.Max(a.sta, 20));
		Setup.Sync();
	}

	// The sortie and its clear go through Main, which is not run: HM.10 ConnectTypeHxMCreateToken(0) -> HM.19 ConnectTypeHxMDungeonSneak on the first subdue mission.
	static ResHxMDungeonSneak Sortie()
	{
		Go.playerInfo.SetBattleType(BattleType.HxM);
		Go.dungeonTypeIndex = (int)HunterMissionType.Subdue;
		Go.dungeonIndex = 0;
		Go.stageIndex = 0;
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartHxMDungeonToken(0)));
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartHxMDungeonSneak(Go.dungeonTypeIndex, Go.dungeonIndex, Go.stageIndex, -1)));
		ResHxMDungeonSneak res = Go.net.resHxMDungeonSneak;
		if (res.res == 0)
		{
			Go.playerInfo.stamina = res.sta;
			Go.playerInfo.lastStaminaTime = res.sta_time;
			Go.playerInfo.friendPoint = res.fp;
			Go.playerInfo.money = res.coin;
			Go.ClearRetryToken();
		}
		return res;
	}

	[Fact]
	public void TopShowsTheMissions()
	{
		Client.Boot();
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
		Client.Tap("OnClickButtonHunter");
		Client.Shows(TransitMode.HunterMissionTop);
		Assert.True(Client.Logged("huntermission/info -> res 0"));
		Assert.True(Go.hxmManagerInfo.IsExistMission((int)HunterMissionType.Subdue, 0));
		Assert.False(Go.hxmManagerInfo.IsExistCategory((int)HunterMissionType.Defense));
	}

	[Fact]
	public void SortieSpendsStaminaAndKeepsTheMoney()
	{
		Client.Boot();
		RefillStamina();
		int stamina = Go.playerInfo.stamina, money = Go.playerInfo.money;
		Assert.Equal(0, Sortie().res);
		Assert.True(Client.Logged("huntermission/sneak/subdue -> res 0"));
		Assert.Equal(stamina - 5, Go.playerInfo.stamina);
		Assert.Equal(money, Go.playerInfo.money);
		Assert.Equal(new[] { 3 }, Go.net.resHxMDungeonSneak.sets);
	}

	[Fact]
	public void ClearAppliesExpAndTheMissionProgress()
	{
		Client.Boot();
		RefillStamina();
		Assert.Equal(0, Sortie().res);
		int money = Go.playerInfo.money;
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartHxMDungeonToken(3)));
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartHxMDungeonClear(100, 1, 1, new int[0])));
		// M.29 ConnectTypeHxMClear.Finished
		Assert.Equal(0, Go.net.resHxMDungeonClear.res);
		Go.ClearRetryToken();
		Go.ClearHash();
		Go.ResetDungeonListUpdateTimers();
		Go.ApplyHxMClear(Go.net.resHxMDungeonClear);
		Assert.True(Client.Logged("huntermission/clear -> res 0"));
		Assert.Equal(90, Go.rewardExp);
		Assert.Equal(money + 100, Go.playerInfo.money);
		Assert.Equal(1, Go.hxmManagerInfo.GetMissionNowRate((int)HunterMissionType.Subdue, 0));
		Assert.Equal(1, Go.hxmManagerInfo.GetClearRewardBits((int)HunterMissionType.Subdue, 0) & 1);
	}
}
