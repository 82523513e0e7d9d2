using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// Quests: the quest page, the helper pick, the sortie without enough stamina, give up from the battle menu, a battle won
// and one lost (continue, give up) in Main, started by the taps on Home's and Main's buttons, each sent to HomeManager:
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

	// Stamina on the server, loaded through Home; the battle before may still be on its way back to Home.
	internal static void Stamina(int stamina)
	{
		Assert.True(Client.RunUntil(() => Object.FindObjectOfType(typeof(HomeManager)) != null && PlayerTaps.Idle() && Go.net.isDone, 3000));
		Setup.Server(a => a.sta = stamina);
		Setup.Sync();
	}

	// Home's quest button opens the quest page on the first stage not cleared (the page's choice, PageMissionTop.SelectNewStage).
	internal static void QuestPage()
	{
		Client.Tap("OnPressTab3");
		Client.Shows(TransitMode.Home);
		Client.Tap("OnClickButtonMission");
		Client.Shows(TransitMode.Dungeon);
	}

	// The button of a stage (the one the page chose unless given), then the decide button.
	static void Decide(int stage = -1)
	{
		Client.Tap(Quest.StageManager.GetStageButton(stage < 0 ? Go.stageIndex : stage).gameObject, "OnClickStage", Client.Home.gameObject);
		Client.Tap(Client.Home.mo.decideBoxCollider.gameObject, "OnClickStageDecide", Client.Home.gameObject);
	}

	// The sortie of a stage (the first unless given) with the first helper the list shows, up to Main's deploy phase.
	internal static void SortieToMain(int stage = 0)
	{
		QuestPage();
		Sortie(stage);
	}

	// The same from the stage the quest page shows (the one the page chose unless given).
	internal static void Sortie(int stage = -1)
	{
		Decide(stage);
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
		int money = Go.playerInfo.money, fp = Go.playerInfo.friendPoint, served = 0;
		int eggs = Go.playerInfo.members.Values.Count(u => u.unitId == 2);
		Setup.Server(a => served = a.units.Count(u => u.uid == 2));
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
		// The first stage's last slime always drops its egg (unit 2), and the sneak allowed it: it reached the server and the box.
		Assert.True(Client.Logged("units=2"));
		int got = Go.rewardUnits.Count(u => u.uid == 2);
		Assert.True(got > 0);
		Setup.Server(a => Assert.Equal(served + got, a.units.Count(u => u.uid == 2)));
		Assert.Equal(eggs + got, Go.playerInfo.members.Values.Count(u => u.unitId == 2));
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
		Assert.Equal(got, Client.Home.mo.rewardUnitsRoot.GetComponentsInChildren<MUnit>().Count(u => u.charaType == 2));
		// A rank up from the exp shows its window, closed by its OK.
		if (Go.playerInfo.rank > oldRank)
		{
			Assert.True(Client.RunUntil(() => Client.Home.mo.rootMissionRankup.GetComponent<Tween>().isOn, 1500));
			Client.Tap("OnPressRankupOk");
		}
		bool offered = !Go.IsInFriends(Go.playerInfo.friendInfo.userId);
		Client.Tap(Client.Home.mo.rewardOkButtonCollider, "OnPressRewardOk", Client.Home.gameObject);
		Assert.Equal("30", Client.Home.mo.rewardExpLabel.text);
		// A helper who is no friend yet is offered as one; declined, Home.
		if (offered)
		{
			Client.Shows(TransitMode.FriendConfirm);
			Client.Tap("OnPressFriendConfirmBack");
		}
		Client.Shows(TransitMode.Home);
		Assert.True(Go.playerInfo.money > money);
		Assert.True(Client.RunUntil(() => PlayerTaps.Idle() && Go.net.isDone, 1500));
		// The quest page shows the next stage open.
		QuestPage();
		Assert.True(Quest.StageManager.GetStageButton(1).IsActive());
	}

	// A quest lost in Main: the second stage's boss beats the starting deck and the continue offer
	// (Manager.OpenContinueDialog) opens. Its yes and the confirm's yes -> Main's ConnectTypeCreateToken(1) ->
	// ConnectTypeContinue (dungeon/continue, one gem) -> the deploy phase with the deck back, whose start goes on with the
	// battle until the deck falls again; then the offer's no and the give up's yes -> ConnectTypeCreateToken(2) ->
	// dungeon/giveupdungeon, and the mission-failed screen's tap back to Home.
	[Fact]
	public void QuestLossOffersAContinueForAGemThenTheGiveUpReturnsHome()
	{
		Client.Boot();
		Stamina(50);
		// The second stage opened, as a clear of the first leaves it, and the quest page's list fetched again.
		Setup.Server(a => a.reached[0] = new[] { 0, 1 });
		Go.ResetDungeonListUpdateTimer();
		SortieToMain(1);
		Manager m = Manager.inctance;
		Client.RunUntil(() => false, 70);
		m.SendMessage("OnPressStartButton", m.gameObject);
		int gems = Go.playerInfo.gem, serverGems = 0, seen;
		Setup.Server(a => serverGems = a.jewel);
		lock (Client.ServerLog) seen = Client.ServerLog.Count;
		Tap(m.continueDialog, "OnPressContinueYes");
		Tap(m.continueConfirmDialog, "OnPressContinueConfirmYes");
		Assert.True(Client.RunUntil(() => LoggedSince(seen, "dungeon/continue -> res 0") && !m.continueConfirmDialog.isOn, 600), Phase());
		Assert.Equal(gems - 1, Go.playerInfo.gem);
		Setup.Server(a => Assert.Equal(serverGems - 1, a.jewel));
		// Back to the deploy phase with the deck whole, and the start button again.
		Assert.Equal("Deploy", Phase());
		m.SendMessage("OnPressStartButton", m.gameObject);
		Tap(m.continueDialog, "OnPressContinueNo");
		Tap(m.giveUpDialog, "OnPressGiveUpYes");
		Assert.True(Client.RunUntil(() => Phase() == "Over" && m.missionFailedFullscreenTap.enabled, 600), Phase());
		Assert.True(LoggedSince(seen, "dungeon/giveupdungeon -> res 0"));
		Setup.Server(a => Assert.Null(a.battle));
		Client.Tap(m.missionFailedFullscreenTap.gameObject, "OnPressMissionFailedFullscreenTap", m.gameObject);
		Assert.True(Client.RunUntil(() => Object.FindObjectOfType(typeof(HomeManager)) != null, 3000));
	}

	// The battle's gem shop, offered when a continue finds no gem (the store listing the server's products): the no-gem
	// dialog's yes -> ConnectTypeBirthDayCheck -> ConnectTypeGetProductIds* -> the shop dialog; its commerce terms button
	// OnClickCondition1 -> ConnectTypeEula -> the text laid out by the scene's EulaManager -> the terms window. Its
	// return, the shop's back, the no-gem dialog's no and the give up lead back to Home.
	[Fact]
	public void QuestLossWithoutGemsOpensTheShopAndItsTerms()
	{
		Client.Boot();
		Stamina(50);
		int jewel = 0;
		Setup.Server(a => { a.reached[0] = new[] { 0, 1 }; jewel = a.jewel; a.jewel = 0; });
		Setup.Sync();
		Go.ResetDungeonListUpdateTimer();
		GoogleIAB.SetStoreAnswerForTests(new[] { "gem_001", "gem_006" }.Select(id => new GoogleSkuInfo { productId = id }), false);
		SortieToMain(1);
		Manager m = Manager.inctance;
		Client.RunUntil(() => false, 70);
		m.SendMessage("OnPressStartButton", m.gameObject);
		int seen;
		lock (Client.ServerLog) seen = Client.ServerLog.Count;
		Tap(m.continueDialog, "OnPressContinueYes");
		Tap(m.noGemDialog, "OnPressNoGemYes");
		// The shop's buttons take a tap once its connecting is over.
		Assert.True(Client.RunUntil(() => m.shopDialog.isOn && !m.isConnecting, 600), Phase());
		Tap(m.shopDialog, "OnClickCondition1");
		Assert.True(Client.RunUntil(() => m.EulaTween.isOn && !m.shopDialog.isOn, 600), Phase());
		Assert.True(LoggedSince(seen, "GET web/commerce -> 200"));
		Tap(m.EulaTween, "OnButtonShowEulaReturnFromEula");
		Tap(m.shopDialog, "OnPressShopBack");
		Tap(m.noGemDialog, "OnPressNoGemNo");
		Tap(m.continueDialog, "OnPressContinueNo");
		Tap(m.giveUpDialog, "OnPressGiveUpYes");
		Assert.True(Client.RunUntil(() => Phase() == "Over" && m.missionFailedFullscreenTap.enabled, 600), Phase());
		GoogleIAB.SetStoreAnswerForTests(null, false);
		Client.Tap(m.missionFailedFullscreenTap.gameObject, "OnPressMissionFailedFullscreenTap", m.gameObject);
		Assert.True(Client.RunUntil(() => Object.FindObjectOfType(typeof(HomeManager)) != null && PlayerTaps.Idle() && Go.net.isDone, 3000));
		Setup.Server(a => a.jewel = jewel);
		Setup.Sync();
	}

	// The user's tap on a button of one of Main's dialogs once the dialog is shown: the button sits in the dialog and its
	// message goes to the Manager.
	internal static void Tap(Tween dialog, string message)
	{
		Assert.True(Client.RunUntil(() => dialog.isOn, 6000), message + ": its dialog is not shown at " + Phase());
		var button = new GameObject("Button");
		button.transform.parent = dialog.transform;
		Client.Tap(button, message, Manager.inctance.gameObject);
		Object.Destroy(button);
	}

	static bool LoggedSince(int seen, string text)
	{
		lock (Client.ServerLog) return Client.ServerLog.Skip(seen).Any(l => l.Contains(text));
	}
}
