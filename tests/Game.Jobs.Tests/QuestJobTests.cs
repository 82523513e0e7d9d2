using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Quests: the quest page, the helper pick, the sortie without enough stamina, continue, give up from the battle menu and a
// battle won in Main, started by the taps on Home's and Main's buttons, each sent to HomeManager:
//  page        OnClickButtonMission -> PageMissionTop.OpenPage -> ConnectTypeDungeonList -> Finished -> PageMissionTop
//              (Dungeon), which opens on the first stage not cleared; a stage's HMStageButton (OnClickStage).
//  helpers     the stage decide button OnClickStageDecide -> StartConnectingHelpers -> ConnectTypeHelpers ->
//              PageFriendList(Select); with less stamina than the stage costs, PageStaminaShop instead.
//  sortie      a helper's FriendPlate (OnClickPlateButton) -> PageMissionConfirm; its progress button OnPressProgress ->
//              ConnectTypeCreateToken(0) -> Finished -> ConnectTypeDungeonSneak -> Finished -> PlayMissionPrologue ->
//              PageSceneJump -> Main; Main's buttons are messages to Manager.
public class QuestJobTests
{
	static GlobalObject Go { get { return Client.Go; } }

	static MissionUIManager Quest { get { return CYSAREX.Singleton<MissionUIManager>.Instance; } }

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

	// Stamina on the server, loaded through Home; the battle before may still be on its way back to Home.
	static void Stamina(int stamina)
	{
		Assert.True(Client.RunUntil(() => Object.FindObjectOfType(typeof(HomeManager)) != null && PlayerTaps.Idle() && Go.net.isDone, 3000));
		Setup.Server(a => a.sta = stamina);
		Setup.Sync();
	}

	// Home's quest button opens the quest page on the first stage not cleared (the page's choice, PageMissionTop.SelectNewStage).
	static void QuestPage()
	{
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
		Client.Tap("OnClickButtonMission");
		Client.Shows(TransitMode.Dungeon);
	}

	// The button of the stage the page chose, then the decide button.
	static void Decide()
	{
		Client.Tap(Quest.StageManager.GetStageButton(Go.stageIndex).gameObject, "OnClickStage", Client.Home.gameObject);
		Client.Tap(Client.Home.mo.decideBoxCollider.gameObject, "OnClickStageDecide", Client.Home.gameObject);
	}

	// The sortie of the stage the quest page chose with the first helper the list shows, up to Main's deploy phase.
	internal static void SortieToMain()
	{
		QuestPage();
		Decide();
		Client.Shows(TransitMode.FriendList);
		FriendPlate helper = null;
		Assert.True(Client.RunUntil(() => (helper = Client.Home.pageFriendList.friendPlates
			.Where(p => p.gameObject.activeInHierarchy && p.index >= 0).OrderBy(p => p.index).FirstOrDefault()) != null, 300),
			"no helper shown of " + Go.newUserList.Count);
		Client.Tap(helper.gameObject, "OnClickPlateButton");
		Client.Shows(TransitMode.Confirm);
		Client.Tap(Client.Home.mo.progressButton.gameObject, "OnPressProgress", Client.Home.gameObject);
		Assert.True(Client.RunUntil(() => Phase() == "Deploy", 3000), Go.transitMode + " " + Phase());
	}

	internal static string Phase()
	{
		return Manager.inctance == null ? "" : typeof(Manager).GetField("phase", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Manager.inctance).ToString();
	}

	[Fact]
	public void StageListShowsTheFirstDungeon()
	{
		Client.Boot();
		Stamina(50);
		QuestPage();
		Assert.True(Client.Logged("player/dungeonlist -> res 0"));
		Assert.Equal(0, Go.dungeonIndex);
		Assert.Equal(Go.dungeonInfo[0].dungeonList[0].stageList[Go.stageIndex], Quest.StageManager.GetStageButton(Go.stageIndex).stageId);
		Assert.True(Quest.StageManager.GetStageButton(Go.stageIndex).IsActive());
		Assert.Equal(Go.dungeonInfo.GetStageInfo(0, 0, Go.stageIndex).title, Client.Home.mo.selectedStageLabel.text);
		Assert.True(Quest.IsDecideStage(Go.stageIndex, Go.playerInfo.GetStamina()));
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
	}

	[Fact]
	public void HelperPickListsOtherPlayers()
	{
		Client.Boot();
		Stamina(50);
		QuestPage();
		Decide();
		Client.Shows(TransitMode.FriendList);
		Assert.True(Client.Logged("friend/helpers -> res 0"));
		Assert.Equal(Home.PageFriendList.Type.Select, Client.Home.pageFriendList.type);
		Assert.NotEmpty(Go.newUserList);
		Assert.DoesNotContain(Go.newUserList, f => f.userId == Go.net.userId);
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
	}

	// With less stamina than the stage costs, the decide button opens the stamina shop instead of the helper page.
	[Fact]
	public void DecideWithoutEnoughStaminaOpensTheStaminaShop()
	{
		Client.Boot();
		Stamina(1);
		int helpers;
		lock (Client.ServerLog) helpers = Client.ServerLog.Count(l => l.Contains("friend/helpers"));
		QuestPage();
		Decide();
		Client.Shows(TransitMode.StaminaShop);
		lock (Client.ServerLog) Assert.Equal(helpers, Client.ServerLog.Count(l => l.Contains("friend/helpers")));
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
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
	// the mission-failed screen's tap back to Home.
	[Fact]
	public void GiveUpFromTheBattleMenuEndsTheBattleAndReturnsHome()
	{
		Client.Boot();
		Stamina(50);
		SortieToMain();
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
	}

	// The sortie with the first helper (stamina spent, the helper's friend points), then Main: auto battle and the start button, the waves fought by
	// the game's own AI, and on the win the tap that starts Manager's own clear; the quest page then opens on the next stage.
	[Fact]
	public void QuestWinInMainSendsTheClearAndReturnsHome()
	{
		Client.Boot();
		Stamina(50);
		int money = Go.playerInfo.money, fp = Go.playerInfo.friendPoint;
		SortieToMain();
		Assert.Equal(50 - 3, Go.playerInfo.stamina);
		Assert.True(Go.playerInfo.friendPoint > fp);
		Manager m = Manager.inctance;
		// The deck StartBattle remapped: the five slots and the helper picked on the helper page.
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
		Assert.Equal(30, Go.rewardExp);
		Assert.True(Go.playerInfo.money > money);
		Assert.True(Client.RunUntil(() => PlayerTaps.Idle() && Go.net.isDone, 1500));
		QuestPage();
		Assert.Equal(1, Go.stageIndex);
		Assert.True(Quest.StageManager.GetStageButton(1).IsActive());
	}
}
