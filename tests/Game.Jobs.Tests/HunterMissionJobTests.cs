using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Hunter Mission: the mission list, its rewards page, and the sortie fought in Main to its clear.
// Each starts with the Home category button OnClickButtonHunter -> PageHunterMissionLoading -> the HunterMission scene,
// whose HomeManagerHunterMission.StartHxMTop sends ConnectTypeHunterMissionInfo -> Finished -> PageHunterMissionTop; then
// the buttons the pages build, each sending its message to HomeManagerHunterMission:
//  list        a category's HunterMissionDungeonCategoryButton (OnPressButton) -> OnPressSelectDungeon with the button ->
//              PageHunterMissionSelect.
//  rewards     a mission's HunterMissionMissionButton (OnPressRewardButton) -> PageHunterMissionShowReward.
//  sortie      a mission's HunterMissionMissionButton (OnPressMissionDecideButton) -> OnPressMissionDecide ->
//              HomeManager.StartConnectingHelpers -> ConnectTypeHelpers -> PageFriendList(Select); a helper's FriendPlate
//              (OnClickPlateButton) -> PageMissionConfirm; its progress button OnPressProgress -> ConnectTypeHxMCreateToken(0)
//              -> ConnectTypeHxMDungeonSneak -> Finished -> Main, whose win's next button sends huntermission/clear.
public class HunterMissionJobTests
{
	static GlobalObject Go { get { return Client.Go; } }

	static HomeManagerHunterMission Hunter { get { return (HomeManagerHunterMission)Object.FindObjectOfType(typeof(HomeManagerHunterMission)); } }

	// The top, then the subdue category's button to its mission list.
	static void Missions()
	{
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
		Client.Tap("OnClickButtonHunter");
		Client.Shows(TransitMode.HunterMissionTop);
		var categories = Hunter.pageHunterMissionTop.categoryManager;
		HunterMissionDungeonCategoryButton subdue = Enumerable.Range(0, categories.GetActiveButtonCount())
			.Select(i => categories.GetCategoryButton(i)).First(b => b.GetCategory == HunterMissionType.Subdue);
		Client.Tap(subdue.gameObject, "OnPressButton");
		Client.Shows(TransitMode.HunterMissionSelect);
	}

	// The button of the first subdue mission on the list.
	static HunterMissionMissionButton Mission()
	{
		return Object.FindObjectsOfType(typeof(HunterMissionMissionButton)).Cast<HunterMissionMissionButton>()
			.First(b => b.Data != null && b.Data.id == 0 && b.gameObject.activeInHierarchy);
	}

	// The first subdue mission's sortie with the first helper, its prologue skipped, up to Main's deploy phase.
	internal static void SortieToMain()
	{
		Missions();
		Client.Tap(Mission().gameObject, "OnPressMissionDecideButton");
		Client.Shows(TransitMode.FriendList);
		FriendPlate helper = Object.FindObjectsOfType(typeof(FriendPlate)).Cast<FriendPlate>().First(p => p.gameObject.activeInHierarchy && p.index == 0);
		Client.Tap(helper.gameObject, "OnClickPlateButton");
		Client.Shows(TransitMode.Confirm);
		Client.Tap(Client.Home.mo.progressButton.gameObject, "OnPressProgress", Client.Home.gameObject);
		// the stage's prologue, skipped
		StoryJobTests.Skip("story_m1_name_1");
		Assert.True(Client.RunUntil(() => QuestJobTests.Phase() == "Deploy", 3000), Go.transitMode + " " + QuestJobTests.Phase());
	}

	[Fact]
	public void TopShowsTheMissions()
	{
		Client.Boot();
		Missions();
		Assert.True(Client.Logged("huntermission/info -> res 0"));
		Assert.True(Go.hxmManagerInfo.IsExistMission((int)HunterMissionType.Subdue, 0));
		Assert.False(Go.hxmManagerInfo.IsExistCategory((int)HunterMissionType.Defense));
		Assert.Equal((int)HunterMissionType.Subdue, Go.dungeonTypeIndex);
		Assert.Equal("Subdue the Slimes", Mission().Data.title);
	}

	// The mission's reward button opens its map rewards: the one the master data gives, for the first map.
	[Fact]
	public void RewardsPageShowsTheMissionsMapRewards()
	{
		Client.Boot();
		Missions();
		Client.Tap(Mission().gameObject, "OnPressRewardButton");
		Client.Shows(TransitMode.HunterMissionShowReward);
		Transform list = Hunter.pageHunterMissionShowRewardData.buttonRoot;
		Assert.Single(list.GetComponentsInChildren<HunterMissionMapRewardButton>());
		Client.Tap<HomeManagerHunterMission>("OnPressBack");
		Client.Shows(TransitMode.HunterMissionSelect);
	}

	// The first subdue mission with the first helper, won with auto battle (its enemies' skill hitting the deck on the way):
	// the stamina the sneak takes, and the clear's exp, money and the mission's progress (its one map cleared); then Home's
	// reward pages, the mission's reward window among them, back to Home.
	[Fact]
	public void SortieWonInMainSendsTheClearWithItsProgress()
	{
		Client.Boot();
		Setup.Server(a => a.sta = Math.Max(a.sta, 20));
		Setup.Sync();
		int stamina = Go.playerInfo.stamina;
		SortieToMain();
		Assert.True(Client.Logged("huntermission/sneak/subdue -> res 0"));
		Assert.Equal(stamina - 5, Go.playerInfo.stamina);

		Manager m = Manager.inctance;
		int money = Go.playerInfo.money;
		BattleKindJobTests.AutoBattle(m);
		Client.Tap(m.gameObject, "OnPressStartButton");
		// the stage's first wave is of a kind whose AI pattern uses its skill: the skill's attack hits one of the player's units
		bool enemySkillHit = false;
		Assert.True(Client.RunUntil(() =>
		{
			enemySkillHit |= m.getAttackers.Any(a => a.attackList.IsAnySkill());
			return QuestJobTests.Phase() == "Resurrected";
		}, 6000), QuestJobTests.Phase());
		Assert.True(enemySkillHit);
		Client.Tap(m.gameObject, "OnPressNextButton");
		// its epilogue, skipped
		StoryJobTests.Skip("story_m1_name_1");
		Assert.True(Client.RunUntil(() => Object.FindObjectOfType(typeof(HomeManager)) != null && Go.net.isDone, 3000), QuestJobTests.Phase());
		Assert.True(Client.Logged("huntermission/clear -> res 0"));
		Assert.True(Go.playerInfo.money > money);
		Assert.Equal(1, Go.hxmManagerInfo.GetMissionNowRate((int)HunterMissionType.Subdue, 0));
		Assert.Equal(90, Go.rewardExp);
		QuestKindJobTests.RewardsToHome(true);
	}
}
