using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Quests: the stage list, the helper pick, the sortie (token + sneak), continue, give up, a battle won in Main and the
// battle milestone resume, driven as the Home and Main connect types send them.
public class QuestJobTests
{
	static GlobalObject Go { get { return Client.Go; } }

	// HM.10 ConnectTypeCreateToken(0) -> ConnectTypeDungeonSneak on the first stage of the first dungeon.
	static ResDungeonSneak Sortie(int fid = -1)
	{
		Go.playerInfo.SetBattleType(BattleType.Mission);
		Go.dungeonTypeIndex = 0;
		Go.dungeonIndex = 0;
		Go.stageIndex = 0;
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartDungeonToken(0)));
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartDungeonSneak(Go.dungeonIndex, Go.stageIndex, fid)));
		ResDungeonSneak res = Go.net.resDungeonSneak;
		if (res.res == 0)
		{
			Go.playerInfo.stamina = res.sta;
			Go.playerInfo.lastStaminaTime = res.sta_time;
			Go.ClearRetryToken();
		}
		return res;
	}

	// Main's token request before continue (1), give up (2) or clear (3), M.28 ConnectTypeCreateToken.
	static void Token(int type)
	{
		Go.tokenType = type;
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartDungeonToken(type)));
		Assert.False(string.IsNullOrEmpty(Go.retryToken));
	}

	// The stamina shop (HM.9), used to refill after a test drains stamina.
	static void RefillStamina()
	{
		Client.Connect(() => Go.net.StartShop(AppNet.ShopType.Recover));
		if (Go.net.resShop.res == 0)
		{
			Go.playerInfo.gem = Go.net.resShop.jewel;
			Go.playerInfo.stamina = Go.net.resShop.sta;
			Go.playerInfo.lastStaminaTime = Go.net.resShop.sta_time;
		}
	}

	[Fact]
	public void StageListShowsTheFirstDungeon()
	{
		Client.Boot();
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartDungeonList(AppNet.DungeonType.All)));
		Assert.True(Client.Logged("player/dungeonlist -> res 0"));
		Assert.Equal(0, Go.missionInfo.normalDungeonCurrent.dungeonId);
		Assert.InRange(Go.missionInfo.normalDungeonCurrent.stageId, 0, 1);
	}

	[Fact]
	public void HelperPickListsOtherPlayers()
	{
		Client.Boot();
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartHelpers(Go.GetStageId(0, 0, 0, 0))));
		Go.ApplyHelpers(Go.net.resHelpers);
		Assert.True(Client.Logged("friend/helpers -> res 0"));
		Assert.NotEmpty(Go.newUserList);
		Assert.DoesNotContain(Go.newUserList, f => f.userId == Go.net.userId);
	}

	[Fact]
	public void SortieWithAHelperSpendsStaminaAndFixesTheEnemySets()
	{
		Client.Boot();
		RefillStamina();
		Client.Connect(() => Go.net.StartHelpers(1));
		Go.ApplyHelpers(Go.net.resHelpers);
		int before = Go.playerInfo.stamina;
		int fpBefore = Go.playerInfo.friendPoint;
		ResDungeonSneak res = Sortie(Go.newUserList[0].userId);
		Assert.Equal(0, res.res);
		Assert.True(Client.Logged("dungeon/sneakdungeon -> res 0"));
		Assert.Equal(before - 3, Go.playerInfo.stamina);
		Assert.True(res.fp > fpBefore);
		Assert.Equal(new[] { 1 }, res.sets);
		Assert.False(string.IsNullOrEmpty(Go.net.hash));
	}

	[Fact]
	public void ContinueSpendsAGem()
	{
		Client.Boot();
		RefillStamina();
		Assert.Equal(0, Sortie().res);
		int gems = Go.playerInfo.gem;
		Token(1);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartDungeonContinue(Go.dungeonIndex, Go.stageIndex, Go.net.hash)));
		Assert.Equal(0, Go.net.resDungeonContinue.res);
		Go.ClearRetryToken();
		Assert.True(Client.Logged("dungeon/continue -> res 0"));
		Assert.Equal(gems - 1, Go.net.resDungeonContinue.jewel);
	}

	// Give up from the battle's own menu: menu, exit, yes -> Main's ConnectTypeCreateToken(2) -> dungeon/giveupdungeon,
	// the mission-failed screen's tap back to Home, and the battle's milestone goes stale.
	[Fact]
	public void GiveUpFromTheBattleMenuEndsTheBattleAndReturnsHome()
	{
		Client.Boot();
		RefillStamina();
		SortieToMain();
		string hash = Go.net.hash;
		Manager m = Manager.inctance;
		m.SendMessage("OnPressStartButton", m.gameObject);
		Assert.True(Client.RunUntil(() => Phase() == "Game", 600));
		m.SendMessage("OnPressMenu");
		Client.RunUntil(() => false, 30);
		m.SendMessage("OnPressMenuExit", m.menuDialog.gameObject);
		Client.RunUntil(() => false, 30);
		m.SendMessage("OnPressExitYes", m.exitDialog.gameObject);
		// The mission-failed screen, then its full-screen tap.
		Assert.True(Client.RunUntil(() => Phase() == "Over", 600));
		Client.RunUntil(() => false, 200);
		m.SendMessage("OnPressMissionFailedFullscreenTap");
		Assert.True(Client.RunUntil(() => Object.FindObjectOfType(typeof(HomeManager)) != null, 3000));
		Assert.True(Client.Logged("dungeon/giveupdungeon -> res 0"));
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartBattleMilestone(hash)));
		Assert.Equal((int)AppNet.ReturnCode.BMHashExpired, Go.net.resBattleMilestone.res);
	}

	[Fact]
	public void BattleMilestoneResumesTheBattleInProgress()
	{
		Client.Boot();
		RefillStamina();
		Assert.Equal(0, Sortie().res);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartBattleMilestone(Go.net.hash)));
		Assert.Equal(0, Go.net.resBattleMilestone.res);
		Assert.True(Client.Logged("dungeon/battlemilestone -> res 0"));
	}

	// The confirm page's sortie (HM.8 OnPressProgress -> ConnectTypeCreateToken(0), whose Finished starts
	// ConnectTypeDungeonSneak) with the helper picked on the helper page, then Main: auto battle and the start button,
	// the waves fought by the game's own AI, and on the win the tap that starts Manager's own clear.
	[Fact]
	public void QuestWinInMainSendsTheClearAndReturnsHome()
	{
		Client.Boot();
		RefillStamina();
		int money = Go.playerInfo.money;
		SortieToMain();
		Manager m = Manager.inctance;
		// The deck StartBattle remapped: the five slots and the helper.
		Assert.Equal(6, Go.battleMilestone.decks.main.Length);
		Assert.Equal(Go.playerInfo.friend.unitId, Go.battleMilestone.decks.main[5].unitId);
		BattleKindJobTests.AutoBattle(m);
		Client.RunUntil(() => false, 70);
		m.SendMessage("OnPressStartButton", m.gameObject);
		Assert.True(Client.RunUntil(() => Phase() == "Resurrected", 6000));
		Client.RunUntil(() => false, 100);
		m.SendMessage("OnPressNextButton");
		Assert.True(Client.RunUntil(() => Object.FindObjectOfType(typeof(HomeManager)) != null, 3000));
		Assert.True(Client.Logged("dungeon/cleardungeon -> res 0"));
		Assert.True(Client.Logged("dungeon/cleardungeon stage 0/0"));
		// Home opens on the mission epilogue, which hands on to the deck's exp gain: each unit counts up the stage's exp,
		// skipped, and the OK button shown once all are done; then the reward page, skipped, and its OK.
		Assert.Equal(TransitMode.MissionClear, Go.transitMode);
		Client.Shows(TransitMode.GainExpInDeck);
		int oldRank = Go.rewardOldPlayerRank;
		Client.Tap("OnPressGainExpInDeckSkip");
		GameObject ok = Client.Home.mo.gainExpInDeckOkButtonCollider;
		Assert.True(Client.RunUntil(() => ok.activeInHierarchy, 1500));
		int charaExp = Go.GetStageInfo(Go.playerInfo.battleType, 0, 0, 0).charaExp;
		var gains = Object.FindObjectsOfType(typeof(GainExpUnit));
		Assert.Equal(Go.rewardOldDeck.Take(5).Count(u => u != null), gains.Length);
		Assert.All(gains, u => Assert.Equal("+" + charaExp, ((GainExpUnit)u).gainExpLabel.text));
		Client.Tap(ok, "OnPressGainExpInDeckOk", Client.Home.gameObject);
		Client.Shows(TransitMode.Reward);
		Assert.Equal(30, Go.rewardExp);
		// The first clear's gem window, then the count-up of money and exp, skipped, the drops' cards, and the OK.
		Client.Tap("OnPressRewardJewelOk");
		Client.Tap("OnPressRewardSkip");
		// A rank up from the exp shows its window, closed by its OK.
		if (Go.playerInfo.rank > oldRank)
		{
			Assert.True(Client.RunUntil(() => Client.Home.mo.rootMissionRankup.GetComponent<Tween>().isOn, 1500));
			Client.Tap("OnPressRankupOk");
		}
		Client.Tap(Client.Home.mo.rewardOkButtonCollider, "OnPressRewardOk", Client.Home.gameObject);
		Assert.Equal("30", Client.Home.mo.rewardExpLabel.text);
		// The helper, no friend yet, is offered as one; declined, Home.
		Client.Shows(TransitMode.FriendConfirm);
		Client.Tap("OnPressFriendConfirmBack");
		Client.Shows(TransitMode.Home);
		Assert.True(Go.playerInfo.money > money);
		Client.Connect(() => Go.net.StartDungeonList(AppNet.DungeonType.All));
		Assert.Equal(1, Go.missionInfo.normalDungeonCurrent.stageId);
	}

	// The sortie of the first stage with the first helper, up to Main's deploy phase: the helper page's pick, then the
	// confirm page's HomeManager.StartConnecting(ConnectTypeCreateToken(0)) -> PageConnecting -> the token's Finished ->
	// ConnectTypeDungeonSneak -> PlayMissionPrologue -> PageSceneJump -> Main.
	static void SortieToMain()
	{
		// The battle before may still be on its way back to Home.
		Assert.True(Client.RunUntil(() => Object.FindObjectOfType(typeof(HomeManager)) != null && Go.net.isDone, 3000));
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartHelpers(Go.GetStageId(0, 0, 0, 0))));
		Go.ApplyHelpers(Go.net.resHelpers);
		// PageFriendList's pick of the first helper.
		Go.playerInfo.friend = new MemberInfo(Go.newUserList[0]);
		Go.playerInfo.friendInfo = Go.newUserList[0];
		Go.playerInfo.SetBattleType(BattleType.Mission);
		Go.dungeonTypeIndex = 0;
		Go.dungeonIndex = 0;
		Go.stageIndex = 0;
		var hm = (HomeManager)Object.FindObjectOfType(typeof(HomeManager));
		Type token = typeof(HomeManager).GetNestedType("ConnectTypeCreateToken", BindingFlags.NonPublic);
		hm.StartConnecting((HomeManager.ConnectTypeBase)Activator.CreateInstance(token, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { 0 }, null));
		Assert.True(Client.RunUntil(() => Phase() == "Deploy", 3000));
	}

	internal static string Phase()
	{
		return Manager.inctance == null ? "" : typeof(Manager).GetField("phase", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Manager.inctance).ToString();
	}

	[Fact]
	public void SortieWithoutEnoughStaminaIsRefused()
	{
		Client.Boot();
		RefillStamina();
		while (Go.playerInfo.stamina >= 3)
			Assert.Equal(0, Sortie().res);
		int left = Go.playerInfo.stamina;
		Assert.Equal((int)AppNet.ReturnCode.StaminaError, Sortie().res);
		Assert.True(Client.Logged("dungeon/sneakdungeon -> res 602"));
		Assert.Equal(left, Go.net.resDungeonSneak.sta);
		RefillStamina();
	}

	[Fact]
	public void SneakWithAUsedTokenAsksForANewOne()
	{
		Client.Boot();
		RefillStamina();
		Go.dungeonTypeIndex = 0;
		Client.Connect(() => Go.net.StartDungeonToken(0));
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartDungeonSneak(0, 0, -1)));
		Assert.Equal(0, Go.net.resDungeonSneak.res);
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartDungeonSneak(0, 0, -1)));
		Assert.Equal((int)AppNet.ReturnCode.RetryDungeonToken, Go.net.resDungeonSneak.res);
		Go.ClearRetryToken();
	}

	[Fact]
	public void SneakIntoAStageNotReachedIsRefused()
	{
		Client.Boot();
		Go.dungeonTypeIndex = 0;
		Client.Connect(() => Go.net.StartDungeonToken(0));
		Assert.Equal(AppNet.Phase.Finished, Client.Connect(() => Go.net.StartDungeonSneak(0, 5, -1)));
		Assert.Equal((int)AppNet.ReturnCode.FailedSneakDungeon, Go.net.resDungeonSneak.res);
		Go.ClearRetryToken();
	}
}
